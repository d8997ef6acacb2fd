/*
 * Immutable token set returned to callers, with an expiry in local time computed from the
 * endpoint's lifetime in seconds.
 */
namespace FennoRen.OAuth2
{
    using System;

    public class HttpTokens
    {
        public string AccessToken { get; }

        public string RefreshToken { get; }

        public DateTime Expiry { get; }

        public HttpTokens(string accessToken, string refreshToken, DateTime expiry)
        {
            this.AccessToken = accessToken;
            this.RefreshToken = refreshToken;
            this.Expiry = expiry;
        }
    }
}
