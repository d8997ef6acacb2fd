/*
 * Holds the field names under which connection settings are stored and looked up, so every reader
 * and writer uses one spelling of each key. ToolRuntime, for example, reads the date format
 * through GetField(UserDateFormat) on the connection settings. Changing a value changes the key
 * that every caller looks up.
 */
namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public static class GlobalConfigurationFields
    {
        public const string ConnectionName = "Name";

        public const string ConnectionId = "Id";

        public const string Username = "Username";

        public const string Password = "Password";

        public const string ServerName = "ServerName";

        public const string ServerAddress = "ServerAddress";

        public const string UseHttps = "UseHttps";

        public const string PortNumber = "PortNumber";

        public const string SendEmptyValuesToServer = "SendEmptyValuesToServer";

        public const string UserLanguage = "UserLanguage";

        /// <summary>
        /// ToolRuntime.Run reads this field from the connection settings and passes it as the
        /// DateFormat of the request processor's helper.
        /// </summary>
        public const string UserDateFormat = "UserDateFormat";

        public const string UserCollation = "UserCollation";

        public const string OrganisationSvcEndpoint = "OrganisationSvcEndpoint";

        public const string GVarName = "GVarName";

        public const string StringCastType = "StringCastType";

        public const string BatchEnabledOperations = "BatchEnabledOperations";

        public const string CustomTimeOut = "CustomTimeOut";

        public const string CustomTimeOutMin = "CustomTimeOutMin";

    }
}
