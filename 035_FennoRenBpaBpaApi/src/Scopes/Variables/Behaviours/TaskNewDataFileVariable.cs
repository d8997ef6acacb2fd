/*
 * Behaviour for creating new DataFile variables on a task. It cannot bind existing ones, and on
 * save it tags the variable with a fixed custom type Guid.
 */
using FennoRen.Bpa.BpaApi.Scopes.Chunks;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
	internal class TaskNewDataFileVariable : TaskNewVariableBase
	{
		public TaskNewDataFileVariable(IStringVariableValue stringVariableValue, DefaultPolicyFactory policyFactory) : base(stringVariableValue, policyFactory)
		{
		}

		public override System.Collections.Generic.IEnumerable<VariableType> SupportedTypes
		{
			get
			{
				return new[] { VariableType.DataFile };
			}
		}

		public override bool IsSupportingNew
		{
			get
			{
				return true;
			}
		}

		public override bool IsSupportingExisting
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Runs on every save, whatever isNew is, writing into the chunk set the same Guid that
		/// CustomVariableType reports.
		/// </summary>
		public override void OnSave(bool isNew)
		{
			_chunksSet.CustomVariableType = CustomType;
		}

		public override System.Guid CustomVariableType
		{
			get
			{
				return CustomType;
			}
		}

		/// <summary>
		/// Shared by OnSave and CustomVariableType so both always agree.
		/// </summary>
		private static readonly System.Guid CustomType = new System.Guid("3ACDF908-5D73-4731-9CA4-C6B9FF69F087");
	}
}
