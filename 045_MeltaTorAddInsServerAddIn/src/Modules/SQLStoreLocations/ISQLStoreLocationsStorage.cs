namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLStoreLocations
{
    /// <summary>
    /// Data and log file locations of a new SQL store; the server's defaults unless overridden.
    /// </summary>
    public interface ISQLStoreLocationsStorage
    {
        bool UIOverriddenDefaultSQLStoreLocationDatabase { get; set; }
        string UISQLStoreLocationDatabase { get; set; }
        bool UIOverriddenDefaultSQLStoreLocationLog { get; set; }
        string UISQLStoreLocationLog { get; set; }
    }
}
