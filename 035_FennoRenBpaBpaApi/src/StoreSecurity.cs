/*
 * Applies folder-based access rules to entries of a config store that is reached directly. Each
 * check walks up the parent chain with OpenParent to the nearest folder, notes a task found on the
 * way, and asks the folder operation policy about that folder; when the walk reaches root without
 * a folder, the entry is allowed as it is. The RaiseIf methods throw SecurityException on denial.
 * ApplySecurity lazily maps each entry to an EntrySecurityInfo, drops the invisible ones and,
 * where the folder withholds task details, either trims a task down to a few chunks or throws for
 * an entry inside a task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.InternalInterfaces;
using FennoRen.Bpa.BpaApi.InternalInterfaces.Store;
using FennoRen.Bpa.BpaApi.Interfaces.Types.Store;
using FennoRen.Bpa.BpaApi.Internals.BpaServer.Interface.Common;
using FennoRen.Bpa.BpaApi.Internals.BpaServer.Interface.Constants;
using FennoRen.Bpa.BpaApi.Internals.BpaServer.Interface.Datastore;
using SolutionLib.Types.Common;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Implements store security access restrictions functionality
    /// </summary>
    internal class StoreSecurity: IStoreSecurity
    {
        private readonly IFolderOperationPolicy _folderOperationPolicy;
        private readonly IEntryIdComparer _entryIdComparer;
        /// <summary>
        /// Read directly to walk parents, to check whether an entry exists and to load task data
        /// for the checks below.
        /// </summary>
        private readonly IConfigStore _unsecuredStore;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly ICurrentUserProvider _currentUserProvider;
        /// <summary>
        /// Builds the empty chunk set that trimmed task data is copied into.
        /// </summary>
        private readonly EntryChunksSetFactory _entryChunksSetFactory;

        public StoreSecurity(IConfigStore unsecuredStore, IEntryIdComparer entryIdComparer, IFolderOperationPolicy folderOperationPolicy, IEntryIdFactory entryIdFactory, ICurrentUserProvider currentUserProvider, EntryChunksSetFactory entryChunksSetFactory)
        {
            _entryIdComparer = entryIdComparer;
            _folderOperationPolicy = folderOperationPolicy;
            _unsecuredStore = unsecuredStore;
            _entryIdFactory = entryIdFactory;
            _currentUserProvider = currentUserProvider;
            _entryChunksSetFactory = entryChunksSetFactory;
        }

        /// <summary>
        /// A folder entry must itself be visible; after that, only read permission on the nearest
        /// folder ancestor is checked.
        /// </summary>
        public void RaiseIfOpenEntryNotAllowed(IEntryId entryId)
        {
            if (_entryIdComparer.IsFolderEntry(entryId) && !_folderOperationPolicy.IsVisibleFolder(entryId))
                throw new System.Security.SecurityException("Access to entry not allowed - folder is not visible");
            IEntryId parentFolderId;
            IEntryChunksSet parentFolderChunksSet;
            IEntryId owningTaskId;
            IEntryChunksSet owningTaskChunksSet;
            // False means the walk reached root without meeting a folder, and then opening is
            // allowed.
            if (!GetParents(entryId, out parentFolderId, out parentFolderChunksSet, out owningTaskId, out owningTaskChunksSet))
                return;
            if (!_folderOperationPolicy.CanReadContentFolder(parentFolderChunksSet))
                throw new System.Security.SecurityException("Access to entry not allowed - restricted by parent folder read permission");
        }

        public void RaiseIfDeleteEntryNotAllowed(IEntryId entryId)
        {
            // The lambda returns the policy's pair of answers: whether the folder content may be
            // changed, and whether a change may instead be allowed for the task's owner.
            RaiseIfActionNotAllowed(entryId, folderId => _folderOperationPolicy.CanDeleteFolderContent(folderId));
        }

        public void RaiseIfSaveEntryNotAllowed(IEntryId entryId)
        {
            RaiseIfActionNotAllowed(entryId, folderId => _folderOperationPolicy.CanChangeFolderContent(folderId));
        }

        /// <summary>
        /// For an entry that already exists the usual change check applies. For a new folder under
        /// a folder, the parent is asked directly whether subfolders may be created. Otherwise the
        /// check runs against the parent; when the parent is itself a folder, its own content
        /// permission is asked rather than its ancestor's.
        /// </summary>
        public void RaiseIfSaveEntryNotAllowed(IEntryId entryId, IEntryId parentId)
        {
            //if entry exists, use its folder ID as before
            if (_unsecuredStore.DoesEntryExist(entryId))
            {
                RaiseIfActionNotAllowed(entryId, folderId => _folderOperationPolicy.CanChangeFolderContent(folderId));
            }
            else
            {
                //if entry does not exist, use its future parent task folder to check its create permission.
                if (_entryIdComparer.IsFolderEntry(entryId) && _entryIdComparer.IsFolderEntry(parentId))
                {
                    if (!_folderOperationPolicy.CanChangeCreateSubfolders(parentId))
                        throw new System.Security.SecurityException("Access to entry not allowed - folder is not changable");
                }
                else
                    RaiseIfActionNotAllowed(parentId, folderId => _folderOperationPolicy.CanChangeFolderContent(_entryIdComparer.IsFolderEntry(parentId) ? parentId : folderId));
            }
           
        }

        /// <summary>
        /// Nothing is evaluated until the result is enumerated, and each entry gets its own parent
        /// walk.
        /// </summary>
        public IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEnumerable<IEntryChunksSetWithId> itemsProvider)
        {
            return EntrySecurityInfoToEntryData(
                itemsProvider
                    .Select(entry => DetermineEntrySecurity(entry))
                );
        }

        /// <summary>
        /// The scope must be a task id; its folder is found once, on the first entry, and shared by
        /// all entries, with the scope task as their parent task. A non-task scope throws
        /// ArgumentException only when enumeration starts, and an empty input never resolves the
        /// scope.
        /// </summary>
        public IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEntryId scopeEntryId, IEnumerable<IEntryChunksSetWithId> itemsProvider)
        {
            Func<IEntryChunksSetWithId, EntrySecurityInfo> entrySecurityFactory = null;
            return EntrySecurityInfoToEntryData(
                itemsProvider
                    .Select(entry => {
                        // The factory lives in the closure, so enumerating the returned sequence
                        // again reuses the first result.
                        if (entrySecurityFactory == null)
                            if (GetTaskAndFolder(scopeEntryId, out var parentFolderId, out var parentFolderChunksSet, out var taskChunksSet))
                                entrySecurityFactory = e => CreateEntrySecurity(e, parentFolderId, parentFolderChunksSet, scopeEntryId, taskChunksSet);
                            else
                                entrySecurityFactory = CreateDefaultEntrysecurity;
                        return entrySecurityFactory(entry);
                    })
            );
        }

        private IEnumerable<IEntryChunksSetWithId> EntrySecurityInfoToEntryData(IEnumerable<EntrySecurityInfo> items)
        {
            // Invisible entries are removed before chunk filtering, so ApplyChunksSetSecurity
            // never sees their null Target.
            return items.Where(entrySecurityInfo => entrySecurityInfo.IsVisible)
                .Select(entrySecurityInfo => ApplyChunksSetSecurity(entrySecurityInfo));
        }

        /// <summary>
        /// A folder entry that the policy hides is dropped before any parent walk is done.
        /// </summary>
        private EntrySecurityInfo DetermineEntrySecurity(IEntryChunksSetWithId entry)
        {
            if (_entryIdComparer.IsFolderEntry(entry.Id))
                if (!_folderOperationPolicy.IsVisibleFolder(entry.Id))
                    return new EntrySecurityInfo(isVisible: false);
            if (GetParents(entry.Id, out var parentFolderId, out var parentFolderChunksSet, out var owningTaskId, out var owningTaskChunksSet))
                return CreateEntrySecurity(entry, parentFolderId, parentFolderChunksSet, owningTaskId, owningTaskChunksSet);
            // No folder ancestor gives the default: visible and fully readable.
            return CreateDefaultEntrysecurity(entry);
        }

        /// <summary>
        /// The constructor's defaults make this entry visible with all details readable.
        /// </summary>
        private static EntrySecurityInfo CreateDefaultEntrysecurity(IEntryChunksSetWithId entry)
        {
            return new EntrySecurityInfo(target: entry);
        }

        private EntrySecurityInfo CreateEntrySecurity(IEntryChunksSetWithId entry, IEntryId parentFolderId, IEntryChunksSet parentFolderChunksSet, IEntryId parentTaskId, IEntryChunksSet parentTaskChunksSet)
        {
            // A hidden parent folder hides every entry under it; otherwise full reading depends on
            // CanReadContentFolder for that folder.
            var isVisible = _folderOperationPolicy.IsVisibleFolder(parentFolderChunksSet);
            if (!isVisible)
                return new EntrySecurityInfo(isVisible: false);
            var canReadAll = _folderOperationPolicy.CanReadContentFolder(parentFolderChunksSet);
            return new EntrySecurityInfo(target: entry, isVisible: isVisible, canReadAllDetails: canReadAll, parentFolderId: parentFolderId, parentFolderChunksSet: parentFolderChunksSet, parentTaskId: parentTaskId, parentTaskChunksSet: parentTaskChunksSet);
        }


        /// <summary>
        /// Returns the same result as GetParents. When no task was met before the folder and the
        /// entry is itself a task, the entry becomes its own owning task and its data is loaded, so
        /// owner checks also cover saving or deleting a task.
        /// </summary>
        private bool GetEntrySecurityEntries(
            IEntryId entryId,
            out IEntryId parentFolderId, 
            out IEntryChunksSet parentFolderChunksSet,
            out IEntryId owningTaskId, 
            out IEntryChunksSet owningTaskChunksSet)
        {
            if (GetParents(entryId, out parentFolderId, out parentFolderChunksSet, out owningTaskId, out owningTaskChunksSet))
            {
                if (owningTaskId == null)
                    if (_entryIdComparer.IsTaskEntry(entryId))
                    {
                        owningTaskId = entryId;
                        owningTaskChunksSet = _unsecuredStore.OpenEntry(owningTaskId);
                    }
                return true;
            }
                
            return false;
        }

        /// <summary>
        /// Sets all outputs to null first, so a false result leaves them null. The do-while opens
        /// at least one parent and stops at the first folder, or returns false once a parent is
        /// root.
        /// </summary>
        private bool GetTaskAndFolder(IEntryId taskEntryId, out IEntryId parentFolderId, out IEntryChunksSet parentFolderChunksSet, out IEntryChunksSet taskChunksSet)
        {
            parentFolderId = null;
            parentFolderChunksSet = null;
            taskChunksSet = null;
            if (!_entryIdComparer.IsTaskEntry(taskEntryId))
                throw new ArgumentException("value expected to be a task entry id", nameof(taskEntryId));
            taskChunksSet = _unsecuredStore.OpenEntry(taskEntryId);
            var currentEntryId = taskEntryId;
            do
            {
                var (parentId, parentChunksSet) = _unsecuredStore.OpenParent(currentEntryId);
                if (_entryIdComparer.IsFolderEntry(parentId))
                {
                    parentFolderId = parentId;
                    parentFolderChunksSet = parentChunksSet;
                    return true;
                }
                currentEntryId = parentId;
            }
            while (!_entryIdComparer.IsRootEntry(currentEntryId));
            return false;
        }


        /// <summary>
        /// The starting entry itself is never tested, and a root entry returns false at once. Later
        /// tasks overwrite earlier ones, so for entry E in task T1 in task T2 in folder F the walk
        /// records T1, then T2, and returns F with T2.
        /// </summary>
        private bool GetParents(IEntryId entryId, out IEntryId parentFolderId, out IEntryChunksSet parentFolderChunksSet, out IEntryId parentTaskId, out IEntryChunksSet parentTaskChunksSet)
        {
            parentTaskId = null;
            parentTaskChunksSet = null;

            //by default:
            //we go through all the parents;
            //-until we meet the legal folder ID and return that folder.
            //-if we do not meet it, we return that root is a parent
            //-if we meet the task entry in the process, we also save it as parentTaskEntryId
            var currentEntryId = entryId;
            while (!_entryIdComparer.IsRootEntry(currentEntryId))
            {
                var (parentId, parentChunksSet) = _unsecuredStore.OpenParent(currentEntryId);
                currentEntryId = parentId;
                //if parent is a task, we take note of parent task entryId
                if (_entryIdComparer.IsTaskEntry(parentId))
                {
                    parentTaskId = parentId;
                    parentTaskChunksSet = parentChunksSet;
                }

                if (_entryIdComparer.IsFolderEntry(parentId))
                {
                    parentFolderId = parentId;
                    parentFolderChunksSet = parentChunksSet;
                    return true;
                }
            }
            parentFolderChunksSet = null;
            parentFolderId = null;
            return false;
        }

        /// <summary>
        /// A folder entry must first be changeable itself. With no folder ancestor nothing more is
        /// checked and nothing is thrown.
        /// </summary>
        private void RaiseIfActionNotAllowed(IEntryId entryId, Func<IEntryId, (bool, bool)> getChangePermissions)
        {
            if (_entryIdComparer.IsFolderEntry(entryId))
                if (!_folderOperationPolicy.CanChangeFolderItself(entryId))
                    throw new System.Security.SecurityException("Access to entry not allowed - folder is not changable");

            //exctract parent folder and chunks
            if (GetEntrySecurityEntries(entryId, out var parentFolderId, out var parentFolderChunksSet, out var owningTaskId, out var owningTaskChunksSet))
            {
                var (canChangeParentFolderContent, canChangeParentTaskBasedOnOwner) = getChangePermissions(parentFolderId);

                // Permission on the folder content settles it; the owner path below runs only when
                // that permission is false.
                if (canChangeParentFolderContent)
                    return;
                //special handling for tasks
                var permitted = canChangeParentFolderContent;
                // The owner path needs the owner-based flag, an owning task and an "OWNR" chunk on
                // it; if any of these is missing, permitted stays false and the call throws.
                if (canChangeParentTaskBasedOnOwner && owningTaskId != null)
                    if (owningTaskChunksSet.IsChunkPresent("OWNR"))
                    {
                        // The "OWNR" chunk holds an entry id that is compared with the current
                        // user's UserId through the comparer's IEqualityComparer implementation.
                        var owningTaskEntryId = _entryIdFactory.CreateEntryId(owningTaskChunksSet.GetEntryIdChunk("OWNR"));
                        permitted = ((IEqualityComparer<IEntryId>)_entryIdComparer).Equals(owningTaskEntryId, _currentUserProvider.GetCurrentUser().UserId);
                    }
                if (!permitted)
                    throw new System.Security.SecurityException($"Access to entry not allowed - the folder '{parentFolderChunksSet.GetName()}' content is not changable");
            }
        }
        

        /// <summary>
        /// Leaves the source set unchanged and copies into a new one. A listed chunk that the
        /// source lacks is left out rather than added empty; only "_SEC" is always added, with zero
        /// length.
        /// </summary>
        private IEntryChunksSet FilterTaskChunksSetForReadMissing(IEntryChunksSet chunksSet)
        {
            //only keep NAME, OWNR, LSAR and an empty _SEC
            var filteredChunksSet = _entryChunksSetFactory(new byte[0]);
            var chunkNames = new string[] { "NAME", "OWNR", "LSAR" };
            foreach (var chunkName in chunkNames)
            {
                if (chunksSet.IsChunkPresent(chunkName))
                    filteredChunksSet.AddChunk(chunkName, chunksSet.GetChunk(chunkName));
            }
            filteredChunksSet.AddChunk("_SEC", new byte[0]);
            return filteredChunksSet;
        }

        /// <summary>
        /// Fully readable entries, including those with no folder ancestor, are returned as they
        /// are. When the folder refuses task details, tasks are trimmed and an entry under a task
        /// throws, which stops the whole enumeration at that item. Every other entry is returned
        /// unchanged.
        /// </summary>
        private IEntryChunksSetWithId ApplyChunksSetSecurity(EntrySecurityInfo item)
        {
            if (item.CanReadAllDetails)
                return item.Target;
            //if all chunks are not allowed, we keep on one level down
            if (!_folderOperationPolicy.CanReadTasksDetails(item.ParentFolderChunksSet))
            {
                //for a task, we only keep _SEC, NAME, OWNR, LSAR
                if (_entryIdComparer.IsTaskEntry(item.Target.Id))
                {
                    // The trimmed data is wrapped with the original id, so callers still see the
                    // same entry.
                    var filteredChunksSet = FilterTaskChunksSetForReadMissing(item.Target.Data);
                    return new ChunksSetWithId(item.Target.Id, filteredChunksSet);
                }
                //an entry inside a task is not accessible
                if (item.ParentTaskId != null)
                    throw new System.Security.SecurityException($"{item.Target.Id.Id} is not accessible");
            }
            return item.Target;
        }

        /// <summary>
        /// Class expresses the rights for an entry item
        /// </summary>
        private class EntrySecurityInfo
        {
            /// <summary>
            /// The item described by the object
            /// </summary>
            public IEntryChunksSetWithId Target { get; }
            /// <summary>
            /// determines whether the target is visible, i.e.: the parent folder can be read, or the subfolder is visible
            /// </summary>
            public bool IsVisible { get; }
            /// <summary>
            /// determines whether the caller can read all data for the target item
            /// </summary>
            public bool CanReadAllDetails { get; }
            /// <summary>
            /// the ID of the parent folder of target, it includes all subfolders and tasks,
            /// </summary>
            public IEntryId ParentFolderId { get; }
            /// <summary>
            /// Chunksset for the parent folder
            /// </summary>
            public IEntryChunksSet ParentFolderChunksSet { get; }
            /// <summary>
            /// The ID of the parent task of the target, in case the target is not allowed to be read we make it readable in this context.
            /// </summary>
            public IEntryId ParentTaskId { get; }
            /// <summary>
            /// chunkset for the parent task
            /// </summary>
            public IEntryChunksSet ParentTaskChunksSet { get; }
                       
            /// <summary>
            /// Every parameter is optional, and the defaults mean visible and fully readable;
            /// entries built with isVisible: false carry no target.
            /// </summary>
            public EntrySecurityInfo(
                IEntryChunksSetWithId target = null
                , bool isVisible = true
                , bool canReadAllDetails = true
                , IEntryId parentFolderId = null
                , IEntryChunksSet parentFolderChunksSet = null  
                , IEntryId parentTaskId = null
                , IEntryChunksSet parentTaskChunksSet = null
            )
            {
                Target = target;
                IsVisible = isVisible;
                CanReadAllDetails = canReadAllDetails;
                ParentFolderId = parentFolderId;
                ParentFolderChunksSet = parentFolderChunksSet;
                ParentTaskId = parentTaskId;
                ParentTaskChunksSet = parentTaskChunksSet;
            }
        }

    }


    
}
