/*
 * Behaviour for new Password variables that keeps them encrypted: setting the type turns
 * encryption on, and any attempt to clear encryption throws.
 */
using FennoRen.Bpa.BpaApi.Scopes.Chunks;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
	internal class TaskNewPasswordVariable : TaskNewVariableBase
	{
		public TaskNewPasswordVariable(IStringVariableValue stringVariableValue, DefaultPolicyFactory policyFactory) : base(stringVariableValue, policyFactory)
		{
		}

		public override System.Collections.Generic.IEnumerable<VariableType> SupportedTypes
		{
			get
			{
				return new[] { VariableType.Password };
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

		public override bool IsEncrypted
		{
			get => _chunksSet.IsEncrypted;
			set
			{
				// Clearing encryption is rejected with InvalidOperationException, while setting it
				// to true passes through to the base setter.
				if(!value) throw new System.InvalidOperationException("Password must be encrypted");

				base.IsEncrypted = value;
			}
		}

		public override VariableType Type
		{
			get => (VariableType)_chunksSet.Type;
			set
			{
				base.Type = value;
				// Goes through the guarded setter above after the base stores the type, so each
				// type change re-applies encryption.
				IsEncrypted = true;
			}
		}
	}
}
