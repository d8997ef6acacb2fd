/*
 * Wraps an IStep that belongs to a solution and gates edits on the solution's lock. Reads of the
 * name, type and start flag go straight to the inner step. Setters, Data, Load and Save first pass
 * through ThrowIsChangesNotAllowed. Delete always checks the lock itself. Owner tasks that are
 * standard tasks come back wrapped with the same solution root.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    internal class SolutionStep : ISolutionStep
    {
        private readonly IStep _inner;
        private readonly SolutionTaskFactory _solutionTaskFactory;
        private readonly IWellKnownStepTypesGuids _wellKnownStepTypesGuids;

        public SolutionStep(ISolutionRootFolder solutionRoot, IStep inner, SolutionTaskFactory solutionTaskFactory,
            IWellKnownStepTypesGuids wellKnownStepTypesGuids)
        {
            SolutionRoot = solutionRoot;
            _solutionTaskFactory = solutionTaskFactory;
            _inner = inner;
            _wellKnownStepTypesGuids = wellKnownStepTypesGuids;
        }

        public ISolutionRootFolder SolutionRoot { get; }
        public string Name { get => _inner.Name; set { ThrowIsChangesNotAllowed(); _inner.Name = value; } }
        public string Description { get => _inner.Description; set { ThrowIsChangesNotAllowed(); _inner.Description = value; } }
        /// <summary>
        /// The guard sits on the getter, because the returned chunk set can be changed directly.
        /// </summary>
        public IEntryChunksSet Data { get { ThrowIsChangesNotAllowed(); return _inner.Data; } }
        public bool IsStart => _inner.IsStart;
        public IStepType StepType => _inner.StepType;
        public IEntryId EntryId => ((IEntry)_inner).EntryId;
        string INamedItem.Name => _inner.Name;

        public bool IsEditable
        {
            get
            {
                // Schedule steps stay editable even in a locked solution. Every other step type is
                // editable only while the solution is unlocked.
                bool editable = !SolutionRoot.IsLocked || StepType.Type == _wellKnownStepTypesGuids.Schedule;
                return editable;
            }
        }

        public IEnumerable<IEntryId> Repositories => _inner.Repositories;

        public void Delete()
        {
            // Calls ThrowIfLocked directly rather than going through IsEditable, so even a
            // schedule step cannot be deleted from a locked solution.
            SolutionRoot.ThrowIfLocked();
            ((IEntryManager)_inner).Delete();
        }

        public ITask GetOwnerTask()
        {
            var task = _inner.GetOwnerTask();
            // Only standard tasks are wrapped by the factory together with SolutionRoot. Any other
            // task is returned as the inner step gave it.
            if (task is IStandardTask)
            {
                return _solutionTaskFactory((IStandardTask)_inner.GetOwnerTask(), SolutionRoot);
            }

            return task;
        }

        public void Load()
        {
            ThrowIsChangesNotAllowed();
            ((IEntryManager)_inner).Load();
        }

        public void Save()
        {
            ThrowIsChangesNotAllowed();
            ((IEntryManager)_inner).Save();
        }

        public void Validate()
        {
            _inner.Validate();
        }

        /// <summary>
        /// Returns at once for editable steps. Otherwise it leaves the decision to the solution
        /// root's ThrowIfLocked.
        /// </summary>
        private void ThrowIsChangesNotAllowed()
        {
            if (IsEditable)
                return;

            SolutionRoot.ThrowIfLocked();
        }
    }
}
