namespace FennoRen.Bpa.BpaApi
{
    public interface IDecisionStepEditor : IStepEditor, INamedItem
    {
        /// <summary>
        /// Adds a conditional branch. LinkToAsElse adds the fallback branch.
        /// </summary>
        IStepLinkTarget LinkTo(IStepEditor nextStep, string conditionScript, string label, string description);
        /// <summary>
        /// Stellt eine Verbindung her, wenn die 
        /// letzte Bedingung nicht zu einer
        /// anderen Ablauf führt
        /// </summary>
        IStepLinkTarget LinkToAsElse(IStepEditor nextStep, string label, string description);
    }
}
