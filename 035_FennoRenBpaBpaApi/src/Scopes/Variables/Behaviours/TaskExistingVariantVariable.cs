/*
 * Behaviour for Variant variables that already exist on a task: it offers only the Variant type,
 * declines creating new variables and accepts existing ones.
 */
using FennoRen.Bpa.BpaApi.Scopes.Chunks;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
	internal class TaskExistingVariantVariable : TaskExistingVariableBase
	{
		/// <summary>
		/// All three dependencies go unchanged to the base class, which holds the accessor factory
		/// only this existing-variable path needs.
		/// </summary>
		public TaskExistingVariantVariable(TaskVariablesAccessorFactory variableAccessorFactory,
		                                   IStringVariableValue     stringVariableValue,
		                                   DefaultPolicyFactory     policyFactory) :
			base(variableAccessorFactory, stringVariableValue, policyFactory)
		{
		}

		public override System.Collections.Generic.IEnumerable<VariableType> SupportedTypes
		{
			get
			{
				return new[] { VariableType.Variant };
			}
		}

		public override bool IsSupportingNew
		{
			get
			{
				return false;
			}
		}

		public override bool IsSupportingExisting
		{
			get
			{
				return true;
			}
		}
	}
}
