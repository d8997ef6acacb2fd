using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.InteropServices;

using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.Shared.Helpers
{
	public static class SecurityHelper {

		//This method is the best for validating the username and password, although it only works
		//on Active Directory machines.
		public static void ThrowIfLogonFailed(string username, string password)
		{
			using (DirectoryEntry entry = new DirectoryEntry())
			{
				entry.Username = username;
				entry.Password = password;
				using(DirectorySearcher search = new DirectorySearcher(entry))
				{
					search.Filter = @"(objectclass=user)";
					
					try {
						search.FindOne();						
					}
					catch(COMException ex) 
					{
						// This is the HRESULT form of the Win32 logon failure error.
						if (ex.ErrorCode == -2147023570)
						{
							throw new LogonFailureException(username);
						}
						else {
							throw;
						}
					}
				}
			}
		}
		
		
        /// <summary>
        /// A high-level way to establish if the login will work.
        /// </summary>
        /// <param name="username">format = domain\username</param>
        /// <param name="password">format = password</param>
        /// <returns>true if logon passed, false otherwise</returns>
        public static bool CheckLogonService(string username, string password)
        {
            return checkLogon(username, password, Logon32Type.LOGON32_LOGON_SERVICE);
        }

        /// <summary>
        /// A high-level way to establish if the login will work.
        /// </summary>
        /// <param name="username">format = domain\username</param>
        /// <param name="password">format = password</param>
        /// <returns>true if logon passed, false otherwise</returns>
        public static bool CheckLogonInteractive(string username, string password)
        {
            return checkLogon(username, password, Logon32Type.LOGON32_LOGON_INTERACTIVE);
        }

        const int LOGON32_PROVIDER_DEFAULT = 0;

        enum Logon32Type
        {
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_SERVICE = 5,
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
            int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);
        
        static bool checkLogon(string username, string password, Logon32Type logonType)
        {
            // The first group stops at the first backslash. Example: "CORP\jsmith" gives domain
            // "CORP" and user "jsmith".
            var m = System.Text.RegularExpressions.Regex.Match(username, @"([^\\]*)\\(.*)");

            var domain = (string)null;
            var token = IntPtr.Zero;

            if (!System.Text.RegularExpressions.Regex.IsMatch(username, "@"))
            {
                // the user account is in a DOMAIN\USER format
                if (m.Success)
                {
                    domain = m.Groups[1].Value;
                    username = m.Groups[2].Value;
                }
                else
                {
                    domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().Name;
                }
            }
            LogonUser(username, domain, password, (int)logonType, LOGON32_PROVIDER_DEFAULT, ref token);
            // The result of LogonUser is judged by the token alone. Any token returned is closed
            // at once, since it is only used as a check.
            if (token != IntPtr.Zero)
            {
                CloseHandle(token);
            }
            return (token != IntPtr.Zero);
        }
    }
}
