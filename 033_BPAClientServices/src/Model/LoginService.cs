using System;
using System.Runtime.InteropServices;
using System.Security;
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Wrappers;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Logs on to a server. The user name comes from the shared client credentials the login
    /// dialog fills in; a Windows logon without specified credentials uses the current Windows
    /// user.
    /// </summary>
    public class LoginService : ILoginService
    {
        private readonly IClientCredentialsWrapper _credentials;

        public LoginService(IClientCredentialsWrapper credentials)
        {
            _credentials = credentials;
        }

        public IBpaSession LoginUser(string server, SecureString password, LogonType authMode, bool credentialsEnabled)
        {
            var plain = ToPlain(password);
            try
            {
                if (authMode == LogonType.Windows)
                {
                    if (!credentialsEnabled)
                        return ConnectionOperations.LoginWindows(server, null, null, null);
                    var credential = _credentials.Windows.ClientCredential;
                    return ConnectionOperations.LoginWindows(server, credential.UserName, plain, credential.Domain);
                }
                return ConnectionOperations.LoginBPA(server, _credentials.UserName.UserName, plain);
            }
            catch (Exception ex)
            {
                // Known logon failures are reported with their own message.
                var message = InnerLoginHResult.FromException(ex).Message;
                if (message != null)
                    throw new InvalidOperationException(message, ex);
                throw;
            }
        }

        private static string ToPlain(SecureString password)
        {
            if (password == null)
                return null;
            var ptr = Marshal.SecureStringToBSTR(password);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }
    }
}
