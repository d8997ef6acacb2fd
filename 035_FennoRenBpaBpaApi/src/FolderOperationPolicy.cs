/*
 * Answers folder permission questions for the current user by reducing each folder to one
 * effective FOLDER_PERMISSIONS_DOMAIN value and reading a single flag from it. The IEntryId
 * overloads open the folder's entry through the config store and then call the chunks-set
 * overload, which does the work. System administrators, and folders with no PERM chunk, get a
 * lazily built all-permissions value. Otherwise the folder's permission list is read, the entries
 * for the current user and for the everyone user are picked out, and the two are combined. The
 * administrator flag and the full-access value are each computed once per instance.
 */
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.NativeStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
  internal partial class FolderOperationPolicy : IFolderOperationPolicy
  {
    private readonly ICurrentUserProvider _currentUserProvider;
    private readonly IUnsecuredConfigStore _configStore;
    private readonly IEntryIdFactory _entryIdFactory;
    private readonly PermissionDirectDataRepositoryFactory _permissionDataRepositoryFactory;
    private readonly IEntryIdComparer _entryIdComparer;
    /// <summary>
    /// Read at the first permission check and then cached, so this instance does not see a later
    /// change of current user.
    /// </summary>
    private readonly Lazy<bool> _isSystemAdministrator;
    private readonly Lazy<FOLDER_PERMISSIONS_DOMAIN> _fullAccessFolderPermissions;

    public FolderOperationPolicy(ICurrentUserProvider currentUserProvider, 
                                 IUnsecuredConfigStore configStore, 
                                 IEntryIdFactory entryIdFactory,
                                 PermissionDirectDataRepositoryFactory permissionDataRepositoryFactory,
                                 IEntryIdComparer entryIdComparer)
    {
      _currentUserProvider = currentUserProvider;
      _configStore = configStore;
      _entryIdFactory = entryIdFactory;
      _permissionDataRepositoryFactory = permissionDataRepositoryFactory;
      _entryIdComparer = entryIdComparer;
      _isSystemAdministrator = new Lazy<bool>(() => currentUserProvider.GetCurrentUser().NativeUser.IsSystemAdministrator);
      _fullAccessFolderPermissions = new Lazy<FOLDER_PERMISSIONS_DOMAIN>(() =>
      {
        FOLDER_PERMISSIONS_DOMAIN fullAccessFolderPermission = new FOLDER_PERMISSIONS_DOMAIN();        
        SetAllPermissions(ref fullAccessFolderPermission);
        return fullAccessFolderPermission;
      });
    }

    public bool IsVisibleFolder(IEntryChunksSet folderChunksSet)
    {
      bool isVisible = GetEffectivePermissionsForCurrentUser(folderChunksSet).bVisible;
      return isVisible;
    }

    public bool IsVisibleFolder(IEntryId folderId)
    {
      bool isVisible = GetEffectivePermissionsForCurrentUser(folderId).bVisible;
      return isVisible;
    }

    public bool CanReadContentFolder(IEntryId folderId)
    {
      return GetEffectivePermissionsForCurrentUser(folderId).bVisible;
    }

    public bool CanReadTasksDetails(IEntryId folderId)
    {
      return GetEffectivePermissionsForCurrentUser(folderId).bRead;
    }

    public bool CanReadTasksDetails(IEntryChunksSet folderChunksSet)
    {
      return GetEffectivePermissionsForCurrentUser(folderChunksSet).bRead;
    }

    public bool CanReadFolderContent(IEntryId folderId)
    {
      return GetEffectivePermissionsForCurrentUser(folderId).bVisible;
    }

    public bool CanReadContentFolder(IEntryChunksSet folderChunksSet)
    {
      bool canRead = GetEffectivePermissionsForCurrentUser(folderChunksSet).bRead;
      return canRead;
    }

    public bool CanChangeFolderItself(IEntryId folderId)
    {
      bool canChange = GetEffectivePermissionsForCurrentUser(folderId).bFullControl;
      return canChange;
    }

    public bool CanChangeFolderItself(IEntryChunksSet folderChunksSet)
    {
      bool canChange = GetEffectivePermissionsForCurrentUser(folderChunksSet).bFullControl;
      return canChange;
    }

    /// <summary>
    /// Both flags are returned side by side and not combined, so a caller checking one item has to
    /// test both.
    /// </summary>
    public (bool any, bool own) CanChangeFolderContent(IEntryId folderId)
    {
      FOLDER_PERMISSIONS_DOMAIN folderPermissions = GetEffectivePermissionsForCurrentUser(folderId);
      return (folderPermissions.bEditAll, folderPermissions.bEditOwn);
    }

    public bool CanChangeCreateSubfolders(IEntryId folderId)
    {
      return GetEffectivePermissionsForCurrentUser(folderId).bCreateFolder;
    }

    public (bool any, bool own) CanChangeFolderContent(IEntryChunksSet folderChunksSet)
    {
      FOLDER_PERMISSIONS_DOMAIN folderPermissions = GetEffectivePermissionsForCurrentUser(folderChunksSet);
      return (folderPermissions.bEditAll, folderPermissions.bEditOwn);
    }

    public (bool any, bool own) CanDeleteFolderContent(IEntryId folderId)
    {
      FOLDER_PERMISSIONS_DOMAIN folderPermissions = GetEffectivePermissionsForCurrentUser(folderId);
      return (folderPermissions.bDeleteAll, folderPermissions.bDeleteOwn);
    }

    public (bool any, bool own) CanDeleteFolderContent(IEntryChunksSet folderChunksSet)
    {
      FOLDER_PERMISSIONS_DOMAIN folderPermissions = GetEffectivePermissionsForCurrentUser(folderChunksSet);
      return (folderPermissions.bDeleteAll, folderPermissions.bDeleteOwn);
    }

    private FOLDER_PERMISSIONS_DOMAIN GetEffectivePermissionsForCurrentUser(IEntryId folderId)
    {
      // Opens the entry on every call; nothing here caches it between checks.
      IEntryChunksSet folderChunksSet = _configStore.OpenEntry(folderId);
      return GetEffectivePermissionsForCurrentUser(folderChunksSet);
    }

    private FOLDER_PERMISSIONS_DOMAIN GetEffectivePermissionsForCurrentUser(IEntryChunksSet folderChunksSet)
    {
      // Administrators return before the folder is inspected, so they get full access even where a
      // PERM chunk exists.
      if (_isSystemAdministrator.Value)
        return _fullAccessFolderPermissions.Value;

      // A folder without a PERM chunk has no permission list and is treated as fully open.
      if (!folderChunksSet.IsChunkPresent("PERM"))
        return _fullAccessFolderPermissions.Value;


      IUser currentUser = _currentUserProvider.GetCurrentUser();

      // The PERM chunk holds an entry id that points to a separate permissions entry, not the
      // permissions themselves.
      IWENTRYID_DOMAIN permisionsEntryId = folderChunksSet.GetEntryIdChunk("PERM"); 
      IEntryId permissionId = _entryIdFactory.CreateEntryId(permisionsEntryId);
      // The repository gets callbacks that open and save the permissions entry; here only its item
      // list is read, and each item is paired with an entry id built from its eidUser.
      var permissions = _permissionDataRepositoryFactory(() => 
      { 
        return _configStore.OpenEntry(permissionId); 
      }, (data) =>
      {
        _configStore.SaveEntry(permissionId, 0, data);
      }
      ).ListItems()
            .Select(p => new { UserId = _entryIdFactory.CreateEntryId(p.eidUser), Data = p });

      List<FOLDER_PERMISSIONS_DOMAIN> allUserPermissions = new List<FOLDER_PERMISSIONS_DOMAIN>();
      // Adds at most one entry per call: the first whose user id matches the filter, and none when
      // the matching item's id came back null. Each call runs the Select projection over the list
      // again.
      Action<Func<IEntryId, bool>> userPermissionFileter = (userFilter) =>
      {
        var userPermission = permissions.FirstOrDefault(p => userFilter(p.UserId));
        if ((userPermission != null) && (userPermission.UserId != null))
          allUserPermissions.Add(userPermission.Data);
      };

      // The order sets the array handed to CumulateAllPermissions: the user's own entry first,
      // then the everyone entry. If the user has neither, the array is empty.
      userPermissionFileter(userId => _entryIdComparer.Equals(userId, currentUser.UserId));
      userPermissionFileter(userId => userId.Type == EntryType.ETGUID_EVERYONE_USER);

      // Starts from a default-initialised value that CumulateAllPermissions fills by reference
      // from the collected entries.
      FOLDER_PERMISSIONS_DOMAIN cummulative = new FOLDER_PERMISSIONS_DOMAIN();
      CumulateAllPermissions(allUserPermissions.ToArray(), ref cummulative);

      return cummulative;
    }
  }
}
