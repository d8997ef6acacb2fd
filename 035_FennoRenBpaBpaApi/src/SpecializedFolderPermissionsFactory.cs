/*
 * Assembles a folder's IFolderPermissions from a repository created for the permissions entry id,
 * keeping the folder id alongside it.
 */
namespace FennoRen.Bpa.BpaApi
{
  internal class SpecializedFolderPermissionsFactory : ISpecializedFolderPermissionsFactory
  {
    private readonly FolderPermissionsFactory _permissionFactory;
    private readonly PermissionDataRepositoryFactory _permissionRepositoryFactory;

    public SpecializedFolderPermissionsFactory(FolderPermissionsFactory permissionFactory, PermissionDataRepositoryFactory permissionRepositoryFactory)
    {
      _permissionFactory = permissionFactory;
      _permissionRepositoryFactory = permissionRepositoryFactory;
    }

    public IFolderPermissions CreateFolderPermissions(IEntryId folderId, IEntryId permissionId)
    {
      // A new repository is made on every call; nothing is shared between calls.
      IPermissionDataRepository repository = _permissionRepositoryFactory(permissionId);
      IFolderPermissions permissions = _permissionFactory(folderId, repository);
      return permissions;
    }
  }
}
