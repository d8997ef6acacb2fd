/*
 * Immutable reference to one property of a step, given by the step's entry id, an action name and
 * a property name.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IStepProperty StepPropertyFactory(IEntryId stepId, string actionName, string propertyName);

    internal class StepProperty : IStepProperty
    {
        public StepProperty(IEntryId stepId, string actionName, string propertyName)
        {
            StepId = stepId;
            ActionName = actionName;
            PropertyName = propertyName;
        }

        public string ActionName { get; }

        public string PropertyName { get; }

        public IEntryId StepId { get; }
    }
}
