/*
 * Base for variables created within the task: it passes isExisting false to TaskVariableBase and
 * leaves the supported types and the new/existing support flags to subclasses, with
 * CustomVariableType defaulting to Guid.Empty.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal  abstract class TaskNewVariableBase : TaskVariableBase, ITaskVariableBehaviour
    {
        public TaskNewVariableBase(IStringVariableValue stringVariableValue, DefaultPolicyFactory policyFactory)
            : base(false, stringVariableValue, policyFactory)
        {
            
        }

        public abstract IEnumerable<VariableType> SupportedTypes { get; }
        public abstract bool IsSupportingNew { get; }
        public abstract bool IsSupportingExisting { get; }
        public virtual Guid CustomVariableType => Guid.Empty;
    }
}
