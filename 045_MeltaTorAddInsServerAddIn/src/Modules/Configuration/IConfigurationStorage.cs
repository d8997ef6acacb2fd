using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.Configuration
{
    /// <summary>
    /// The store configuration choices: change the store, and connect, create or migrate.
    /// </summary>
    public interface IConfigurationStorage
    {
        bool UIModifyStoreSettings { get; set; }
        bool UIIsConnectOrCreateSQLStore { get; set; }
        bool UIIsConnectOrCreateInternalStore { get; set; }
        bool UIIsMigrateINTToSQL { get; set; }
        bool UIIsMigrateSQLToINT { get; set; }
        bool IsMigrateINTToSQLAvailable { get; }
        bool IsMigrateSQLToINTAvailable { get; }
        bool IsStoreConfigured { get; }
        StoreMode StoreType { get; }
    }
}
