using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// An instance of this interface is responsible for handling SMTP services.
    /// </summary>
    internal interface ISmtpService
    {
        /// <summary>
        /// Tests a SMTP service connection.
        /// </summary>
        /// <param name="config">The configuration for the SMTP service.</param>
        /// <param name="toolGuid">The GUID of the tool.</param>
        /// <param name="connectionName">The name of the connection string to use.</param>
        /// <param name="oauth2ClientId">The GUID of the client making authentication requests to Microsoft Graph.</param>
        /// <param name="oauth2TokenEndpoint">The token endpoint URL for Microsoft Graph.</param>
        void Test(IStoreSMTPSvrConfigEntryManaged config, Guid toolGuid, string connectionName, string oauth2ClientId, string oauth2TokenEndpoint);
    }
}
