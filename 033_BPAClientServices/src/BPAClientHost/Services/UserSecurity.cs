/*
 * Rejects a client login unless the native user holds at least one of eight administrator flags,
 * throwing ClientUserSecurityException otherwise.
 */
using FennoRen.Bpa.BpaApi;
using System;

namespace BPAClientHost.Services
{
    public class ClientUserSecurityException: Exception
    {
        public ClientUserSecurityException(string message): base(message)
        { }
    }

    public class UserSecurity
    {
        public void Validate(FennoRen.Bpa.BpaApi.INativeUser user)
        {
            // Any single flag is enough. A null user causes a NullReferenceException on the first
            // property access.
            if (user.IsFormulaAdministrator ||
                user.IsFunctionAdministrator ||
                user.IsRepositoryAdministrator ||
                user.IsSecurityAdministrator ||
                user.IsServerAdministrator ||
                user.IsTaskAdministrator ||
                user.IsToolAdministrator ||
                user.IsVariableAdministrator)
            {
                return;
            }
            throw new ClientUserSecurityException("This user does not have sufficient permissions to log into the client.");
        }
    }
}
