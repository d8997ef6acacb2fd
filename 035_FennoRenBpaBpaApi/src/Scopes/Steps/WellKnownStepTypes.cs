/*
 * Exposes the Decision step type, created once in the constructor as a DecisionStepType.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    internal class WellKnownStepTypes : IWellKnownStepTypes
    {
        public WellKnownStepTypes()
        {
            Decision = new DecisionStepType();
        }

        public IStepType Decision { get; }
    }
}
