/*
 * Empty subclass that fixes ModuleUIBase's type arguments to ServerComponent and
 * IConfigurationStorage.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.Configuration
{
    public class ConfigurationUIBase : ModuleUIBase<ServerComponent, IConfigurationStorage>
    {
    }
}
