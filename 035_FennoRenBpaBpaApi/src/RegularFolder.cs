/*
 * Represents one stored folder, identified by a store edge (its entry id and its parent id) and
 * backed by a chunk set that holds its data. Property getters and setters work on the in-memory
 * chunk set, and changes reach the store only through Save. Child folders and tasks are queried
 * from the config store on every access, and an empty result is returned when the operation policy
 * denies read access. Creating and copying are delegated to the folder and task creation services.
 * Moving a folder uses double dispatch: the moving folder asks the target to verify the move
 * before it rewrites its own parent link.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class RegularFolder : IRegularFolder, IEntryOriginProvider
    {
        private readonly IConfigStore _configStore;
        private readonly IEntryIdFactory _entryIdFactory;
        /// <summary>
        /// Not readonly, because Load replaces it with freshly stored data.
        /// </summary>
        private IEntryChunksSet _chunksSet;
        private readonly RegularFolderFactory _folderFactory;
        private readonly ITaskFactory _taskFactory;
        private readonly IStoreEdgeId _folderEdgeId;
        private readonly IFolderDataRepository _folderDataRepository;
        private readonly IFolderCreationService _folderCreationService;
        private readonly ITaskCreator _taskCreationService;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly FolderTasksFactory _folderTaskFactory;
        private readonly FolderMixedFoldersFactory _mixedFolderFoldersFactory;
        private readonly IFolderNamingPolicy _folderNamingPolicy;
        private readonly ITaskNamingPolicy _taskNamingPolicy;
        private readonly ISpecializedFolderPermissionsFactory _permissionsFactory;
        private readonly IFolderOperationPolicy _operationPolicy;
        private readonly IConfigStoreEntryOrigin _originContext;
        private readonly Scopes.Solutions.TaskSetImporterFactory _taskSetImporterFactory;
        private readonly Scopes.Solutions.TaskSetExporterFactory _taskSetExporterFactory;
        private readonly IEntryIdComparer _entryIdComparer;

        private readonly IConfigStore _storeMain;
        private readonly IFoldersStructureService _foldersStructureService;
        private readonly IBpaSession _bpaSession;
        private readonly TaskChunksSetFactory _taskChunksSetFactory;
        private readonly IFolderMode _folderMode;

        public RegularFolder(
            IStoreEdgeId folderEdgeId,
            IEntryChunksSet chunksSet,
            IConfigStore configStore,
            IEntryIdFactory entryIdFactory,
            RegularFolderFactory folderFactory,
            ITaskFactory taskFactory,
            IFolderDataRepository folderDataRepository,
            IFolderCreationService folderCreationService,
            ITaskCreator taskCreationService,
            StoreEdgeFactory storeEdgeFactory,
            FolderTasksFactory folderTaskFactory,
            FolderMixedFoldersFactory mixedFolderFoldersFactory,
            IFolderNamingPolicy folderNamingPolicy,
            ITaskNamingPolicy taskNamingPolicy,
            ISpecializedFolderPermissionsFactory permissionsFactory,
            IFolderOperationPolicy operationPolicy,
            IConfigStoreEntryOrigin originContext,
            Scopes.Solutions.TaskSetImporterFactory taskSetImporterFactory,
            Scopes.Solutions.TaskSetExporterFactory taskSetExporterFactory,
            IConfigStore storeMain,
            IEntryIdComparer entryIdComparer,
            IFoldersStructureService foldersStructureService,
            IBpaSession bpaSession,
            TaskChunksSetFactory taskChunksSetFactory,
            IFolderMode folderMode)
        {
            _folderEdgeId = folderEdgeId;
            _chunksSet = chunksSet;
            _configStore = configStore;
            _entryIdFactory = entryIdFactory;
            _folderFactory = folderFactory;
            _taskFactory = taskFactory;
            _folderDataRepository = folderDataRepository;
            _folderCreationService = folderCreationService;
            _taskCreationService = taskCreationService;
            _storeEdgeFactory = storeEdgeFactory;
            _folderTaskFactory = folderTaskFactory;
            _mixedFolderFoldersFactory = mixedFolderFoldersFactory;
            _folderNamingPolicy = folderNamingPolicy;
            _taskNamingPolicy = taskNamingPolicy;
            _permissionsFactory = permissionsFactory;
            _operationPolicy = operationPolicy;
            _originContext = originContext;
            _taskSetImporterFactory = taskSetImporterFactory;
            _taskSetExporterFactory = taskSetExporterFactory;
            _entryIdComparer = entryIdComparer;
            _storeMain = storeMain;
            _foldersStructureService = foldersStructureService;
            _bpaSession = bpaSession;
            _taskChunksSetFactory = taskChunksSetFactory;
            _folderMode = folderMode;
        }

        public ITaskSetExporter NewTaskSetExporter()
        {
            // Solution roots are exported in solution mode, while regular folders are not.
            var exporter = _taskSetExporterFactory(new[] {EntryId}, IsSolutionRoot || IsSolutionSubFolder);
            return exporter;
        }

        public void VerifyCanMoveTo(IFolder folder)
        {
            folder.VerifyCanMoveFrom(this);
        }

        public bool IsSolutionRoot
        {
            // Decided only by the type GUID of the folder's own entry id.
            get { return _folderEdgeId.EntryId.Type == EntryType.ETGUID_SOLUTION; }
        }

        public bool IsSolutionSubFolder
        {
            // Has the same value as IsSolutionRoot. FolderEntryType and NewTaskSetExporter
            // therefore behave the same for both flags.
            get { return IsSolutionRoot; }
        }

        public bool CanImport
        {
            get { return true; }
        }

        public IEntryOrigin Origin
        {
            get { return _originContext; }
        }

        public IEntryId EntryId
        {
            get { return _folderEdgeId.EntryId; }
        }

        public IEntryId ParentId
        {
            get { return _folderEdgeId.ParentId; }
        }

        public string Name
        {
            get { return _chunksSet.GetName(); }
            set
            {
                // The name is validated before it is written. An invalid name throws, and the
                // chunk set is left unchanged.
                _folderNamingPolicy.ValidateFolderName(value);
                _chunksSet.AddName(value);
            }
        }

        public string Description
        {
            get { return _chunksSet.GetDescription(); }
            set { _chunksSet.AddDescription(value); }
        }

        public string Category { get { throw new NotImplementedException(); } }
        public string CreatedByCachedUserName { get { return _chunksSet.GetCreatedByCachedUserName(); } }
        public string ModifiedByCachedUserName { get { return _chunksSet.GetModifiedByCachedUserName(); } }
        /// <summary>
        /// Calls .Value on the stored timestamp. A folder created by the creation service always
        /// has both timestamps set.
        /// </summary>
        public DateTimeOffset CreatedAt { get { return _chunksSet.GetCreatedAt().Value; } }
        public DateTimeOffset ModifiedAt { get { return _chunksSet.GetModifiedAt().Value; } }

        /// <summary>
        /// Lists direct children of both the folder type and the solution type, and each child is
        /// built with this folder as its parent. The LINQ query is deferred, so the store is
        /// queried again each time the result is enumerated.
        /// </summary>
        public IFolderFolders Folders
        {
            get
            {
                var currentEntryId = _folderEdgeId.EntryId;
                // If the folder content cannot be read, the result is an empty collection rather
                // than an error.
                if (!_operationPolicy.CanReadContentFolder(_folderEdgeId.EntryId))
                {
                    return _mixedFolderFoldersFactory(Enumerable.Empty<IRegularFolder>());
                }

                IEnumerable<IRegularFolder> folders = (from e in FoldersGuids
                        from t in _configStore.ListItemsByParent(
                                                                 currentEntryId,
                                                                 EntryScopeEnum.ES_FOLDERS,
                                                                 e)
                        select _folderFactory(_storeEdgeFactory(t.Id, currentEntryId), t.Data));

                return _mixedFolderFoldersFactory(folders);
            }
        }
        
        /// <summary>
        /// Gives the type GUID used to rebuild this folder's id when tasks are looked up. Solution
        /// folders store their tasks under the solution type.
        /// </summary>
        internal Guid FolderEntryType { get {
                if (!IsSolutionSubFolder)
                {
                    return EntryType.ETGUID_FOLDER;
                }
                else
                {
                    return EntryType.ETGUID_SOLUTION;
                }
            } }

        private IEnumerable<IEntryChunksSetWithId> TaskEntries
        {
            get
            {
                if (!_operationPolicy.CanReadContentFolder(_folderEdgeId.EntryId))
                {
                    return Enumerable.Empty<IEntryChunksSetWithId>();
                }

                // A new parent id is built from the numeric id plus FolderEntryType, so tasks of a
                // solution folder are found under the solution type.
                IEntryId parentId = _entryIdFactory.CreateEntryId(
                    EntryScopeEnum.ES_FOLDERS,
                    FolderEntryType,
                    _folderEdgeId.EntryId.Id);
                IEnumerable<IEntryChunksSetWithId> items = _configStore.ListItemsByParent(
                                                                                          parentId,
                                                                                          EntryScopeEnum.ES_TASKS,
                                                                                          EntryType.ETGUID_TASK);
                return items;
            }
        }

        public IFolderTasks Tasks
        {
            get
            {
                var entries =
                    from t in TaskEntries
                    select _taskFactory.CreateTask(_storeEdgeFactory(t.Id, EntryId), t.Data);
                return _folderTaskFactory(entries);
            }
        }

        /// <summary>
        /// Reads the entry id that the creation service's deferred action stored in the PERM chunk,
        /// and pairs it with this folder's id.
        /// </summary>
        public IFolderPermissions Permissions => _permissionsFactory.CreateFolderPermissions(EntryId, 
                                                                                              _entryIdFactory.CreateEntryId(_chunksSet.GetEntryIdChunk("PERM")));

        public void Save()
        {
            // Writes the current chunk set under the full edge, so the saved parent link is the
            // one this instance was built with.
            _folderDataRepository.Save(_folderEdgeId, _chunksSet);
        }

        /// <summary>
        /// Replaces this folder's chunk set with the stored data, so unsaved changes are dropped.
        /// </summary>
        public void Load()
        {
             _chunksSet = _folderDataRepository.Load(_folderEdgeId.EntryId);
        }

        public void Delete()
        {
            // The parameterless FolderMode is not read-only, so deletion is allowed by default.
            if (_folderMode.IsReadOnly)
            {
                throw new InvalidOperationException("Read-only folder cannot be deleted");
            }
            _folderDataRepository.Delete(_folderEdgeId.EntryId);
        }

        public IFolder CreateSubFolder(string targetName)
        {
            _folderNamingPolicy.ValidateFolderName(targetName);
            // The name is validated here; the creation service then builds the folder and saves it
            // to the store immediately.
            return _folderCreationService.CreateNewOnStore(_folderEdgeId.EntryId, targetName);
        }

        public IFolder NewEmptyFolder(string name)
        {
            _folderNamingPolicy.ValidateFolderName(name);
            return _folderCreationService.CreateNewOnStore(_folderEdgeId.EntryId, name);
        }

        public IFolder NewEmptyFolder()
        {
            // Names are compared against the current child folders ignoring case, so an existing
            // "new folder" also counts as a clash with "New Folder".
            string newName = NameService.GenerateUniqueName(
                "New Folder",
                Folders.Select(e => e.Name),
                (existingName, candidateName) => candidateName.Equals(existingName, StringComparison.CurrentCultureIgnoreCase));
            return NewEmptyFolder(newName);
        }

        public ITask CreateEmptyTask(string name)
        {
            _taskNamingPolicy.ValidateName(name);
            return _taskCreationService.CreateNewOnStore(_folderEdgeId.EntryId, name);
        }

        /// <summary>
        /// Unlike CreateEmptyTask, this builds the task in memory only and does not save it to the
        /// store.
        /// </summary>
        public ITask NewEmptyTask(string targetName)
        {
            _taskNamingPolicy.ValidateName(targetName);
            return _taskCreationService.CreateNewInMemory(_folderEdgeId.EntryId, targetName);
        }

        public ITask NewEmptyTask()
        {
            return NewEmptyTask(GenerateUniqueTaskName("New Task"));
        }

        private string GenerateUniqueTaskName(string baseName)
        {
            var entriesNames = GetExistingTaskNames();
            return GenerateUniqueTaskName(baseName, entriesNames);
        }

        private IEnumerable<string> GetExistingTaskNames()
        {
            // Each task's raw data is wrapped in a task chunk set just to read its name.
            return TaskEntries.Select(e => _taskChunksSetFactory(e.Data).Name);
        }

        private string GenerateUniqueTaskName(string baseName, IEnumerable<string> existingNames)
        {
            return NameService.GenerateUniqueName(
                baseName,
                existingNames,
                (existingName, newName) => existingName.Equals(newName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// The method is an iterator, so no task is copied until the result is enumerated. Each
        /// chosen name is added to the list, so two source tasks both named "X" receive two
        /// different names.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ITask> CopyTasks(System.Collections.Generic.IEnumerable<ITask> sourceTasks)
        {
            var names = GetExistingTaskNames().ToList();

            foreach (var sourceTask in sourceTasks)
            {
                var targetName = GenerateUniqueTaskName(sourceTask.Name, names);
                names.Add(targetName);
                yield return CopyTask(targetName, sourceTask);
            }
        }

        public ITask CopyTask(string targetName, ITask sourceTask)
        {
            // verify name
            _taskNamingPolicy.ValidateName(targetName);

            ITask copyTask;
            //this is not interface, because it is very likely this check will be moved into repository class:
            //for the very same reason - let it live in store layer (IConfigStore)
            if (_bpaSession.Locks.GetLockInfo(sourceTask.EntryId).IsLocked)
            {
                var lockInfo = _bpaSession.Locks.GetLockInfo(sourceTask.EntryId);
                throw new TaskLockedExceptionImp(sourceTask.Name, lockInfo.User, lockInfo.Machine);
            }

            copyTask = _taskCreationService.CreateFromTask(_folderEdgeId.EntryId, targetName, sourceTask);
            // The copy starts with no recorded last run, even if the source task had one.
            copyTask.LastRun.ClearLastRunTime();

            return copyTask;
        }

        public void MoveTask(ITask sourceTask)
        {
            sourceTask.MoveTo(this);
        }

        public void MoveFolderFrom(IFolder sourceFolder)
        {
            sourceFolder.MoveFolderTo(this);
        }

        public void MoveFolderTo(IFolder targetFolder)
        {
            // Calls targetFolder.VerifyCanMoveFrom(this), which throws if the move is not allowed.
            // In that case nothing is written.
            VerifyCanMoveTo(targetFolder);

            // Re-saves this folder's current data with the target's id as its parent, which moves
            // it within the store.
            _storeMain.SaveEntry(EntryId, targetFolder.EntryId, 0, _chunksSet);
        }

        public IFolder CopyFolder(string targetName, IFolder sourceFolder)
        {
            _folderNamingPolicy.ValidateFolderName(targetName);
            return _folderCreationService.CreateFromFolder(_folderEdgeId.EntryId, targetName, sourceFolder);
        }

        public ITaskSetImporter NewTaskSetImporter()
        {
            return _taskSetImporterFactory(this);
        }

        public void VerifyCanMoveFrom(IFolder sourceFolder)
        {

            // The checks run in a fixed order: moving onto itself, then moving under its own
            // descendant, then a name clash among this folder's children.
            var name = sourceFolder.Name;

            if (_entryIdComparer.Equals(EntryId, sourceFolder.EntryId))
            {
                throw new MoveToSelfExceptionImpl();
            }

            // Prevents a cycle: if the source folder is an ancestor of this folder, the move would
            // place the source under its own subtree.
            if (_foldersStructureService.IsAncestor(sourceFolder.EntryId, EntryId))
            {
                throw new MoveToDescendantExceptionImpl();
            }

            // The source folder is skipped, so re-parenting a folder under its current parent does
            // not clash with itself. Names are compared with ==, which is exact and
            // case-sensitive.
            if (Folders.Any(f => !_entryIdComparer.Equals(f.EntryId, sourceFolder.EntryId) && f.Name == name))
            {
                var sourceFolderInfo = sourceFolder.EntryId.ToString();

                throw new NameNotUniqueExceptionImpl(name, sourceFolderInfo, NameNotUniqueExceptionObjectClass.Folder);
            }
        }

        public void VerifyCanMoveTaskFrom(ITask task)
        {
        }

        /// <summary>
        /// The child folder types that Folders lists: regular folders and solutions.
        /// </summary>
        private static readonly Guid[] FoldersGuids = new[]
        {
            EntryType.ETGUID_FOLDER, EntryType.ETGUID_SOLUTION
        };

        public delegate RegularFolder Factory(uint folderId, IEntryChunksSet chunksSet);
    }
}
