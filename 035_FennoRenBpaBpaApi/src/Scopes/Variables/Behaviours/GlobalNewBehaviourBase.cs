/*
 * Shared base for behaviours of new global variables, whose flags and type are written through to
 * the chunk set given to SetModel. Derived classes supply the supported types and the new and
 * existing flags that VariableBase matches on. The base builds the policy with existing set to
 * false, so the type-change guard in the Type setter passes.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal abstract class GlobalNewBehaviourBase 
        : GlobalVariableBehaviourBase
        , IGlobalVariableBehaviour
    {
        private readonly ICurrentTime _currentTime;
        private object _value;
        public abstract IEnumerable<VariableType> SupportedTypes { get; }

        public abstract bool IsSupportingNew { get; }

        public abstract bool IsSupportingExisting { get; }

        public GlobalNewBehaviourBase(
            DefaultPolicyFactory policyFactory, 
            ICurrentTime currentTime)
            :base(policyFactory,()=>false)
        {
            _currentTime = currentTime;
        }

        public override bool IsArray
        {
            get
            {
                return _chunksSet.IsArray;
            }
            set
            {
                _chunksSet.IsArray = value;
            }
        }

        public override bool IsEncrypted
        {
            get
            {
                return _chunksSet.IsEncrypted;
            }
            set
            {
                _chunksSet.IsEncrypted = value;
                // When value access is allowed, the current value is stored again under the new
                // encryption flag, so the stored chunk matches the flag.
                if (_policy.IsAccessingValueAllowed().Result)
                {
                    _chunksSet.SetValue(Value, IsEncrypted);
                }
            }
        }


        public override VariableType Type
        {
            get
            {
                return (VariableType)_chunksSet.Type;
            }
            set
            {
                AccessPolicy.RaiseIfChangingTypeNotAllowed();
                _chunksSet.Type = (NativeStructures.Variables.TASKVARIABLETYPE_DOMAIN)value;
            }
        }

        public override object Value
        {
            get
            {
                return _value;
            }
            set
            {
                AccessPolicy.RaiseIfAccessingValueNotAllowed();
                // The time is read once, so on the first assignment the created and updated
                // timestamps are equal; later assignments move only ValueUpdatedAt.
                DateTime now = _currentTime.Now;
                _chunksSet.SetValue(value, IsEncrypted);
                _value = value;
                if (!_chunksSet.ValueCreatedAt.HasValue)
                {
                    _chunksSet.ValueCreatedAt = now;
                }
                _chunksSet.ValueUpdatedAt = now;
                // On every assignment, the value name is copied from the variable's current name.
                _chunksSet.ValueName = _chunksSet.Name;
            }
        }

        public Guid CustomVariableType
        {
            get
            {
                return Guid.Empty;
            }
        }
    }
}
