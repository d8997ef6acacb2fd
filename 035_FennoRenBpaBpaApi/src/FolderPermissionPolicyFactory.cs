/*
 * Chooses the member-access policy for editing a user's folder permissions: a disallowed policy
 * that carries a reason message, or an allowed one.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using System;

namespace FennoRen.Bpa.BpaApi
{
  internal class FolderPermissionPolicyFactory :IFolderPermissionPolicyFactory
  {
    private readonly Func<bool> _hasAccessToModifyPolicy;
    private readonly DisallowedAllFolderPermissionMembersAccessPolicyFactory _disallowedPolicyFactory;
    private readonly AllowedAllFolderPermissionMembersAccessPolicyFactory _allowedPolicyFactory;

    public FolderPermissionPolicyFactory(Func<bool> hasAccessToModifyPolicy, 
                                         DisallowedAllFolderPermissionMembersAccessPolicyFactory disallowedPolicyFactory,
                                         AllowedAllFolderPermissionMembersAccessPolicyFactory allowedPolicyFactory)
    {
      this._hasAccessToModifyPolicy = hasAccessToModifyPolicy;
      this._disallowedPolicyFactory = disallowedPolicyFactory;
      this._allowedPolicyFactory = allowedPolicyFactory;
    }

    public IFolderPermissionsMemberAccessPolicy Policy(IUser forUserPermissions)
    {
      // The modify-access delegate is checked first and called again on every Policy call. A
      // caller without that access gets its message even when the target is the default
      // administrator.
      if (!_hasAccessToModifyPolicy())
        return _disallowedPolicyFactory("Missing permissions to modify permissions settings");

      if (forUserPermissions.IsDefaultAdministrator)
        return _disallowedPolicyFactory("Changing Administrator permissions is not allowed");

      return _allowedPolicyFactory();
    }
  }
}
