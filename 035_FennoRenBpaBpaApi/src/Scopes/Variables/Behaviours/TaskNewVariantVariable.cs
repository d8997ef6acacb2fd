/*
 * Behaviour for new Variant variables on a task: it supports only the Variant type.
 */
using FennoRen.Bpa.BpaApi.Scopes.Chunks;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
	internal class TaskNewVariantVariable : TaskNewVariableBase
	{
		public TaskNewVariantVariable(IStringVariableValue stringVariableValue, DefaultPolicyFactory policyFactory) : base(stringVariableValue, policyFactory)
		{
		}

		public override System.Collections.Generic.IEnumerable<VariableType> SupportedTypes
		{
			get
			{
				return new[] { VariableType.Variant };
			}
		}

		/// <summary>
		/// Creation only; existing Variant variables are handled by the matching existing-variable
		/// behaviour instead.
		/// </summary>
		public override bool IsSupportingNew
		{
			get { return true; }
		}

		public override bool IsSupportingExisting
		{
			get { return false; }
		}
	}
}
