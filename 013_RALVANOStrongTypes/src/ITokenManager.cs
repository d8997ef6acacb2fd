using System;

namespace RALVANO.StrongTypes
{
    /// <summary>
	/// Delegate that can be used with the token manager and is invoked when
	/// a token is expired.
	/// </summary>
	/// <param name="refreshToken">The refresh token.</param>
	/// <returns>Token refresh information.</returns>
    public delegate TokenInformation RefreshTokenDelegate(string refreshToken);

    /// <summary>
	/// Interface for getting and setting tokens.
	/// </summary>
    public interface ITokenManager
    {
        /// <summary>
		/// Gets the token information for the specified parameters.
		/// </summary>
		/// <param name="toolGuid">The GUID of the tool.</param>
		/// <param name="clientId">The client identifier.</param>
		/// <param name="tokenEndpoint">The token endpoint URL.</param>
		/// <param name="accessTokenId">The access token identifier.</param>
		/// <param name="refreshToken">The refresh token.</param>
		/// <param name="refreshTokenDelegate">The refresh token delegate.</param>
		/// <returns>Information about the retrieved tokens.</returns>
        TokenInformation GetToken(Guid toolGuid, string clientId, string tokenEndpoint,
            string accessTokenId, string refreshToken, RefreshTokenDelegate refreshTokenDelegate);

        /// <summary>
		/// Sets the value of the specifid token.
		/// </summary>
		/// <param name="toolGuid">The GUID of the tool.</param>
		/// <param name="accessTokenId">The access token identifier.</param>
		/// <param name="accessToken">The access token.</param>
		/// <param name="refreshToken">The refresh token.</param>
		/// <param name="accessTokenExpiry">The expiry date.</param>
		/// <returns>True, if successful.</returns>
        bool SetToken(Guid toolGuid, string accessTokenId, string accessToken,
            string refreshToken, DateTime accessTokenExpiry);
    }
}
