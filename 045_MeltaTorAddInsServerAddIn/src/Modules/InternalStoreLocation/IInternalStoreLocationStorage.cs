namespace MeltaTor.AddIns.ServerAddIn.Modules.InternalStoreLocation
{
    /// <summary>
    /// Location of the internal store: the current or default one unless overridden.
    /// </summary>
    public interface IInternalStoreLocationStorage
    {
        string UIInternalLocation { get; set; }
        bool UIOverrideDefaultInternalLocation { get; set; }
        string UIInternalLocationOverride { get; set; }
        string UIInternalLocationOrOverride { get; }
    }
}
