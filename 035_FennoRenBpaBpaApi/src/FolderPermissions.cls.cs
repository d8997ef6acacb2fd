/*
 * Presents a folder's stored permissions as a collection of permission objects. Enumeration reads
 * the repository anew each time and wraps each stored structure through the specialized factory,
 * passing the folder id and the repository. NewPermission builds an all-granted structure for the
 * user and wraps it the same way; it is not stored until its Save is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi {
    internal class FolderPermissions : IFolderPermissions {
        private readonly IPermissionDataRepository _permissionRepository;
        private readonly FolderPermissionFactory _folderPermissionFactory;

        private readonly IEntryId _folderId;

        public FolderPermissions(IEntryId folderId, IPermissionDataRepository permissionRepository, FolderPermissionFactory folderPermissionFactory, INewDefaultPermissionFactory newDefaultPermissionFactory, ISpecializedFolderPermissionFactory specializedFolderPermissionFactory) {
            _folderId = folderId;
            _permissionRepository = permissionRepository;
            _folderPermissionFactory = folderPermissionFactory;
            _newDefaultPermissionFactory = newDefaultPermissionFactory;
            _specializedFolderPermissionFactory = specializedFolderPermissionFactory;
        }

        private readonly INewDefaultPermissionFactory _newDefaultPermissionFactory;
        private readonly ISpecializedFolderPermissionFactory _specializedFolderPermissionFactory;

        public IFolderPermission NewPermission(IEntryId userId) {
            return _newDefaultPermissionFactory.NewPermission(userId, p => CreateFolderPermission(ref p));
        }

        public IEnumerator<IFolderPermission> GetEnumerator() {
            // ListItems is lazy, so each enumeration rereads storage and yields fresh objects.
            // Edits to one object show up in others only after Save and a new enumeration.
            return _permissionRepository.ListItems().Select(p => CreateFolderPermission(ref p)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// ref binds to the lambda's own copy of the structure, not to the stored data.
        /// </summary>
        private IFolderPermission CreateFolderPermission(ref NativeStructures.FOLDER_PERMISSIONS_DOMAIN p) {
            var specializedFolderPermission = _specializedFolderPermissionFactory.CreateFolderPermission(_folderId, p, _permissionRepository);
            return specializedFolderPermission;
        }
    }
}
