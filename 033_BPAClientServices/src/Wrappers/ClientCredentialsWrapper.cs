using System.ServiceModel.Description;
using System.ServiceModel.Security;

namespace BPAClientServices.Wrappers
{
    /// <summary>
    /// Exposes the Windows and user name parts of the injected WCF ClientCredentials; changes
    /// through the wrapper alter that shared instance.
    /// </summary>
    public class ClientCredentialsWrapper : IClientCredentialsWrapper
    {
        private readonly ClientCredentials _clientCredentials;

        public ClientCredentialsWrapper(ClientCredentials clientCredentials)
        {
            _clientCredentials = clientCredentials;
        }

        /// <summary>
        /// Gets an object that stores Windows credentials.
        /// </summary>
        public WindowsClientCredential Windows => _clientCredentials.Windows;

        /// <summary>
        /// Gets an object that stores username and password credentials.
        /// </summary>
        public UserNamePasswordClientCredential UserName => _clientCredentials.UserName;
    }
}
