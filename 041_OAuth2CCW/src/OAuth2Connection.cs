/*
 * Runs an interactive OAuth2 sign-in through OAuth2Wrapper, keeps the tokens in one OAuth2Tokens
 * instance and returns a status from each call. Logout relies on the client id and logout endpoint
 * stored by a successful Authorise. Tokens returns the same instance each time, so a held
 * reference reflects later sign-ins and logouts.
 */
using System;
using System.Runtime.InteropServices;

namespace OAuth2CCW
{
    [ComVisible(true)]
    [Guid("B0FE2646-1367-4F81-9054-3D8D034A0B70")]
    [ProgId("OAuth2Connection")]
    [ClassInterface(ClassInterfaceType.None)]
    public class OAuth2Connection : IOAuth2Connection
    {
        /// <summary>
        /// Set only on a successful Authorise, so both stay null until then; Logout passes them to
        /// the wrapper.
        /// </summary>
        private string _logoutEndpoint;
        private string _clientId;
        private Statuses.AuthenticationStatus _authenticationStatus;
        private OAuth2Tokens _tokens = new OAuth2Tokens();

        public OAuth2Connection()
        {
            _authenticationStatus = Statuses.AuthenticationStatus.Unknown;
        }

        public Statuses.AuthenticationStatus Authorise(string clientId, string authEndpoint, string tokenEndpoint, string logoutEndpoint, string scopes, string redirectionURL, string loginHint)
        {
            try
            {
                _authenticationStatus = Statuses.AuthenticationStatus.Authenticating;
                var httpTokens = FennoRen.OAuth2.OAuth2Wrapper.GetTokensWithScopesAndSetLoginHint(clientId, authEndpoint, tokenEndpoint, scopes, redirectionURL, FennoRen.OAuth2.Authentication.PromptType.Login, loginHint);
                if (httpTokens != null)
                {
                    // Both tokens must be non-empty; a response with an access token but no
                    // refresh token counts as Invalid and leaves the previous tokens in place.
                    if (!string.IsNullOrEmpty(httpTokens.AccessToken) && !string.IsNullOrEmpty(httpTokens.RefreshToken))
                    {
                        _tokens.AccessToken = httpTokens.AccessToken;
                        _tokens.RefreshToken = httpTokens.RefreshToken;
                        _tokens.AccessTokenExpiry = httpTokens.Expiry;
                        _authenticationStatus = Statuses.AuthenticationStatus.Authenticated;
                        _logoutEndpoint = logoutEndpoint;
                        _clientId = clientId;
                    }
                    else
                    {
                        _authenticationStatus = Statuses.AuthenticationStatus.Invalid;
                    }
                }
                else
                {
                    _authenticationStatus = Statuses.AuthenticationStatus.Invalid;
                }
            }
            catch
            {
                // Any exception, from the wrapper or elsewhere, reports Failed, and stored tokens
                // are not cleared.
                _authenticationStatus = Statuses.AuthenticationStatus.Failed;
            }
            return _authenticationStatus;
        }

        public Statuses.AuthenticationStatus Logout()
        {
            try
            {
                FennoRen.OAuth2.OAuth2Wrapper.LogOut(_logoutEndpoint, _clientId);
                _authenticationStatus = Statuses.AuthenticationStatus.Unknown;
                _tokens.AccessToken = null;
                _tokens.RefreshToken = null;
                // Expiry becomes the current local time, so the cleared token reads as already
                // expired.
                _tokens.AccessTokenExpiry = DateTime.Now;
            }
            catch
            {
                // Any logout exception reports Authenticated whatever the status was before, and
                // the tokens stay as they were.
                _authenticationStatus = Statuses.AuthenticationStatus.Authenticated;
            }
            return _authenticationStatus;
        }

        public OAuth2Tokens Tokens()
        {
            return _tokens;
        }
    }
}
