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
            return LoggedOn(new BpaApi().SessionFromTcLogon(server, user, password));
        }

        /// <summary>
        /// A null user logs on as the current Windows user.
        /// </summary>
        public static IBpaSession LoginWindows(string server, string user, string password, string domain)
        {
            return LoggedOn(new BpaApi().SessionFromWindowsLogon(server, user, password, domain));
        }

        /// <summary>
        /// A session logs on at its first use; reading the current user does that here, so a
        /// refused logon throws now and its session is closed.
        /// </summary>
        private static IBpaSession LoggedOn(IBpaSession session)
        {
            try
            {
                _ = session.CurrentUser;
                return session;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }
    }
}
