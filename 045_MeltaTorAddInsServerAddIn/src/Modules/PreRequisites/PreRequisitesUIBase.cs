/*
 * Binds the prerequisites UI base to ServerComponent and IPreRequisitesStorage, adding no members.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.PreRequisites
{
    public class PreRequisitesUIBase : BasePreRequisitesModuleUI<ServerComponent, IPreRequisitesStorage>
    {
    }
}
