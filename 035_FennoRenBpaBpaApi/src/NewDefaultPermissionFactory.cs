/*
 * Checks the user id's scope, builds the structure for a newly added folder permission with every
 * flag granted, and hands it to a caller-supplied factory to wrap.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi {
    internal class NewDefaultPermissionFactory : INewDefaultPermissionFactory {
        private readonly IEntryIdFactory _entryIdFactory;

        public NewDefaultPermissionFactory(IEntryIdFactory entryIdFactory) {
            _entryIdFactory = entryIdFactory;
        }

        public IFolderPermission NewPermission(IEntryId userId, Func<FOLDER_PERMISSIONS_DOMAIN, IFolderPermission> factory) {
            // Only ids with the SE_TC_VISIBLE_NULL scope are accepted; any other scope throws an
            // ArgumentException naming the id.
            if (userId.Scope != EntryScopeEnum.SE_TC_VISIBLE_NULL) {
                throw new ArgumentException($"Invalid scope: {userId}");
            }
            // The user id is converted by the entry id factory before it is stored in eidUser.
            var newPermissions = new FOLDER_PERMISSIONS_DOMAIN {
                bFullControl = true,
                    bVisible = true,
                    bCreateFolder = true,
                    bCreate = true,
                    bRead = true,
                    bExecute = true,
                    bEditOwn = true,
                    bEditAll = true,
                    bDeleteOwn = true,
                    bDeleteAll = true,
                    eidUser = _entryIdFactory.CreateTcIwEntryId(userId)
            };
            return factory(newPermissions);
        }
    }
}
