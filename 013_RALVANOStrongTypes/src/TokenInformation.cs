using System;

namespace RALVANO.StrongTypes
{
    /// <summary>
	/// Information about a token, including its access token, refresh token,
	/// and access token expiry.
	/// </summary>
    public class TokenInformation
    {
        /// <summary>
		/// Default constructor.
		/// </summary>
        public TokenInformation()
        {

        }

        /// <summary>
		/// Constructs a new TokenInformation object with the specified access
		/// token, refresh token, and expiry date.
		/// </summary>
		/// <param name="accessToken">The access token.</param>
		/// <param name="refreshToken">The refresh token.</param>
		/// <param name="accessTokenExpiry">The expiry date of the access token.</param>
        public TokenInformation(string accessToken, string refreshToken,
            DateTime accessTokenExpiry)
        {
            // No argument is checked, so null tokens and any DateTime value, including
            // default(DateTime), are stored exactly as passed.
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            AccessTokenExpiry = accessTokenExpiry;
        }

        /// <summary>
		/// Gets or sets the value of the access token.
		/// </summary>
		public string AccessToken
        {
            // The default constructor leaves both tokens null until they are set.
            get;
            set;
        }

        /// <summary>
		/// Gets or sets the value of the refresh token.
		/// </summary>
		public string RefreshToken
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets the value of the expiry date of the access token.
		/// </summary>
		public DateTime AccessTokenExpiry
        {
            // The Kind of the stored DateTime is kept as given, so callers comparing against the
            // current time must agree on local or UTC.
            get;
            set;
        }
    }
}
