/*
 * Abstract exception for a decision step that has no branch; derived types supply the offending
 * step through InvalidDecision.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class DecisionWithoutAnyBranchException : ApplicationException
    {
        protected DecisionWithoutAnyBranchException()
        {

        }
        public abstract IDecisionStepEditor InvalidDecision { get;  }
    }
}
