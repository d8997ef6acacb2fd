namespace RALVANO.StrongTypes
{
    /// <summary>
	/// Contract that can be implemented in order to expose a "SetTokenManager"
	/// method for use by our test automation systems. <see cref="ITokenManager"/>
	/// for more information.
	/// </summary>
    public interface ISupportTokenManager
    {
        /// <summary>
		/// Called by our test automation systems to
		/// enable token management for your tool via OAuth2. A member instance of
		/// <see cref="ITokenManager"/> should be initialized with token management
		/// system information relevant to this tool, typically from a resource file,
		/// configuration file, or environment variable.
		/// </summary>
		/// <param name="tokenManager">An instance of ITokenManager to support tokens.</param>
        void SetTokenManager(ITokenManager tokenManager);
    }
}
