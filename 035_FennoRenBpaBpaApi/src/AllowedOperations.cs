/*
 * Answers which user-management changes the wrapped user may make, based only on that user's
 * native administrator flags. A system administrator or a security administrator may create,
 * delete, rename, disable or enable a user, and may change that user's authentication, memory
 * access and allowed tools.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class AllowedOperations : IAllowedOperations
    {
        private readonly IUser _user;
        public AllowedOperations(IUser user)
        {
            _user = user;
        }
        public bool CanModifyUserMemoryAccess => _user.NativeUser.IsSystemAdministrator || _user.NativeUser.IsSecurityAdministrator;
        public bool CanModifyUserAllowedTools => _user.NativeUser.IsSystemAdministrator || _user.NativeUser.IsSecurityAdministrator;
        public bool CanModifyUserAuthenticationType => _user.NativeUser.IsSystemAdministrator || _user.NativeUser.IsSecurityAdministrator;
        public bool CanModifyUserDisabledState => _user.NativeUser.IsSystemAdministrator || _user.NativeUser.IsSecurityAdministrator;
        public bool CanModifyUserName => _user.NativeUser.IsSystemAdministrator || _user.NativeUser.IsSecurityAdministrator;
        /// <summary>
        /// Changing server roles is the one operation that requires a system administrator, and a
        /// security administrator alone is refused.
        /// </summary>
        public bool CanModifyUserServerRoles => _user.NativeUser.IsSystemAdministrator;
        public bool CanDeleteUser => _user.NativeUser.IsSystemAdministrator || _user.NativeUser.IsSecurityAdministrator;
        public bool CanCreateUser => _user.NativeUser.IsSystemAdministrator || _user.NativeUser.IsSecurityAdministrator;
    }
}
