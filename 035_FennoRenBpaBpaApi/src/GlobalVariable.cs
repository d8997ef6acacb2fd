/*
 * Represents one persisted global variable as an editable object over a chunk set that holds its
 * configuration and an inner value chunk set. Name, description and type are read and written
 * directly on that chunk set. Value access is gated by the current behaviour's access policy, and
 * a value assigned before saving is held as pending. Save stamps times, lets the behaviour
 * prepare, pushes the value to the server variable accessor and persists through the data
 * repository, rolling back its in-memory flags if that throws. Delete removes the accessor entry
 * under the last saved name, then the store entry.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.NativeStructures.ConfigStore;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using FennoRen.Bpa.BpaApi.Resources;

namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalVariable : VariableBase<IGlobalVariableBehaviour>, IGlobalVariable, IEntryOriginProvider
    {
        public GlobalVariable(IStoreEdgeId storeEdgeId, IGlobalVariableChunksSet chunksSet,
            IGlobalVariableDataRepository variableDataRepository, IGlobalVariablesAccessor variableAccessor,
            IEnumerable<IGlobalVariableBehaviour> behaviours, ICurrentTime currentTime,
            IConfigStoreEntryOrigin originContext, SubroutineNameValidator subroutineName) : base(behaviours)
        {
            _chunksSet = chunksSet;
            _storeEdgeId = storeEdgeId;
            _variableDataRepository = variableDataRepository;
            _serverVariableSystemAccessor = variableAccessor;
            _currentTime = currentTime;
            Origin = originContext;
            foreach (var behaviour in behaviours)
            {
                behaviour.SetModel(_chunksSet);
            }

            // _originalName starts as the name the chunk set holds at construction and moves
            // forward only after a successful Save, so Delete can still find the accessor entry
            // after an unsaved rename.
            _originalName = Name;
            _subroutineName = subroutineName;
        }

        #region Interface

        public IEntryOrigin Origin { get; }

        public IVariableMembersAccessPolicy AccessPolicy => CurrentBehaviour.AccessPolicy;

        /// <summary>
        /// Falls back from Name to ConfigName to ValueName and takes the first non-empty one; if
        /// all three are empty, the ValueName read is returned as it is.
        /// </summary>
        public string Name
        {
            get
            {
                var name = _chunksSet.Name;
                if (string.IsNullOrEmpty(name)) name = _chunksSet.ConfigName;
                if (string.IsNullOrEmpty(name)) name = _chunksSet.ValueName;
                return name;
            }
            set
            {
                // ConfigName receives whatever the validator returns, while Name and ValueName
                // keep the value exactly as passed in.
                _chunksSet.ConfigName = _subroutineName.ValidateName(value);
                _chunksSet.Name = value;
                _chunksSet.ValueName = value;
            }
        }

        protected override TASKVARIABLETYPE_DOMAIN TypeInternal => _chunksSet.Type;

        protected override bool IsNew => _chunksSet.IsNew;

        public string Description
        {
            get => _chunksSet.Description;
            set => _chunksSet.Description = value;
        }

        public bool CanGetValue => CanAccessValue;

        public bool CanSetValue => CanAccessValue;

        /// <summary>
        /// Takes the Result of the policy's check, so CanGetValue and CanSetValue always give the
        /// same answer.
        /// </summary>
        public bool CanAccessValue => CurrentBehaviour.AccessPolicy.IsAccessingValueAllowed().Result;

        public object Value
        {
            get
            {
                CurrentBehaviour.AccessPolicy.RaiseIfAccessingValueNotAllowed();
                // A value assigned since the last Save is returned without asking the accessor;
                // otherwise the accessor is queried by the current Name.
                if (_isNewValuePending) return _newPendingValue;
                return _serverVariableSystemAccessor.GetVariable(Name);
            }

            set
            {
                CurrentBehaviour.AccessPolicy.RaiseIfAccessingValueNotAllowed();
                // The value goes to the behaviour, which Save later hands to the accessor, and is
                // also kept here so the getter returns it before saving.
                CurrentBehaviour.Value = value;
                _isNewValuePending = true;
                _newPendingValue = value;
            }
        }

        #region IEntryContext

        public IEntryId EntryId => _storeEdgeId.EntryId;

        #endregion

        public void Save()
        {
            // isNew is captured first so the catch block can restore the flag, which is cleared
            // below before the repository call.
            var isNew = _chunksSet.IsNew;
            var valueSetDetached = false;
            try
            {
                var now = _currentTime.Now;
                // ValueCreatedAt is set only when it has no value yet, while ValueUpdatedAt moves
                // on every save; both take the same reading of the clock.
                if (!_chunksSet.ValueCreatedAt.HasValue) _chunksSet.ValueCreatedAt = now;
                _chunksSet.ValueUpdatedAt = now;
                _chunksSet.ValueName = _chunksSet.Name;
                CurrentBehaviour.OnSave(isNew);
                if (CurrentBehaviour.IsValueAccessible)
                {
                    _serverVariableSystemAccessor.SetVariable(Name, CurrentBehaviour.Value);
                }

                // For a new variable whose value is null, the inner value set is set aside and
                // detached. The repository writes a value entry only when that set is non-null and
                // has chunks, so no value entry is created.
                if (isNew && CurrentBehaviour.Value == null)
                {
                    CopyValueChunkSet();
                    _chunksSet.InnerValueChunksSet = null;
                    valueSetDetached = true;
                }
                // IsNew is cleared before the store write, and the catch block puts the captured
                // flag back if the write throws.
                _chunksSet.IsNew = false;
                _variableDataRepository.Save(_storeEdgeId, _chunksSet);
                // Only after the store write succeeds does the current name become the one Delete
                // uses for the accessor.
                _originalName = Name;
                // The value set is reassigned only if it was detached above.
                if (valueSetDetached) RestoreValueChunkSet();
                if (_isNewValuePending)
                {
                    // Clearing the pending value makes later reads go to the accessor, which Save
                    // has just updated when the value was accessible.
                    _newPendingValue = null;
                    _isNewValuePending = false;
                }
            }
            catch (Exception)
            {
                _chunksSet.IsNew = isNew;
                if (valueSetDetached) RestoreValueChunkSet();
                throw;
            }

        }

        private void CopyValueChunkSet()
        {
            _valueChunkSet = _chunksSet.InnerValueChunksSet;
        }

        private void RestoreValueChunkSet()
        {
            _chunksSet.InnerValueChunksSet = _valueChunkSet;
        }

        public void Delete()
        {
            // Uses _originalName rather than Name because the accessor entry was created under the
            // last saved name.
            _serverVariableSystemAccessor.RemoveVariable(_originalName);
            _variableDataRepository.Delete(_storeEdgeId.EntryId);
        }

        #endregion

        #region Private

        private readonly IGlobalVariableChunksSet _chunksSet;
        private readonly IStoreEdgeId _storeEdgeId;
        private readonly IGlobalVariableDataRepository _variableDataRepository;
        private readonly IGlobalVariablesAccessor _serverVariableSystemAccessor;
        private readonly ICurrentTime _currentTime;
        /// <summary>
        /// Holds the detached inner value set only between the detach and the restore inside Save.
        /// </summary>
        private IEntryChunksSet _valueChunkSet;
        private readonly SubroutineNameValidator _subroutineName;
        private string _originalName;
        private bool _isNewValuePending;
        private object _newPendingValue;

        #endregion
    }
}
