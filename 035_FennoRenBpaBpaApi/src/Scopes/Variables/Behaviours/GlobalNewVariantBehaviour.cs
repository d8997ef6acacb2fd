using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Interfaces;
using SolutionLib.Utilities;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    /// <summary>
    /// Logic that describes how the variable will function in the global scope regardless of the way
    /// it is accessed and ignoring the type.
    /// </summary>
    internal class GlobalNewVariantBehaviour : GlobalNewBehaviourBase
    {
        public GlobalNewVariantBehaviour(DefaultPolicyFactory policyFactory, ICurrentTime currentTime) : base(policyFactory, currentTime)
        {
        }

        /// <summary>
        /// Supports only the enum's default (zero) value; the other new global behaviours handle
        /// Password and Datafile.
        /// </summary>
        public override IEnumerable<VariableType> SupportedTypes { get { return new[] { default(VariableType) }; } }
        public override bool IsSupportingNew { get { return true; } }
        public override bool IsSupportingExisting { get { return false; } }

    }
}
