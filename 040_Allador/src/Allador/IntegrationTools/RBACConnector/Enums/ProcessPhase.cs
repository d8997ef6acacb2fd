namespace Allador.IntegrationTools.RBACConnector.Enums
{
    /// <summary>
    /// The phase an operation processor is in: creating the object, or calling the server.
    /// </summary>
    public enum ProcessPhase
    {
        CreateObject,
        CallOperation
    }
}
