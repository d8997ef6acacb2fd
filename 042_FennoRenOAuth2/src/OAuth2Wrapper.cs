/*
 * Gives callers one-call entry points that build an OAuth2Helper for the authorisation code grant
 * with the URL-extract redirect and return plain tokens with a computed expiry. The sign-in entry
 * points differ only in whether scopes or a resource, a client secret and a login hint are sent.
 * The refresh entry points leave the authorisation endpoint and redirect URI empty, because
 * refreshing only uses the token endpoint, the client ID and the optional secret.
 */
namespace FennoRen.OAuth2
{
    using Authentication;
    using Enums = Authentication.Enums;
    using System;

    public static class OAuth2Wrapper
    {
        public static void LogOut(string logoutEndpoint, string clientID)
        {
            OAuth2Helper.LogOut(logoutEndpoint, clientID);
        }

        /// <summary>
        /// Sends scopes without a client secret; the empty resource is left out of both requests.
        /// </summary>
        public static FennoRen.OAuth2.HttpTokens GetTokensWithScopes(string clientID, string authEndpoint, string tokenEndpoint, string scopes, string redirectionUrl, PromptType promptType)
        {
            return GetTokensPriv(new OAuth2Helper(clientID, authEndpoint, tokenEndpoint, string.Empty, scopes, string.Empty, redirectionUrl, RedirectMethodType.RedirectURLExtract, Enums.OAuth2GrantType.AuthorisationCodeGrant, promptType));
        }

        public static FennoRen.OAuth2.HttpTokens GetTokensWithScopesAndSecret(string clientID, string authEndpoint, string tokenEndpoint, string scopes, string clientSecret, string redirectionUrl, PromptType promptType)
        {
            return GetTokensPriv(new OAuth2Helper(clientID, authEndpoint, tokenEndpoint, string.Empty, scopes, clientSecret, redirectionUrl, RedirectMethodType.RedirectURLExtract, Enums.OAuth2GrantType.AuthorisationCodeGrant, promptType));
        }

        public static FennoRen.OAuth2.HttpTokens GetTokensWithScopesAndSetLoginHint(string clientID, string authEndpoint, string tokenEndpoint, string scopes, string redirectionUrl, PromptType promptType, string loginHint)
        {
            // The initializer sets LoginHint before GetTokensPriv builds the authorisation URL.
            return GetTokensPriv(new OAuth2Helper(clientID, authEndpoint, tokenEndpoint, string.Empty, scopes, string.Empty, redirectionUrl, RedirectMethodType.RedirectURLExtract, Enums.OAuth2GrantType.AuthorisationCodeGrant, promptType) { LoginHint = loginHint });
        }

        public static FennoRen.OAuth2.HttpTokens GetTokensWithResource(string clientID, string authEndpoint, string tokenEndpoint, string resource, string redirectionUrl, PromptType promptType)
        {
            return GetTokensPriv(new OAuth2Helper(clientID, authEndpoint, tokenEndpoint, resource, string.Empty, string.Empty, redirectionUrl, RedirectMethodType.RedirectURLExtract, Enums.OAuth2GrantType.AuthorisationCodeGrant, promptType));
        }

        public static FennoRen.OAuth2.HttpTokens GetTokensWithResourceAndSecret(string clientID, string authEndpoint, string tokenEndpoint, string resource, string clientSecret, string redirectionUrl, PromptType promptType)
        {
            return GetTokensPriv(new OAuth2Helper(clientID, authEndpoint, tokenEndpoint, resource, string.Empty, clientSecret, redirectionUrl, RedirectMethodType.RedirectURLExtract, Enums.OAuth2GrantType.AuthorisationCodeGrant, promptType));
        }

        public static FennoRen.OAuth2.HttpTokens RefreshToken(string clientID, string tokenEndpoint, string refreshToken)
        {
            return RefreshTokenPriv(new OAuth2Helper(clientID, string.Empty, tokenEndpoint, string.Empty, string.Empty, string.Empty, string.Empty, RedirectMethodType.RedirectURLExtract, Enums.OAuth2GrantType.AuthorisationCodeGrant, PromptType.Standard), refreshToken);
        }

        public static FennoRen.OAuth2.HttpTokens RefreshTokenWithSecret(string clientID, string tokenEndpoint, string refreshToken, string clientSecret)
        {
            return RefreshTokenPriv(new OAuth2Helper(clientID, string.Empty, tokenEndpoint, string.Empty, string.Empty, clientSecret, string.Empty, RedirectMethodType.RedirectURLExtract, Enums.OAuth2GrantType.AuthorisationCodeGrant, PromptType.Standard), refreshToken);
        }

        /// <summary>
        /// Shows the sign-in browser, then exchanges the code for tokens. It returns null rather
        /// than throwing when no code came back, which covers a closed window and a state mismatch,
        /// while token endpoint errors propagate as the helper throws them.
        /// </summary>
        private static FennoRen.OAuth2.HttpTokens GetTokensPriv(OAuth2Helper oAuth2Helper)
        {
            // Get tokens for current context.

            var authResponse = oAuth2Helper.DoBrowserAuthorisation();

            if (authResponse.AuthorisationCode is null)
            {
                return null;
            }

            var tokenResponse = oAuth2Helper.RequestNewAccessToken(authResponse.AuthorisationCode);

            var expiry = DateTime.Now.AddSeconds(Convert.ToDouble(tokenResponse.Expires_in));

            return new FennoRen.OAuth2.HttpTokens(tokenResponse.Access_token, tokenResponse.Refresh_token, expiry);
        }

        /// <summary>
        /// Refreshes with the given token; the catch passes any failure, including
        /// RefreshFailedException, on to the caller.
        /// </summary>
        private static FennoRen.OAuth2.HttpTokens RefreshTokenPriv(OAuth2Helper oAuth2Helper, string refreshToken)
        {
            TokenResponse tokenResponse;

            try
            {
                tokenResponse = oAuth2Helper.RefreshAccessToken(refreshToken);
            }
            catch (Exception exception)
            {
                throw exception;
            }

            // The expiry is computed as in GetTokensPriv, and a reply without refresh_token gives
            // a null RefreshToken.
            return new FennoRen.OAuth2.HttpTokens(tokenResponse.Access_token, tokenResponse.Refresh_token, DateTime.Now.AddSeconds(Convert.ToDouble(tokenResponse.Expires_in)));
        }
    }
}
