/*
 * Creates folders in two ways: as brand-new folders with default data and permissions, or as
 * copies of an existing folder subtree. CreateNewInMemory builds the folder's data and its
 * permissions data in memory. It returns the folder together with an action that stores the
 * permissions once the folder has been saved. CreateNewOnStore runs that sequence in the required
 * order: build, save the folder, then run the action. CreateFromFolder hands copying to the
 * tree-copy service and then reloads the copied root from the repository.
 */
using System;
using System.Linq;

using Castle.Core.Internal;

namespace FennoRen.Bpa.BpaApi
{
    internal class FolderCreationService : IFolderCreationService
    {
        private readonly ICurrentUserProvider _currentUserProvider;
        /// <summary>
        /// Wraps a store edge (the folder's id and its parent id) and a folder data chunk set as a
        /// folder object. Every creation path here builds its result through this factory.
        /// </summary>
        private readonly Func<IStoreEdgeId, IEntryChunksSet, IRegularFolder> _folderFactory;
        private readonly Func<byte[], IEntryChunksSet> _chunksSetFactory;

        private readonly IConfigStore _configStore;
        private readonly IUnsecuredConfigStore _unsecuredConfigStore;

        private readonly IEntryIdFactory _entryIdFactory;
        private readonly IFolderDataRepository _folderDataRepository;
        /// <summary>
        /// Supplies the provisional id that a new folder gets while it exists only in memory,
        /// before its first save.
        /// </summary>
        private readonly IEntryIdSequence _placeholderEntryIdFactory;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly IByteConvertionService _byteConversionSevice;
        private readonly ICurrentTime _currentTime;
        private readonly IEntriesCopying _entriesCopying;

        public FolderCreationService(
            ICurrentUserProvider currentUserProvider,
            StoreEdgeFactory storeEdgeFactory,
            Func<byte[], IEntryChunksSet> chunksSetFactory,
            Func<IStoreEdgeId, IEntryChunksSet, IRegularFolder> folderFactory,
            IConfigStore configStore,
            IEntryIdFactory entryIdFactory,
            IFolderDataRepository folderDataRepository,
            IEntryIdSequence placeholderEntryIdFactory,
            IByteConvertionService byteConversionSevice,
            ICurrentTime currentTime,
            IEntriesCopying entriesCopying,
            IUnsecuredConfigStore unsecuredConfigStore)
        {
            _currentTime = currentTime;
            _folderFactory = folderFactory;
            _currentUserProvider = currentUserProvider;
            _chunksSetFactory = chunksSetFactory;
            _entryIdFactory = entryIdFactory;
            _configStore = configStore;
            _folderDataRepository = folderDataRepository;
            _placeholderEntryIdFactory = placeholderEntryIdFactory;
            _storeEdgeFactory = storeEdgeFactory;
            _byteConversionSevice = byteConversionSevice;
            _entriesCopying = entriesCopying;
            _unsecuredConfigStore = unsecuredConfigStore;
        }
        /// <summary>
        /// Returns the unsaved folder plus a deferred action. The caller must save the folder first
        /// and only then invoke the action, because the action writes the permissions entry with
        /// the new folder as its parent. A null parent id throws ArgumentException.
        /// </summary>
        public (IFolder, Action<IEntryId>) CreateNewInMemory(IEntryId parentFolderId, string name)
        {

            if (parentFolderId == null)
            {
                throw new ArgumentException(nameof(parentFolderId));
            }

            // Null or empty names are rejected here. A whitespace-only name passes this check, so
            // any stricter name rules are enforced by the callers' naming policy.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(nameof(name));
            }
            // create new object in memory
            var folderData = _chunksSetFactory(new byte[0]);
            var folderPermissionsData = _chunksSetFactory(new byte[0]);
            #region predefined folder data
            folderData.AddName(name);
            folderData.AddDescription("");
            folderData.AddModifiedByUser(_currentUserProvider.GetCurrentUser().NativeUser.EntryId);
            folderData.AddModifiedByCachedUserName(_currentUserProvider.GetCurrentUser().NativeUser.Name);
            // The time is read once, so CreatedAt and ModifiedAt of a new folder are exactly
            // equal.
            var timestamp = _currentTime.Now;
            folderData.AddModifiedAt(timestamp);
            folderData.AddCreatedByUser(_currentUserProvider.GetCurrentUser().NativeUser.EntryId);
            folderData.AddCreatedByCachedUserName(_currentUserProvider.GetCurrentUser().NativeUser.Name);
            folderData.AddCreatedAt(timestamp);
            folderData.AddDWORDChunk("IMGN", 2);
            // Grants the creating user every permission flag. The user's entry id is converted by
            // the entry id factory before it is stored in the structure.
            var fpd = new NativeStructures.FOLDER_PERMISSIONS_DOMAIN
            {
                bCreate = true,
                bCreateFolder = true,
                bDeleteAll = true,
                bDeleteOwn = true,
                bEditAll = true,
                bEditOwn = true,
                bExecute = true,
                bFullControl = true,
                bRead = true,
                bVisible = true,
                eidUser = _entryIdFactory.CreateTcIwEntryId(_currentUserProvider.GetCurrentUser().NativeUser.EntryId),
            };
            // Gives the everyone user type the same full set of flags. Only the type fields of
            // eidUser are set; its other fields keep their default values.
            var fpdEveryone = new NativeStructures.FOLDER_PERMISSIONS_DOMAIN
            {
                bCreate = true,
                bCreateFolder = true,
                bDeleteAll = true,
                bDeleteOwn = true,
                bEditAll = true,
                bEditOwn = true,
                bExecute = true,
                bFullControl = true,
                bRead = true,
                bVisible = true,
                eidUser =
                {
                    etEntryType = ENTRYTYPE_DOMAIN.ET_USER,
                    guidEntryType = EntryType.ETGUID_EVERYONE_USER
                }
            };

            // Both structures are serialized and concatenated into a single PERM chunk, with the
            // creator's grant before the everyone grant.
            var fp = _byteConversionSevice.StructureToByteArray(fpd);
            var fpE = _byteConversionSevice.StructureToByteArray(fpdEveryone);

            folderPermissionsData.AddDWORDChunk("CONT", 2);
            folderPermissionsData.AddChunk("PERM",
                                            fp.Concat(fpE).ToArray());
            #endregion
            // The provisional id is linked under parentFolderId through a store edge, so the
            // folder knows its parent before it is ever saved.
            var newFolderEntryId = _placeholderEntryIdFactory.NextFolderId();
            var edgeId = _storeEdgeFactory(newFolderEntryId, parentFolderId);
            var folder = _folderFactory(edgeId, folderData);

            // The action works on the captured folder instance and the captured chunk sets, so
            // changes made to them before it runs are included in what it saves.
            return (_folderFactory(edgeId, folderData), fid =>
            {
                // The permissions entry must exist before its id can be written into the folder
                // data. RegularFolder.Permissions later reads this PERM entry-id chunk to find the
                // folder's permissions.
                var permissionsId = _configStore.CreateEntry(ENTRYTYPE_DOMAIN.ET_PERMISSION,
                                                             EntryType.ETGUID_PERMISSION);
                folderData.AddEntryIdChunk("PERM", permissionsId);

                // The folder is saved again so that the newly added PERM link is persisted. The
                // permissions data is then saved under permissionsId, with the folder's id as its
                // parent.
                folder.Save();
                _unsecuredConfigStore
                    .SaveEntry(
                               permissionsId,
                               newFolderEntryId,
                               0,
                               folderPermissionsData);
            });
        }

        /// <summary>
        /// Argument checks come from CreateNewInMemory. Folder-name policy checks are done by the
        /// callers in RegularFolder before they get here.
        /// </summary>
        public IFolder CreateNewOnStore(IEntryId parentFolderId, string name)
        {
            var (f, saveIdsAction) = CreateNewInMemory(parentFolderId, name);
            f.Save();
            //we need to save to store to get our data and map <tempId> -> <new real Id>; thus providing
            //a way to use ids further on
            saveIdsAction(f.EntryId);
            return f;
        }

        /// <summary>
        /// Copies the whole source subtree under targetId and renames only the copied root folder.
        /// </summary>
        public IFolder CreateFromFolder(IEntryId targetId, string targetName, IFolder sourceFolder)
        {
            // The source's Origin is needed to tell the copy service where to read from, and only
            // IEntryOriginProvider implementations expose it.
            if (!(sourceFolder is IEntryOriginProvider))
            {
                throw new ArgumentException(
                    "the source folder must be a well known implementation and you must have full access to the object");
            }

            var copiedTreeFolderId = _entriesCopying.CopyTree(
                targetId,
                ((IEntryOriginProvider) sourceFolder).Origin,
                sourceFolder.EntryId,
                (tid, tdata, sid) =>
                {
                    // Only the copy of the source folder itself gets targetName; subfolders,
                    // tasks and solution entries keep their names.
                    if (tid.Scope == EntryScopeEnum.ES_FOLDERS && tid.Type == EntryType.ETGUID_FOLDER
                        && Equals(sid, sourceFolder.EntryId))
                    {
                        tdata.AddName(targetName);
                    }

                    return tdata;
                },
                null);
            // The copied root is reloaded from the repository, so the returned folder holds the
            // stored data, including the new name set in the callback. Its edge places it under
            // targetId.
            var newchunkset = _folderDataRepository.Load(copiedTreeFolderId);
            var folder = _folderFactory(_storeEdgeFactory(copiedTreeFolderId, targetId), newchunkset);
            return folder;
        }
    }
}
