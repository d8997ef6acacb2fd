/*
 * Empty subclass that fixes ModuleUIBase's type arguments to ServerComponent and
 * IInternalStoreLocationStorage.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.InternalStoreLocation
{
    public class InternalStoreLocationUIBase : ModuleUIBase<ServerComponent, IInternalStoreLocationStorage>
    {
    }
}
