/*
 * Obtains and discards OAuth2 tokens for mailbox access against the Microsoft identity platform
 * through OAuth2Wrapper. Authorise runs an interactive login asking for IMAP, SMTP and
 * offline-access scopes. On success it stores the access token, refresh token and expiry, and it
 * reports every outcome as an AuthenticationStatus instead of throwing. Logout asks the wrapper to
 * sign out and then clears the stored tokens. The status field is visible only through these
 * return values.
 */
using System;
using FennoRen.OAuth2;
using FennoRen.OAuth2.Authentication;

namespace BPAClientServices
{
	public class OAuth2Connection
	{
		public OAuth2Connection()
		{
			_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Unknown;
		}

		public string RefreshToken { get; set; }
		public string AccessToken { get; set; }
		public DateTime AccessTokenExpiry { get; set; }

		private OAuth2Statuses.AuthenticationStatus _authenticationStatus;

		public OAuth2Statuses.AuthenticationStatus Authorise(string loginHint = null)
		{
			try
			{
				_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Authenticating;

				var resultTokens = OAuth2Wrapper.GetTokensWithScopesAndSetLoginHint("YOUR_AZURE_APP_CLIENT_ID",
					"https://login.microsoftonline.com/organizations/oauth2/v2.0/authorize",
					"https://login.microsoftonline.com/organizations/oauth2/v2.0/token",
					"offline_access https://outlook.office.com/IMAP.AccessAsUser.All https://outlook.office.com/SMTP.Send",
					"https://login.microsoftonline.com/common/oauth2/nativeclient", PromptType.login, loginHint);

				// A null result means Failed, and a result missing either token means Invalid.
				// Only both tokens present gives Authenticated and replaces the stored values.
				if (resultTokens != null)
				{
					if (!string.IsNullOrEmpty(resultTokens.AccessToken) && !string.IsNullOrEmpty(resultTokens.RefreshToken))
					{
						AccessToken = resultTokens.AccessToken;
						RefreshToken = resultTokens.RefreshToken;
						AccessTokenExpiry = resultTokens.Expiry;

						_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Authenticated;
					}
					else
					{
						_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Invalid;
					}
				}
				else
				{
					_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Failed;
				}
			}
			catch
			{
				// Any exception from the login flow reports Failed and leaves previously stored
				// tokens untouched.
				_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Failed;
			}

			return _authenticationStatus;
		}

		public OAuth2Statuses.AuthenticationStatus Logout()
		{
			try
			{
				OAuth2Wrapper.LogOut("https://login.microsoftonline.com/organizations/oauth2/v2.0/logout", "YOUR_AZURE_APP_CLIENT_ID");

				_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Unknown;

				RefreshToken = null;
				AccessToken = null;
				// Expiry is set to now rather than cleared, so the empty token already reads as
				// expired.
				AccessTokenExpiry = DateTime.Now;
			}
			catch
			{
				// If logout throws, the tokens are kept and Authenticated is returned, whatever
				// the status was before.
				_authenticationStatus = OAuth2Statuses.AuthenticationStatus.Authenticated;
			}

			return _authenticationStatus;
		}
    }
}
