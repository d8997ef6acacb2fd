/*
 * Handles a new global variable of Password type, whose value lives in the shared _chunksSet and
 * is kept encrypted. It can be created but never bound to an existing variable.
 */
using System.Collections.Generic;
using System.Security;
using FennoRen.Bpa.BpaApi.Interfaces;
using SolutionLib.Utilities;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    /// <summary>
    /// Logic that describes how the variable will function in the global scope regardless of the way
    /// it is accessed
    /// </summary>
    internal class GlobalNewPasswordVariable : GlobalNewBehaviourBase
	{
		public override IEnumerable<VariableType> SupportedTypes { get { return new[]{VariableType.Password}; } }
		public override bool IsSupportingNew {get { return true;}}
		public override bool IsSupportingExisting {get { return false;}}

		public GlobalNewPasswordVariable(DefaultPolicyFactory policyFactory, ICurrentTime currentTime) : base(policyFactory, currentTime) { }


		public override bool IsEncrypted
		{
			get { return _chunksSet.IsEncrypted; }
			set
			{
				// The policy check runs before the flag is touched, so if it raises, the chunk set
				// is left unchanged.
				AccessPolicy.RaiseIfChangingIsEncryptedNotAllowed();
				_chunksSet.IsEncrypted = value;
				// The current value is stored again with the new flag, so the saved data matches
				// the encryption setting.
				_chunksSet.SetValue(Value, IsEncrypted);
			}
		}

		public override VariableType Type
		{
			get { return base.Type; }
			set
			{
				base.Type = value;
				// Setting the type to Password forces encryption on and rewrites the value. Any
				// other type leaves the flag as it was.
				if(value == VariableType.Password)
				{
					_chunksSet.IsEncrypted = true;
					_chunksSet.SetValue(Value, IsEncrypted);
				}
			}
		}
	}
}
