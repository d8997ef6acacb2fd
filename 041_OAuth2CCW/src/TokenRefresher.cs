/*
 * Exchanges a refresh token for new tokens through OAuth2Wrapper and returns them as a new
 * OAuth2Tokens, turning any failure into a COMException so COM callers get an HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace OAuth2CCW
{
    [ComVisible(true)]
    [Guid("3CAA1FA8-A3EE-4A4B-9C6D-E035E91203BC")]
    [ProgId("TokenRefresher")]
    [ClassInterface(ClassInterfaceType.None)]
    public class TokenRefresher : ITokenRefresher
    {
        private const string AccessTokenRefreshError = "An error occurred while refreshing the access token";
        /// <summary>
        /// The unchecked cast keeps the bit pattern, giving the negative int -2147220959, so the
        /// HRESULT reads as a failure.
        /// </summary>
        private const int SM_E_ACCESSTOKENREFRESH = unchecked((int)0x80040221);

        public OAuth2Tokens RefreshToken(string clientId, string tokenEndpoint, string refreshToken)
        {
            try
            {
                var tokens = FennoRen.OAuth2.OAuth2Wrapper.RefreshToken(clientId, tokenEndpoint, refreshToken);
                return new OAuth2Tokens(tokens.AccessToken, tokens.Expiry, tokens.RefreshToken);
            }
            catch (Exception ex)
            {
                if (ex.Message == AccessTokenRefreshError)
                    throw new COMException(ex.Message, SM_E_ACCESSTOKENREFRESH);

                throw new COMException(ex.Message, ex.HResult);
            }
        }
    }
}
