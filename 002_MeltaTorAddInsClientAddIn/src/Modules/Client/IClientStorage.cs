namespace MeltaTor.AddIns.ClientAddIn.Modules.Client
{
    /// <summary>
    /// What the Client summary page reads from the storage.
    /// </summary>
    public interface IClientStorage
    {
        bool IsInstalled { get; }
    }
}
