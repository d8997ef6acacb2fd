using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.Store
{
    /// <summary>
    /// The current store and services as the store summary page shows them.
    /// </summary>
    public interface IStoreStorage
    {
        StoreMode StoreType { get; }
        string StoreTypeDescription { get; }
        string StoreLocationDescription { get; }
        ServerMode ResilienceMode { get; }
        bool ServicesExist { get; }
        bool ServicesExistAndStarted { get; }
        bool IsResyncAvailable { get; }
    }
}
