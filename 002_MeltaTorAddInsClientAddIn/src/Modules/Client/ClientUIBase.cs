/*
 * Closes the generic module UI base over ClientComponent and IClientStorage.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ClientAddIn.Modules.Client
{
    public class ClientUIBase : ModuleUIBase<ClientComponent, IClientStorage>
    {
    }
}
