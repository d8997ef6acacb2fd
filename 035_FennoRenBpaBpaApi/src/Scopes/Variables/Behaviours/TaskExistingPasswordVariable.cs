/*
 * Handles an existing task-scope variable of Password type. It supports binding to an existing
 * variable but not creating one, and passes its accessor factory, string value source and policy
 * factory to the base class unchanged.
 */
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Variables.Accessors;
using SolutionLib.Utilities;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal class TaskExistingPasswordVariable : TaskExistingVariableBase
	{
		public TaskExistingPasswordVariable(TaskVariablesAccessorFactory variableAccessorFactory, IStringVariableValue stringVariableValue,
			DefaultPolicyFactory policyFactory):base(variableAccessorFactory, stringVariableValue, policyFactory){}


		public override IEnumerable<VariableType> SupportedTypes { get { return new[] {VariableType.Password}; } }
		public override bool IsSupportingNew { get { return false; } }
		public override bool IsSupportingExisting { get { return true; } }
	}
}
