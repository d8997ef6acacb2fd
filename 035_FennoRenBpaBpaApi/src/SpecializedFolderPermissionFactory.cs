/*
 * Builds one IFolderPermission for a single user entry in a folder's permission list. It resolves
 * the entry's user and sets up a policy factory whose modify-access check asks the folder
 * operation policy for full control of the folder. It then gives the folder permission factory a
 * callback that returns the policy for that user.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
  internal class SpecializedFolderPermissionFactory : ISpecializedFolderPermissionFactory
  {
    private readonly ICurrentUserProvider _currentUserProvider;
    private readonly FolderPermissionPolicyFactoryFactory _policyFactoryFactory;
    private readonly FolderPermissionFactory _folderPermissionFactory;
    private readonly IEntryIdFactory _entryIdFactory;
    private readonly IEntryIdComparer _entryIdComparer;
    private readonly IUsers _users;
    private readonly IFolderOperationPolicy _operationPolicy;

    public SpecializedFolderPermissionFactory(ICurrentUserProvider currentUserProvider, 
                                              FolderPermissionPolicyFactoryFactory policyFactoryFactory,
                                              FolderPermissionFactory folderPermissionFactory,
                                              IEntryIdFactory entryIdFactory,
                                              IUsers users,
                                              IEntryIdComparer entryIdComparer,
                                              IFolderOperationPolicy operationPolicy)
    {
      _currentUserProvider = currentUserProvider;
      _policyFactoryFactory = policyFactoryFactory;
      _users = users;
      _folderPermissionFactory = folderPermissionFactory;
      _entryIdFactory = entryIdFactory;
      _entryIdComparer = entryIdComparer;
      _operationPolicy = operationPolicy;
    }

    public IFolderPermission CreateFolderPermission(IEntryId folderId, FOLDER_PERMISSIONS_DOMAIN folderPermissions, IPermissionDataRepository permissionRepository)
    {
      // The user is looked up by an entry id built from the permission entry's eidUser.
      IUser targetUser = _users[_entryIdFactory.CreateEntryId(folderPermissions.eidUser)];
      // The check is passed as a delegate, so full control of the folder is evaluated each time a
      // policy is requested, not now.
      IFolderPermissionPolicyFactory policyFactory = _policyFactoryFactory(() =>
      {
        bool canChange = _operationPolicy.CanChangeFolderItself(folderId);
        return canChange;
      });

      // The policy is resolved on each call to the callback, so a default-administrator target
      // gets the disallowed policy every time it is asked for.
      return _folderPermissionFactory(targetUser, folderPermissions, permissionRepository, () => policyFactory.Policy(targetUser));
    }
  }
}
