namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Defines constants required to use OAuth2 for Microsoft Graph authentication.
    /// </summary>
    internal class OAuth2Properties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OAuth2Properties"/> class.
        /// </summary>
        public OAuth2Properties()
        {
        }

        /// <summary>
        /// The token endpoint URL for Microsoft Graph, intended for fetching OAuth2-based authentication tokens.
        /// </summary>
        public static string tokenEndpoint = @"https://login.microsoftonline.com/organizations/oauth2/v2.0/token";

        /// <summary>
        /// The unique identifier (GUID) that is used to distinguish applications and their different iterations within the Microsoft Graph system, intended for OAuth2 authentication.
        /// </summary>
        public static string clientId = @"YOUR_CLIENT_ID";
    }
}
