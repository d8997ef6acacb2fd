using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Interfaces;
using SolutionLib.Utilities;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    /// <summary>
    /// Logic that describes how the variable will function in the global scope regardless of the way
    /// it is accessed and ignoring the type.
    /// </summary>
    internal class GlobalNewDatafileBehaviour : GlobalNewBehaviourBase
    {
        public GlobalNewDatafileBehaviour(DefaultPolicyFactory policyFactory, ICurrentTime currentTime)
            :base(policyFactory, currentTime){}

        /// <summary>
        /// Handles only data files, and only new global entries, not existing ones.
        /// </summary>
        public override IEnumerable<VariableType> SupportedTypes
        {
            get { return new[]{VariableType.Datafile}; }
        }

        public override bool IsSupportingNew { get { return true;} }

        public override bool IsSupportingExisting { get { return false; } }

        public override void OnSave(bool isNew)
        {
            base.OnSave(isNew);
            // Runs after base.OnSave so the data file type identifier is written last.
            // TaskExistingDataFileVariable reports this same identifier as CustomVariableType.
            _chunksSet.CustomVariableType = new Guid("3ACDF908-5D73-4731-9CA4-C6B9FF69F087");
        }
    }
}
