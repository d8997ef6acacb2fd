using System;
using System.Collections.Generic;
using RALVANO.StrongTypes;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// OAuth2 tokens of tool connections for the life of the session, keyed by tool and
    /// connection. GetToken hands back the stored token, refreshing it through the delegate when
    /// it has expired. Keeping the tokens in the server's configuration store is the native token
    /// manager's work (044), which is not built here.
    /// </summary>
    internal class SessionTokenManager : ITokenManager
    {
        private class Entry
        {
            public string AccessToken;
            public string RefreshToken;
            public DateTime Expiry;
        }

        private readonly Dictionary<string, Entry> _tokens = new Dictionary<string, Entry>();

        private static string Key(Guid toolGuid, string id) => toolGuid.ToString("B") + "|" + id;

        public void Initialise()
        {
            _tokens.Clear();
        }

        public bool SetToken(Guid toolGuid, string connectionId, string accessToken, string refreshToken, DateTime accessTokenExpiry)
        {
            if (string.IsNullOrEmpty(connectionId) || string.IsNullOrEmpty(accessToken))
                return false;
            _tokens[Key(toolGuid, connectionId)] = new Entry { AccessToken = accessToken, RefreshToken = refreshToken, Expiry = accessTokenExpiry };
            return true;
        }

        public TokenInformation GetToken(Guid toolGuid, string clientId, string tokenEndpoint, string accessTokenId, string refreshToken, RefreshTokenDelegate refreshTokenDelegate)
        {
            if (!_tokens.TryGetValue(Key(toolGuid, accessTokenId), out var entry))
                return null;
            if (entry.Expiry <= DateTime.Now && refreshTokenDelegate != null)
            {
                var refreshed = refreshTokenDelegate(entry.RefreshToken ?? refreshToken);
                if (refreshed != null)
                    return refreshed;
            }
            return new TokenInformation(entry.AccessToken, entry.RefreshToken, entry.Expiry);
        }
    }
}
