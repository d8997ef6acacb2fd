namespace RALVANO.StrongTypes
{
    /// <summary>
    /// Provides a mechanism for other tools and test harnesses to retrieve an instance
    /// of the <see cref="ITokenManager"/> associated with a particular tool. Once an instance
    /// of <see cref="ITokenManager"/> is retrieved, it is managed by the tool, and the
    /// tool should never destroy it.
    /// </summary>
    public interface ITokenManagerFactory
    {
        /// <summary>
        /// Retrieves an instance of <see cref="ITokenManager"/> associated with a particular
        /// tool.
        /// </summary>
        /// <returns>The token manager.</returns>
        ITokenManager GetTokenManager();
    }
}
