/*
 * Empty class that fixes ModuleUIBase's type arguments to ServerComponent and
 * ISQLStoreLocationsStorage.
 */
#region

using MeltaTor.Shared.Classes;

#endregion

namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLStoreLocations
{
    public class SQLStoreLocationsUIBase : ModuleUIBase<ServerComponent, ISQLStoreLocationsStorage>
    {
    }
}
