namespace MeltaTor.AddIns.ServerAddIn.Modules.PreRequisites
{
    /// <summary>
    /// What the server prerequisites page shows.
    /// </summary>
    public interface IPreRequisitesStorage
    {
        bool IsInvalidOperatingSystemInstalled { get; }
    }
}
