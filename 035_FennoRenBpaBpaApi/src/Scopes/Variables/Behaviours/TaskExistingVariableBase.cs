/*
 * Base for variables that already exist outside the task, built with isExisting true. IsArray and
 * IsEncrypted are read from the chunk set, but their setters call the access policy's raise
 * methods instead of storing anything. Value prefers what the task variables accessor returns for
 * the variable's config name. SetModel must run before Value is read, because SetModel creates
 * that accessor for the owning task.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal abstract class TaskExistingVariableBase : TaskVariableBase, ITaskVariableBehaviour
    {
        private readonly TaskVariablesAccessorFactory _variableAccessorFactory;
        private ITaskVariablesAccessor _variableAccessor;
        private IEntryId _ownerTaskId;

        public TaskExistingVariableBase(TaskVariablesAccessorFactory variableAccessorFactory,
            IStringVariableValue stringVariableValue,
            DefaultPolicyFactory policyFactory)
            : base(true, stringVariableValue, policyFactory)
        {
            _variableAccessorFactory = variableAccessorFactory;
        }

        public abstract IEnumerable<VariableType> SupportedTypes { get; }
        public override bool IsArray
        {
            get => _chunksSet.IsArray;
            // The setter never writes the chunk set; any effect comes only from the policy call,
            // whether or not it throws.
            set => AccessPolicy.RaiseIfChangingScopeNotAllowed();
        }

        public override bool IsEncrypted
        {
            get => _chunksSet.IsEncrypted;
            set => AccessPolicy.RaiseIfChangingIsEncryptedNotAllowed();
        }

        public override object Value
        {
            get
            {
                var nativeValue = base.Value;
                var value = _variableAccessor.GetVariable(_chunksSet.ConfigName);

                // base.Value is read first, so its access check still applies; a null from the
                // accessor falls back to the stored value.
                return value ?? nativeValue;
            }
            set => base.Value = value;
        }

        public abstract bool IsSupportingNew { get; }
        public abstract bool IsSupportingExisting { get; }
        public virtual Guid CustomVariableType => Guid.Empty;

        public override void SetModel(IEntryId ownerTaskId, ITaskVariableChunksSet chunksSet)
        {
            base.SetModel(ownerTaskId, chunksSet);
            _ownerTaskId = ownerTaskId;
            _variableAccessor = _variableAccessorFactory(_ownerTaskId);
        }
    }
}
