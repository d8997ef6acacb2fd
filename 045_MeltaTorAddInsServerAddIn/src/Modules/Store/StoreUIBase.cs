/*
 * Empty class that fixes ModuleUIBase's type arguments to ServerComponent and IStoreStorage.
 */
#region
using MeltaTor.Shared.Classes;
#endregion

namespace MeltaTor.AddIns.ServerAddIn.Modules.Store
{
    public class StoreUIBase : ModuleUIBase<ServerComponent, IStoreStorage>
    {
    }
}
