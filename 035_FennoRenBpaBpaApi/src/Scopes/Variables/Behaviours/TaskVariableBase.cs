/*
 * Holds the behaviour shared by task variables over a chunk set that SetModel supplies, so
 * SetModel must be called before any member that reads _chunksSet. An access policy built in the
 * constructor decides which members may be read or changed. It gets callbacks for type, array,
 * persisted, existing, encrypted and a constant false, so each check sees the variable's current
 * state. Default values pass through the string value converter with IsEncrypted.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal class TaskVariableBase
    {
        protected ITaskVariableChunksSet _chunksSet;
        private readonly IStringVariableValue _stringVariableValue;
        private readonly IVariableMembersAccessPolicy _policy;

        public TaskVariableBase(bool isExisting, IStringVariableValue stringVariableValue, DefaultPolicyFactory policyFactory)
        {
            _stringVariableValue = stringVariableValue;
            // These callbacks read _chunksSet, which stays null until SetModel runs, so a policy
            // check that invokes them earlier would meet a null chunk set.
            _policy = policyFactory(() => Type,
                () => IsArray,
                () => _chunksSet.IsPersisted, 
                () => isExisting,
                () => IsEncrypted,
                () => false);
        }

        public IVariableMembersAccessPolicy AccessPolicy => _policy;

        public bool IsValueAccessible => _policy.IsAccessingValueAllowed().Result;

        public virtual VariableType Type
        {
            get => (VariableType)_chunksSet.Type;

            set
            {
                AccessPolicy.RaiseIfChangingTypeNotAllowed();
                _chunksSet.Type = (NativeStructures.Variables.TASKVARIABLETYPE_DOMAIN)value;
            }
        }

        public VariableParameterType ParameterType
        {
            get
            {
                AccessPolicy.RaiseIfAccessingParameterTypeNotAllowed();
                return (VariableParameterType)_chunksSet.ParameterType;
            }

            set
            {
                AccessPolicy.RaiseIfAccessingParameterTypeNotAllowed();
                _chunksSet.ParameterType = (NativeStructures.Variables.TASKPARAMFLAGS_DOMAIN)value;

                // None makes the entry a plain variable, and any other parameter type marks it a
                // parameter, so setting ParameterType keeps Category in step with it.
                if (value == VariableParameterType.None)
                {
                    _chunksSet.Category = TASKVARIABLECATEGORY_DOMAIN.TVC_VARIABLE;
                }
                else
                {
                    _chunksSet.Category = TASKVARIABLECATEGORY_DOMAIN.TVC_PARAMETER;
                }
            }
        }

        public virtual bool IsArray
        {
            get => _chunksSet.IsArray;

            set => _chunksSet.IsArray = value;
        }

        public virtual bool IsEncrypted
        {
            get => _chunksSet.IsEncrypted;

            set
            {
                // An unchanged flag returns early, so the default value is not re-encoded.
                if (_chunksSet.IsEncrypted == value)
                {
                    return;
                }

                // When default-value access is allowed, the default is read in plain form under
                // the old flag and written back under the new one, so the raw default is
                // re-encoded. For example, going from false to true with default "abc", prepare
                // gets "abc" through FromRawValue(raw, false), and rollback stores
                // ToRawValue("abc", true). Without that access, both actions stay empty and only
                // the flag changes.
                string originalDefaultValue = null;
                Action prepare = () => { };
                Action rollback = () => { };
                if (_policy.IsAccessingDefaultValueAllowed().Result)
                {
                    prepare = () => { originalDefaultValue = DefaultValue; };
                    rollback = () => { DefaultValue = originalDefaultValue; };
                }

                prepare();
                _chunksSet.IsEncrypted = value;
                rollback();
            }
        }

        public virtual string DefaultValue
        {
            get
            {
                AccessPolicy.RaiseIfAccessingDefaultValueNotAllowed();
                // Null or empty raw defaults are returned as stored; for example, an empty string
                // stays empty instead of going through FromRawValue.
                return string.IsNullOrEmpty(_chunksSet.RawDefaultValue)
                    ? _chunksSet.RawDefaultValue
                    : _stringVariableValue.FromRawValue(_chunksSet.RawDefaultValue, IsEncrypted);
            }

            set
            {
                AccessPolicy.RaiseIfAccessingDefaultValueNotAllowed();
                // Null or empty input is stored as given, with no ToRawValue conversion.
                _chunksSet.RawDefaultValue = string.IsNullOrEmpty(value)
                    ? value
                    : _stringVariableValue.ToRawValue(value, IsEncrypted);
            }
        }

        public virtual object Value
        {
            get
            {
                AccessPolicy.RaiseIfAccessingValueNotAllowed();
                return _chunksSet.Value;
            }

            set
            {
                AccessPolicy.RaiseIfAccessingValueNotAllowed();
                _chunksSet.Value = value;
            }
        }

        /// <summary>
        /// IsTaskInstance is the inverse of IsPersisted: setting it to true stores IsPersisted as
        /// false.
        /// </summary>
        public bool IsTaskInstance
        {
            get => !_chunksSet.IsPersisted;
            set => _chunksSet.IsPersisted = !value;
        }

        /// <summary>
        /// Only stores the chunk set; ownerTaskId is not used here, but TaskExistingVariableBase
        /// uses it in its override.
        /// </summary>
        public virtual void SetModel(IEntryId ownerTaskId, ITaskVariableChunksSet chunksSet)
        {
            _chunksSet = chunksSet;
        }

        /// <summary>
        /// Does nothing in this class; subclasses can override it to act when the variable is
        /// saved.
        /// </summary>
        public virtual void OnSave(bool isNew)
        {
        }
    }
}
