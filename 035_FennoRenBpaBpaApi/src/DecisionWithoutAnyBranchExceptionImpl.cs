/*
 * Reports a decision step that has no branches, putting its name in the message and exposing the
 * editor of that decision.
 */
namespace FennoRen.Bpa.BpaApi
{
    public class DecisionWithoutAnyBranchExceptionImpl : DecisionWithoutAnyBranchException
    {
        public override string Message { get; }

        public DecisionWithoutAnyBranchExceptionImpl(IDecisionStepEditor invalidDecision)
        {
            // Reads Name from the argument, so a null editor throws here.
            Message = "Decision without any branch: " + invalidDecision.Name;
            InvalidDecision = invalidDecision;
        }

        public override IDecisionStepEditor InvalidDecision { get; }
    }
}
