namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// The exceptions step editing raises.
    /// </summary>
    internal static class StepEditorExceptions
    {
    }
}
