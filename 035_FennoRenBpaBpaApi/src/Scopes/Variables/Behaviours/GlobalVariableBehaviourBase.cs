/*
 * Common state for global variable behaviours: the chunk set model and an access policy. The
 * constructor builds the policy once, with delegates that read this object's own Type, IsArray and
 * IsEncrypted, and with global and persisted fixed to true. The derived getters read _chunksSet,
 * so SetModel must be called before any policy check.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal abstract class GlobalVariableBehaviourBase
    {
        protected IGlobalVariableChunksSet _chunksSet;
        protected readonly IVariableMembersAccessPolicy _policy;

        public abstract bool IsArray { get; set; }

        public abstract VariableType Type { get; set; }

        public abstract object Value { get; set; }

        public abstract bool IsEncrypted { get; set; }

        public GlobalVariableBehaviourBase(
            DefaultPolicyFactory policyFactory,
            Func<bool> isExisting)
        {
            _policy = policyFactory(() => this.Type, 
                () => this.IsArray, 
                () => true, 
                isExisting, 
                () => this.IsEncrypted,
                () => true);
        }

        public IVariableMembersAccessPolicy AccessPolicy
        {
            get
            {
                return _policy;
            }
        }

        public bool IsValueAccessible
        {
            get
            {
                return _policy.IsAccessingValueAllowed().Result;
            }
        }

        public virtual void SetModel(IGlobalVariableChunksSet chunksSet)
        {
            _chunksSet = chunksSet;
        }

        public virtual void OnSave(bool isNew)
        {
            // isNew is not used here; the value is written back only when the policy allows value
            // access.
            if (_policy.IsAccessingValueAllowed().Result)
            {
                _chunksSet.SetValue(Value, IsEncrypted);
            }
        }
    }
}
