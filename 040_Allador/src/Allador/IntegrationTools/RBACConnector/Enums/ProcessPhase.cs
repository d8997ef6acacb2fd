namespace Allador.IntegrationTools.RBACConnector.Enums
{
    /// <summary>
    /// This currently holds only the object creation phase.
    /// </summary>
    public enum ProcessPhase
    {
        CreateObject
    }
}
