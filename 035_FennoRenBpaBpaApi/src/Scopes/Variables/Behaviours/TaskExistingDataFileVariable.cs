/*
 * Handles an existing task-scope variable of Datafile type. It supports binding to an existing
 * variable but not creating one, and reports a fixed custom type identifier.
 */
using System;
using System.Collections.Generic;
using SolutionLib.Utilities;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal class TaskExistingDataFileVariable : TaskExistingVariableBase
    {
        public TaskExistingDataFileVariable(TaskVariablesAccessorFactory variableAccessorFactory, IStringVariableValue stringVariableValue,
            DefaultPolicyFactory policyFactory):base(variableAccessorFactory, stringVariableValue, policyFactory){}

        public override IEnumerable<VariableType> SupportedTypes
        {
            get { return new[] { VariableType.Datafile }; }
        }
        public override bool IsSupportingNew { get { return false; } }
        public override bool IsSupportingExisting { get { return true; } }

        /// <summary>
        /// GlobalNewDatafileBehaviour.OnSave writes this same GUID for new Datafile variables, so
        /// both behaviours give the type one identifier.
        /// </summary>
        public override Guid CustomVariableType
        {
            get { return new Guid("3ACDF908-5D73-4731-9CA4-C6B9FF69F087"); }
        }
    }
}
