/*
 * One task variable, built over a chunk set model, which forwards type-dependent members to the
 * behaviour VariableBase selects from the model's type and the new flag. Edits go to the model or
 * to that behaviour in memory. Save assigns an instance id when one is missing, lets the behaviour
 * flush its value, pushes the value to the task's variable accessor, stores the configuration
 * under the name it was last saved with, and records the value data. After Save the variable
 * counts as existing, which can change the selected behaviour.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariable: VariableBase<ITaskVariableBehaviour>, ITaskVariable
    {
        private readonly ITaskVariableChunksSet _taskVariableModel;
        private readonly ITaskVariableConfigurationItemsRepository _itemsRepository;
        private readonly ITaskVariableValueDataRepository _valueDataRepository;
        private readonly IEnumerable<ITaskVariableBehaviour> _behaviours;
        private bool _isNew;
        private readonly ITaskVariablesAccessor _variableAccessor;
        private readonly IGuidGenerator _guidGenerator;
        /// <summary>
        /// Holds the name last loaded or saved, so a rename is saved and deleted under the old key
        /// until Save updates it.
        /// </summary>
        private string _originalName;
        private readonly SubroutineNameValidator _subroutineName;
        /// <summary>
        /// A value set before Save is kept here so the getter returns it even if the current
        /// behaviour changes before the save, for example after a type change.
        /// </summary>
        private bool _isNewValuePending;
        private object _newPendingValue;

        public TaskVariable(IEntryId taskId,
                            ITaskVariableChunksSet taskVariableModel,
                            bool isNew,
                            ITaskVariableConfigurationItemsRepository itemsRepository,
                            ITaskVariableValueDataRepository valueDataRepository,
                            IEnumerable<ITaskVariableBehaviour> behaviours,
                            TaskVariablesAccessorFactory variableAccessorFactory,
                            IGuidGenerator guidGenerator,
                            SubroutineNameValidator subroutineName)
            :base(behaviours)
        {
            this._isNew = isNew;
            this._taskVariableModel = taskVariableModel;
            this._itemsRepository = itemsRepository;
            this._behaviours = behaviours;
            this._valueDataRepository = valueDataRepository;
            this._guidGenerator = guidGenerator;
            _originalName = taskVariableModel.ConfigName;

            // Every behaviour is bound to the same task id and model here, since any of them may
            // later become CurrentBehaviour.
            foreach (ITaskVariableBehaviour b in _behaviours)
                b.SetModel(taskId, _taskVariableModel);

            _variableAccessor = variableAccessorFactory(taskId);
            _subroutineName = subroutineName;
        }

        public IVariableMembersAccessPolicy AccessPolicy
        {
            get
            {
                return CurrentBehaviour.AccessPolicy;
            }
        }

        protected override bool IsNew
        {
            get { return _isNew; }
        }

        protected override NativeStructures.Variables.TASKVARIABLETYPE_DOMAIN TypeInternal
        {
            get { return _taskVariableModel.Type; }
        }

        public VariableParameterType ParameterType
        {
            get 
            {
                return (VariableParameterType)_taskVariableModel.ParameterType;
            }
            set
            {
                _taskVariableModel.ParameterType = (NativeStructures.Variables.TASKPARAMFLAGS_DOMAIN)value;
                // None makes the variable a plain variable; any other parameter type marks it as a
                // parameter.
                if(value==VariableParameterType.None)
                {
                    _taskVariableModel.Category = NativeStructures.Variables.TASKVARIABLECATEGORY_DOMAIN.TVC_VARIABLE;
                }
                else
                {
                    _taskVariableModel.Category = NativeStructures.Variables.TASKVARIABLECATEGORY_DOMAIN.TVC_PARAMETER;
                }
            }
        }

        public string Name
        {
            get
            {
                return _taskVariableModel.ConfigName;
            }
            set
            {
                // The stored name is whatever the validator returns, not necessarily the input.
                _taskVariableModel.ConfigName = _subroutineName.ValidateName(value);
            }
        }

        public Guid CustomVariableType
        {
            get
            {
                return CurrentBehaviour.CustomVariableType;
            }
        }

        public string Description
        {
            get
            {
                return _taskVariableModel.Description;
            }
            set
            {
                _taskVariableModel.Description = value;
            }
        }

        public bool CanGetValue
        {
            get
            {
                return CanAccessValue;
            }
        }

        public bool CanSetValue
        {
            get
            {
                return CanAccessValue;
            }
        }

        public bool CanAccessValue
        {
            get
            {
                return CurrentBehaviour.AccessPolicy.IsAccessingValueAllowed().Result;
            }
        }

        public object Value
        {
            get
            {
                CurrentBehaviour.AccessPolicy.RaiseIfAccessingValueNotAllowed();
                // The pending value is returned until Save clears it.
                if (_isNewValuePending)
                    return _newPendingValue;
                return CurrentBehaviour.Value;
            }
            set
            {
                CurrentBehaviour.AccessPolicy.RaiseIfAccessingValueNotAllowed();
                // The policy guard runs before the behaviour is written, so a refused assignment
                // leaves both the behaviour and the pending value unchanged.
                CurrentBehaviour.Value=value;
                _isNewValuePending = true;
                _newPendingValue = value;
            }
        }

        public bool IsTaskInstance
        {
            get
            {
                return CurrentBehaviour.IsTaskInstance;
            }
            set
            {
                CurrentBehaviour.IsTaskInstance = value;
            }
        }

        public string DefaultValue
        {
            get
            {
                return CurrentBehaviour.DefaultValue;
            }
            set
            {
                CurrentBehaviour.DefaultValue = value;
            }
        }

        string INamedItem.Name
        {
            get
            {
                return Name;
            }
        }

        public void Delete()
        {
            // Removal uses the last saved name, so an unsaved rename is not used as the key; the
            // accessor entry is removed only for variables that are not task instances.
            _itemsRepository.Delete(_originalName);
            _valueDataRepository.RemoveValue(this._taskVariableModel.InnerConfig.guidInstance);
            if (!IsTaskInstance)
                _variableAccessor.RemoveVariable(_originalName);
        }

        public void Save()
        {
            // A missing instance id is generated before anything is written.
            if(_taskVariableModel.InstanceId == Guid.Empty)
            {
                _taskVariableModel.InstanceId = _guidGenerator.NewGuid();
            }
            // OnSave receives the new flag before it is cleared below.
            CurrentBehaviour.OnSave(_isNew);

            if(CurrentBehaviour.IsValueAccessible)
              _variableAccessor.SetVariable(Name, this._taskVariableModel.Value);

            // The configuration is saved under the previous name, and then _originalName takes the
            // current one, so the next save or delete uses the new name.
            _itemsRepository.Save(_originalName,this._taskVariableModel.InnerConfig);
            _originalName = Name;
            if (CurrentBehaviour.IsValueAccessible)
            {
                // The value data is stored as a string together with the current encryption flag;
                // a null value is stored as an empty string.
                _valueDataRepository.SetValue(
                    this._taskVariableModel.InnerConfig.guidInstance,
                    (this._taskVariableModel.Value ?? "").ToString(),
                    this.IsEncrypted);
            }
            // Clearing the flag makes CurrentBehaviour match existing-variable behaviours from now
            // on.
            _isNew = false;
            if(_isNewValuePending)
            {
                _newPendingValue = null;
                _isNewValuePending = false;
            }
        }
    }
}
