using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Communications.DirectAPI
{
    /// <summary>
    /// Opens server sessions through the BPA API, with the product's own accounts or with Windows
    /// accounts.
    /// </summary>
    public static class ConnectionOperations
    {
        public static IBpaSession LoginBPA(string server, string user, string password)
        {
            return new BpaApi().SessionFromTcLogon(server, user, password);
        }

        /// <summary>
        /// A null user logs on as the current Windows user.
        /// </summary>
        public static IBpaSession LoginWindows(string server, string user, string password, string domain)
        {
            return new BpaApi().SessionFromWindowsLogon(server, user, password, domain);
        }
    }
}
