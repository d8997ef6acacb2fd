/*
 * Plain property holder for an access token, its expiry and a refresh token, exposed to COM only
 * through IOAuth2Tokens.
 */
using System;
using System.Runtime.InteropServices;

namespace OAuth2CCW
{
    [ComVisible(true)]
    [Guid("95653B1C-D7A5-4556-B75D-FF6E6D63E622")]
    [ProgId("OAuth2Tokens")]
    [ClassInterface(ClassInterfaceType.None)]
    public class OAuth2Tokens : IOAuth2Tokens
    {
        /// <summary>
        /// The public parameterless constructor lets COM clients create the class by its ProgId.
        /// </summary>
        public OAuth2Tokens()
        {
        }

        public OAuth2Tokens(string accessToken, DateTime accessTokenExpiry, string refreshToken)
        {
            AccessToken = accessToken;
            AccessTokenExpiry = accessTokenExpiry;
            RefreshToken = refreshToken;
        }

        public string AccessToken { get; set; }

        public DateTime AccessTokenExpiry { get; set; }

        public string RefreshToken { get; set; }
    }
}
