/*
 * Wraps one stored task as an IStandardTask: most properties read and write an ITaskChunksSet in
 * memory, and the repository, store or design updater is called only in MoveTo, Delete, Enable,
 * Disable, Load, LoadTaskDesignFromStore and Save(). Editing the flow goes through Save(bool,
 * controlFlow, bool): it validates the flow, regenerates the script, and remembers the flow. A
 * later Save() persists the chunks and then pushes that remembered flow to the design store. Load
 * swaps in a freshly loaded chunk set. Helpers built in the constructor read the chunk set through
 * lambdas, so after Load they see the new set.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.InternalInterfaces;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;
using FennoRen.Bpa.BpaApi.Scripting;
using FennoRen.Bpa.BpaApi.Scripting.Steps.Provider;
using FennoRen.Bpa.BpaApi.Scripting.Steps.VisualEditor;
using FennoRen.Bpa.BpaApi.Scripting.Steps.VisualEditor.NonInternalEditorObject;
using FennoRen.Bpa.BpaApi.Scripting.Validation;
using FennoRen.Bpa.BpaApi.Security;
using FennoRen.Bpa.BpaApi.Tasks;
using FennoRen.Platform.Interfaces.Tasks;
using FennoRen.Sdk.ShellWrapper;

// ReSharper disable LocalizableElement

namespace FennoRen.Bpa.BpaApi
{
    internal class Task : IStandardTask
    {
        #region Injected services

        private readonly IEntryIdComparer _entryIdComparer;
        private readonly IConfigStore _storeMain;
        private readonly ICurrentTime _currentTime;
        /// <summary>
        /// Not readonly because Load replaces it; the helper objects reach it only through the
        /// closures set up in the constructor.
        /// </summary>
        private ITaskChunksSet _taskData;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly Func<IEntryId, ITaskDesign> _taskDesignerFactory;
        private readonly ITaskDataRepository _taskDataRepository;
        private readonly IBpaSession _bpaSession;
        private readonly ITaskEditorFromTaskDesignFactory _taskEditorFactory;
        private readonly ITaskScriptFactory _taskScriptFactory;
        private readonly ITaskDesignStoreUpdater _designStoreUpdater;
        private readonly ITaskNamingPolicy _namingPolicy;
        private readonly IControlFlowValidator _controlFlowValidator;
        /// <summary>
        /// Reassigned by Save() from the repository's result, so EntryId, ParentId and the LastRun
        /// lambda always read the latest edge id.
        /// </summary>
        private IStoreEdgeId _taskEdgeId;
        private readonly Func<ITaskRun> _taskRunFactory;
        private readonly IConfigStoreEntryOrigin _originContext;
        private readonly IVbsValidator _vbsValidator;
        private readonly TaskOptionsFactory _optionsFactory;
        private readonly NameNotUniqueExceptionFactory _nameNotUniqueExceptionFactory;
        private readonly TaskSetExporterFactory _taskSetExporterFactory;
        /// <summary>
        /// Control flow recorded by Save(bool, controlFlow, bool) and applied to the design store
        /// on the next Save(), then cleared.
        /// </summary>
        private ITaskControlFlow _controlFlowToUpdateOnSave;
        private readonly Lazy<ITaskCopyright> _copyright;
        /// <summary>
        /// Taken once from the chunk set passed to the constructor and written back into the
        /// current chunk set on every Save().
        /// </summary>
        private readonly XElement _customData;

        private Lazy<ITaskOptions> _taskOptions;

        public Task(IStoreEdgeId taskEdgeId,
            ITaskChunksSet taskData,
            Func<IEntryId, ITaskDesign> taskDesignerFactory,
            IEntryIdFactory entryIdFactory,
            ITaskDataRepository taskDataRepository,
            IBpaSession bpaSession,
            ITaskEditorFromTaskDesignFactory taskEditorFactory,
            ITaskScriptFactory taskScriptFactory,
            ITaskDesignStoreUpdater designStoreUpdater,
            ITaskNamingPolicy namingPolicy,
            IControlFlowValidator controlFlowValidator,
            ITaskFormulasFactory formulasFactory,
            ITaskFunctionsFactory functionsFactory,
            ITaskVariablesFactory variablesFactory,
            ISpecializedTaskRunFactory taskRunFactory,
            CopyrightFactory copyrightFactory,
            TaskOptionsFactory optionsFactory,
            TaskLastRunFactory lastRunFactory,
            ICurrentTime currentTime,
            IConfigStoreEntryOrigin originContext,
            IVbsValidator vbsValidator,
            IConfigStore storeMain,
            IEntryIdComparer entryIdComparer,
            NameNotUniqueExceptionFactory nameNotUniqueExceptionFactory,
            TaskSetExporterFactory taskSetExporterFactory)
        {
            _entryIdComparer = entryIdComparer;
            _storeMain = storeMain;
            _currentTime = currentTime;
            _taskData = taskData;
            _entryIdFactory = entryIdFactory;
            _taskDataRepository = taskDataRepository;
            _taskEdgeId = taskEdgeId;
            _taskDesignerFactory = taskDesignerFactory;
            _bpaSession = bpaSession;
            _taskEditorFactory = taskEditorFactory;
            _taskScriptFactory = taskScriptFactory;
            _designStoreUpdater = designStoreUpdater;
            _namingPolicy = namingPolicy;
            _controlFlowValidator = controlFlowValidator;
            _originContext = originContext;
            _vbsValidator = vbsValidator;
            // Id and variables are passed as lambdas, so each run reads EntryId and Variables when
            // it needs them, not when the task was built.
            _taskRunFactory = () => taskRunFactory.NewTaskRun(() => EntryId.Id, () => Variables);
            _optionsFactory = optionsFactory;
            _nameNotUniqueExceptionFactory = nameNotUniqueExceptionFactory;
            _taskSetExporterFactory = taskSetExporterFactory;

            // Must run before Options is first read, since _taskOptions is null until then.
            ReloadOptions();
            LastRun = lastRunFactory(() => _taskEdgeId.EntryId);
            Formulas = formulasFactory.CreateTaskFormulas(() => _taskData);
            Functions = functionsFactory.CreateTaskFunctions(() => _taskData);
            // Unlike the other helpers, gets the entry id read once here rather than a lambda, so
            // it keeps the id from construction.
            Variables = variablesFactory.CreateTaskVariables(taskEdgeId.EntryId, () => _taskData);
            _copyright = new Lazy<ITaskCopyright>(() => copyrightFactory(
                () => _taskData.Copyright, text => _taskData.Copyright = text,
                () => _taskData.CopyrightPassword, password => _taskData.CopyrightPassword = password));
            _customData = taskData.CustomData;
            // Passed by ref, so the storage can reassign _customData itself, and Save() then
            // writes whatever the field holds into the chunk set.
            KeyedCustomData = new KeyedDataXmlStorage(ref _customData);
        }

        /// <summary>
        /// Options are built lazily on first access, and replacing the Lazy drops any options
        /// already built over a replaced chunk set.
        /// </summary>
        private void ReloadOptions() => _taskOptions = new Lazy<ITaskOptions>(() => _optionsFactory(() => _taskData));

        #endregion

        #region Properties

        public ITaskCopyright Copyright => _copyright.Value;

        public IEntryId EntryId => _taskEdgeId.EntryId;

        public IEntryId ParentId => _taskEdgeId.ParentId;

        public string Name
        {
            get => _taskData.Name;
            set
            {
                // Validation runs first; if it throws, the stored name stays unchanged.
                _namingPolicy.ValidateName(value);
                _taskData.Name = value;
            }
        }

        public string Description
        {
            // An absent description chunk is reported as an empty string instead of an exception.
            get
            {
                try
                {
                    return _taskData.Description;
                }
                catch (ChunkNotFoundExceptionImpl)
                {
                    return "";
                }
            }
            set => _taskData.Description = value;
        }

        public string TaskScript
        {
            get => _taskData.Script;
            set => _taskData.Script = value;
        }

        public bool IsFreeTypeMode
        {
            get => _taskData.IsFreeTypeMode;
            set => _taskData.IsFreeTypeMode = value;
        }


        public Guid LoggingGuid => _taskData.LoggingGuid;

        public bool IsDisabled
        {
            get => _taskData.IsDisabled;
            set => _taskData.IsDisabled = value;
        }

        public DateTime CreatedAt => _taskData.CreatedAt;

        public Version Version
        {
            get => _taskData.Version;
            set => _taskData.Version = value;
        }

        public DateTime ModifiedAt
        {
            get => _taskData.ModifiedAt;
            private set => _taskData.ModifiedAt = value;
        }

        public string CreatedByCachedUserName => _taskData.CreatedByCachedUserName;

        public ITaskOptions Options => _taskOptions.Value;

        public string ModifiedByCachedUserName
        {
            get => _taskData.ModifiedByCachedUserName;
            set => _taskData.ModifiedByCachedUserName = value;
        }

        public IUser ModifiedByUser
        {
            get
            {
                var modifiedBy = _taskData.ModifiedBy;
                // Match uses the entry id comparer, so an equal but separate id object matches;
                // First throws when no user matches.
                return _bpaSession.Users.Where(u => _entryIdComparer.Equals(u.NativeUser.EntryId, modifiedBy)).First();
            }
            private set
            {
                _taskData.ModifiedBy = value.NativeUser.EntryId;
                // Stores the user's Name as the cached name, whereas the OwnerUser setter caches
                // DisplayName.
                _taskData.ModifiedByCachedUserName = value.NativeUser.Name;
            }
        }

        public string OwnerCachedUserName
        {
            get => _taskData.OwnerCachedUserName;
            set => _taskData.OwnerCachedUserName = value;
        }


        public IUser OwnerUser
        {
            get
            {
                var owner = _taskData.Owner;
                // Compares Id, Scope and Type field by field rather than using the entry id
                // comparer, and returns null when no session user matches.
                return _bpaSession.Users.FirstOrDefault(u =>
                    u.UserId.Id == owner.Id && u.UserId.Scope == owner.Scope && u.UserId.Type == owner.Type);
            }
            set
            {
                _taskData.Owner = value.NativeUser.EntryId;
                _taskData.OwnerCachedUserName = value.NativeUser.DisplayName;
            }
        }

        public int? LastRunHResult => _taskData.LastRunHResult;

        public ITaskFormulas Formulas { get; }

        public ITaskFunctions Functions { get; }

        public ITaskVariables Variables { get; }

        public ITaskLastRun LastRun { get; }

        public IEntryOrigin Origin => _originContext;

        #endregion

        #region Methods

        public ITaskRun NewTaskRun() => _taskRunFactory();

        public ITaskDesign LoadTaskDesignFromStore()
        {
            // The design entry shares the task's Id but uses the private scope and the task type,
            // so it is found from the task id alone.
            var designEntryId = _entryIdFactory.CreateEntryId(
                EntryScopeEnum.EST_PRIVATE_ENT,
                EntryType.ETGUID_TASK,
                _taskEdgeId.EntryId.Id);
            var taskDesign = _taskDesignerFactory(designEntryId);
            taskDesign.Load();
            return taskDesign;
        }

        public ITaskEditor GetTaskEditor()
        {
            // A task with an entry id gets an editor over its stored design; otherwise an empty
            // editor is created without touching the store.
            if (_taskEdgeId.EntryId != null)
                return _taskEditorFactory.CreateTaskEditorFromTaskDesign(
                    _taskEdgeId.EntryId,
                    LoadTaskDesignFromStore(),
                    this, 
                    _taskData.IsAutoChoosingStart);

            return _taskEditorFactory.CreateEmptyTaskEditor(
                _taskEdgeId.EntryId,
                this, 
                _taskData.IsAutoChoosingStart);
        }

        public IKeyedData KeyedCustomData { get; }

        /// <summary>
        /// Checks run in this order: the folder's own move rule, a subfolder with the same name,
        /// another task with the same name, then the lock. A task with this name and an equal
        /// EntryId is skipped, so checking the folder that already holds the task does not raise a
        /// name clash.
        /// </summary>
        public void VerifyCanMoveTo(IFolder folder)
        {
            folder.VerifyCanMoveTaskFrom(this);
            if (folder.Folders.Any(e => e.Name == Name))
            {
                throw _nameNotUniqueExceptionFactory(Name, folder.EntryId.ToString(), NameNotUniqueExceptionObjectClass.Folder);
            }

            if (folder.Tasks.Any(t => t.Name == Name && !_entryIdComparer.Equals(t.EntryId, EntryId)))
            {
                throw _nameNotUniqueExceptionFactory(Name, folder.EntryId.ToString(), NameNotUniqueExceptionObjectClass.Task);
            }

            VerifyUnlocked();
        }

        public void VerifyUnlocked()
        {

            var lockInfo = _bpaSession.Locks.GetLockInfo(EntryId);
            if (lockInfo.IsLocked)
            {
                throw new TaskLockedExceptionImp(Name, lockInfo.User, lockInfo.Machine);
            }
        }
        public void MoveTo(IFolder folder)
        {
            VerifyCanMoveTo(folder);

            // Writes the current chunk set with the target folder as parent; VerifyCanMoveTo has
            // already thrown if the move is blocked.
            _storeMain.SaveEntry(EntryId, folder.EntryId, 0, _taskData.InnerChunksSet);
        }

        public void Load()
        {
            // Replaces the in-memory chunks, discarding unsaved edits, and then resets the options
            // so they are rebuilt from the new set.
            _taskData = _taskDataRepository.Load(_taskEdgeId.EntryId);
            ReloadOptions();
        }

        public void Save()
        {
            // Only a MissingStepInputException from the last flow update blocks saving; any other
            // recorded exception does not.
            if (_lastUpdateTaskException is MissingStepInputException)
            {
                throw new ApplicationException(
                    $"The last task update failed to due '{_lastUpdateTaskException.Message}'- task can't be saved",
                    _lastUpdateTaskException);
            }

            _taskData.CustomData = _customData;
            ModifiedByUser = _bpaSession.CurrentUser;
            ModifiedAt = _currentTime.Now;
            // The repository returns the edge id to use afterwards, for example when the entry is
            // first stored.
            _taskEdgeId = _taskDataRepository.Save(_taskEdgeId, _taskData, Variables);

            if (_controlFlowToUpdateOnSave != null)
            {
                // The temporary handler records whether the design update changed any chunk, so
                // the second save happens only when needed. It is removed in finally, so it never
                // outlives this call even when Update throws.
                var taskDataUpdated = false;
                EventHandler tempHandler = (s, e) => { taskDataUpdated = true; };
                _taskData.InnerChunksSet.OnDataChanged += tempHandler;
                try
                {
                    _designStoreUpdater.Update(_taskEdgeId.EntryId, _taskData, _controlFlowToUpdateOnSave);
                }
                finally
                {
                    _taskData.InnerChunksSet.OnDataChanged -= tempHandler;
                }

                if (taskDataUpdated)
                {
                    _taskDataRepository.Save(_taskEdgeId, _taskData, Variables);
                }

                // Cleared so the next Save() does not push the same flow again.
                _controlFlowToUpdateOnSave = null;
            }
        }


        public void Delete() => _taskDataRepository.Delete(_taskEdgeId.EntryId);
        
        /// <summary>
        /// Validates the flow and regenerates the script, but does not persist anything. The
        /// finally block always records the step count, the pending flow and the auto-start flag,
        /// even when the flow is invalid or an exception escapes.
        /// </summary>
        public void Save(bool isAutoChoosingStartStep, ITaskControlFlow controlFlow, bool throwFlowErrors)
        {
            try
            {
                // An invalid flow that is not thrown clears the script and returns early, leaving
                // _lastUpdateTaskException as it was.
                if (!_controlFlowValidator.ThrowIfInvalid(controlFlow, throwFlowErrors))
                {
                    _taskData.Script = string.Empty;
                    return;
                }

                if (!IsFreeTypeMode)
                {
                    // In free-type mode the hand-written script is kept; otherwise a failed
                    // generation stores an empty script.
                    _taskData.Script = _taskScriptFactory.TryGenerateTaskScript(controlFlow, out var script, throwFlowErrors) ? script : string.Empty;
                }

                _lastUpdateTaskException = null;
            }
            catch (Exception ex)
            {
                // Recorded so a later Save() can refuse to persist after a missing step input,
                // then rethrown unchanged.
                _lastUpdateTaskException = ex;
                throw;
            }
            finally
            {
                _taskData.ProvidersNumber = controlFlow.AvailableSteps.Count();
                _controlFlowToUpdateOnSave = controlFlow;
                _taskData.IsAutoChoosingStart = isAutoChoosingStartStep;
            }
        }

        private Exception _lastUpdateTaskException;

        public bool ValidateScript(string script, out string errors) => _vbsValidator.IsValid(script, out errors);

        public void Enable()
        {
            IsDisabled = false;
            // Persists only through SaveDisabledState; this path does not set ModifiedBy or
            // ModifiedAt itself.
            _taskDataRepository.SaveDisabledState(_taskEdgeId, _taskData, Variables);
        }

        public void Disable()
        {
            IsDisabled = true;
            _taskDataRepository.SaveDisabledState(_taskEdgeId, _taskData, Variables);
        }

        public ITaskSetExporter NewTaskSetExporter()
        {
            // Exports only this task, by its EntryId.
            return _taskSetExporterFactory.Invoke(new[] { EntryId }, false);
        }

        #endregion

    }
}
