namespace BPAClientServices
{
	public class OAuth2Statuses
	{
		public OAuth2Statuses()
		{
		}


		/// <summary>
		/// Unknown - Can't tell if logged in or not
		/// Authenticated - OAuth Tokens received and saved
		/// Authenticating - OAuth is authenticating
		/// Invalid - We received an invalid response from the authentication server
		/// Logging out - Log out but if we weren't logged in, it doesn't matter
		/// </summary>
		public enum AuthenticationStatus
		{
			Unknown,
			Authenticated,
			Authenticating,
			Invalid,
			LoggingOut,
			Failed
		}

		public enum ConnectionStatus
		{
			Unknown,
			Connected,
			ConnectedUsingTls,
			Connecting,
			NotConnected,
			Failed
		}
	}
}
