/*
 * Checks whether a Windows account exists by splitting the name into domain and user and looking
 * it up through AccountManagement. A name without a domain is tried first in the machine's domain,
 * then among local accounts. A qualified name goes to local accounts when its domain equals the
 * machine name, and to that domain otherwise. The result is true whenever FindByIdentity returns a
 * principal.
 */
using System.DirectoryServices.AccountManagement;
using BPAClientServices.Model;

namespace BPAClientServices.ViewModelBase.Services
{
    public class WindowsUserOperations : IWindowsUserOperations
    {
        public bool IsValidUser(string username)
        {
            bool result;
            UserPrincipal user;

            WindowsUser userDetails = GetUserAndDomain(username);
            string domain = userDetails.Domain;
            string user2 = userDetails.Name;

            // A null domain comes only from an unsplit name, so the whole input string is
            // searched.
            if (domain == null) // Try the local domain and if not there then try the local server
            {
                using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain))
                {
                    user = UserPrincipal.FindByIdentity(ctx, IdentityType.Name, username);
                    result = user != null;
                }

                // Local machine accounts are consulted only when the domain lookup found nothing.
                if (!result)
                {
                    using (PrincipalContext ctx = new PrincipalContext(ContextType.Machine))
                    {
                        user = UserPrincipal.FindByIdentity(ctx, IdentityType.Name, username);
                        result = user != null;
                    }
                }
            }
            else // Validate against supplied domain (either local, local server or remote server)
            {
                string machine = System.Environment.MachineName;

                // Both names are upper-cased for the comparison, so PC01\bob on machine pc01 is
                // checked against local accounts.
                if (machine.ToUpper() == domain.ToUpper()) // Local server
                {
                    using (PrincipalContext ctx = new PrincipalContext(ContextType.Machine, domain))
                    {
                        // Qualified names search with only the user part, e.g. bob from PC01\bob.
                        user = UserPrincipal.FindByIdentity(ctx, IdentityType.Name, user2);
                        result = user != null;
                    }
                }
                else // Domain server
                {
                    using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain, domain))
                    {
                        user = UserPrincipal.FindByIdentity(ctx, IdentityType.Name, user2);
                        result = user != null;
                    }
                }
            }

            return result;
        }

        private static WindowsUser GetUserAndDomain(string username)
        {
            string userDomain = null;
            string userName = null;

            // The backslash form is tried first, so CORP\alice gives domain CORP and user alice,
            // and a null username throws here.
            string[] parts = username.Split(new[] { '\\' });
            if (parts.Length == 2)
            {
                userDomain = parts[0];
                userName = parts[1];
            }
            else
            {
                // Otherwise alice@CORP gives domain CORP and user alice, while a plain name such
                // as alice leaves both null.
                parts = username.Split(new[] { '@' });
                if (parts.Length == 2)
                {
                    userDomain = parts[1];
                    userName = parts[0];
                }
            }

            return new WindowsUser(userDomain, userName);
        }
    }
}
