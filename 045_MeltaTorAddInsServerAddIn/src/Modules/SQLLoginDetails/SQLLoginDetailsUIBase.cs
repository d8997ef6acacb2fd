/*
 * Binds the module UI base to ServerComponent and ISQLLoginDetailsStorage, adding no members.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLLoginDetails
{
    public class SQLLoginDetailsUIBase : ModuleUIBase<ServerComponent, ISQLLoginDetailsStorage>
    {
    }
}
