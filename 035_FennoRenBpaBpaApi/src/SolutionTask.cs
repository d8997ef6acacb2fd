/*
 * Wraps a standard task that belongs to a solution, forwarding reads and most calls to the inner
 * task while refusing changes when the solution is locked. Property setters and editing or moving
 * operations first call ThrowIfSolutionIsLocked from the SolutionMember base, which received the
 * solution root in the constructor. Only after that check do they forward to the inner task.
 * Designs loaded from the store are wrapped by a factory bound to the same solution root. Script
 * checks go to the injected IVbsValidator, and exporters come from the injected factory for this
 * task's own entry id.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;

namespace FennoRen.Bpa.BpaApi
{
    internal class SolutionTask : SolutionMember, ISolutionTask, IEntryOriginProvider
    {
        private readonly IStandardTask _inner;
        private readonly SolutionTaskDesignFactory _solutionTaskDesignFactory;
        private readonly IVbsValidator _vbsValidator;
        private readonly TaskSetExporterFactory _taskSetExporterFactory;

        public SolutionTask(IStandardTask standardTask, ISolutionRootFolder solutionRoot,
                            SolutionTaskDesignFactory solutionTaskDesignFactory, IVbsValidator vbsValidator, TaskSetExporterFactory taskSetExporterFactory)
            : base(solutionRoot)
        {
            _inner = standardTask;
            _solutionTaskDesignFactory = solutionTaskDesignFactory;
            _vbsValidator = vbsValidator;
            _taskSetExporterFactory = taskSetExporterFactory;
        }

        /// <summary>
        /// Setters here follow one pattern: the lock check runs before the inner write, so a locked
        /// solution leaves the inner task unchanged.
        /// </summary>
        public string Name
        {
            get => _inner.Name;
            set
            {
                ThrowIfSolutionIsLocked();
                _inner.Name = value;
            }
        }

        public string Description
        {
            get => _inner.Description;
            set
            {
                ThrowIfSolutionIsLocked();
                _inner.Description = value;
            }
        }

        public ITaskCopyright Copyright => _inner.Copyright;

        public bool IsFreeTypeMode
        {
            get => _inner.IsFreeTypeMode;
            set
            {
                ThrowIfSolutionIsLocked();
                _inner.IsFreeTypeMode = value;
            }
        }

        public bool IsDisabled
        {
            get => _inner.IsDisabled;
            set
            {
                ThrowIfSolutionIsLocked();
                _inner.IsDisabled = value;
            }
        }

        public string TaskScript
        {
            get => _inner.TaskScript;
            set
            {
                ThrowIfSolutionIsLocked();
                _inner.TaskScript = value;
            }
        }

        public Version Version
        {
            get => _inner.Version;
            set
            {
                ThrowIfSolutionIsLocked();
                _inner.Version = value;
            }
        }

        public DateTime CreatedAt => _inner.CreatedAt;

        public DateTime ModifiedAt => _inner.ModifiedAt;

        public string CreatedByCachedUserName => _inner.CreatedByCachedUserName;

        public string ModifiedByCachedUserName => _inner.ModifiedByCachedUserName;

        public ITaskOptions Options => _inner.Options;

        public IUser ModifiedByUser => _inner.ModifiedByUser;

        public ITaskFormulas Formulas => _inner.Formulas;

        public ITaskFunctions Functions => _inner.Functions;

        public ITaskVariables Variables => _inner.Variables;

        public ITaskLastRun LastRun => _inner.LastRun;

        public IEntryId EntryId => _inner.EntryId;

        public IEntryOrigin Origin => _inner.Origin;

        string INamedItem.Name => _inner.Name;

        public string OwnerCachedUserName => _inner.OwnerCachedUserName;

        /// <summary>
        /// Owner changes are forwarded without a lock check.
        /// </summary>
        public IUser OwnerUser
        {
            get => _inner.OwnerUser;
            set => _inner.OwnerUser = value;
        }

        public int? LastRunHResult => _inner.LastRunHResult;

        public Guid LoggingGuid => _inner.LoggingGuid;

        /// <summary>
        /// Even reading the keyed data requires the solution to be unlocked; the inner task's
        /// object is then returned as is.
        /// </summary>
        public IKeyedData KeyedCustomData
        {
            get
            {
                ThrowIfSolutionIsLocked();
                return _inner.KeyedCustomData;
            }
        }

        /// <summary>
        /// Delete, Enable, Disable, Load, the parameterless Save and NewTaskRun forward directly,
        /// with no lock check.
        /// </summary>
        public void Delete()
        {
            _inner.Delete();
        }

        public void Enable()
        {
            _inner.Enable();
        }

        public void Disable()
        {
            _inner.Disable();
        }

        /// <summary>
        /// The inner design is wrapped by the factory together with this solution root, so the
        /// returned design is tied to the same solution.
        /// </summary>
        public ITaskDesign LoadTaskDesignFromStore()
        {
            var design = _inner.LoadTaskDesignFromStore();
            return _solutionTaskDesignFactory(SolutionRoot, design);
        }

        public ITaskEditor GetTaskEditor()
        {
            ThrowIfSolutionIsLocked();
            return _inner.GetTaskEditor();
        }

        public void MoveTo(IFolder target)
        {
            ThrowIfSolutionIsLocked();
            _inner.MoveTo(target);
        }

        public void Load()
        {
            _inner.Load();
        }

        public ITaskRun NewTaskRun()
        {
            return _inner.NewTaskRun();
        }

        public void Save()
        {
            _inner.Save();
        }

        /// <summary>
        /// This overload needs the inner task to also implement ITaskFlowRepository, otherwise the
        /// cast throws InvalidCastException. The lock check runs before the cast.
        /// </summary>
        public void Save(bool isAutoChoosingStartStep, ITaskControlFlow controlFlow, bool throwFlowErrors)
        {
            ThrowIfSolutionIsLocked();
            ((ITaskFlowRepository) _inner).Save(isAutoChoosingStartStep, controlFlow, throwFlowErrors);
        }

        /// <summary>
        /// Validation uses the injected IVbsValidator, not the inner task.
        /// </summary>
        public bool ValidateScript(string script, out string errors)
        {
            return _vbsValidator.IsValid(script, out errors);
        }

        /// <summary>
        /// The solution lock is checked first, then the inner task's own check, so either one can
        /// throw.
        /// </summary>
        public void VerifyCanMoveTo(IFolder targetFolder)
        {
            ThrowIfSolutionIsLocked();
            _inner.VerifyCanMoveTo(targetFolder);
        }

        public void VerifyUnlocked()
        {
            ThrowIfSolutionIsLocked();
            _inner.VerifyUnlocked();
        }

        /// <summary>
        /// The exporter is given a one-element array holding just this task's entry id.
        /// </summary>
        public ITaskSetExporter NewTaskSetExporter()
        {
            return _taskSetExporterFactory(new IEntryId[] {EntryId}, true);
        }
    }
}
