/*
 * Closes the prerequisites UI base over ClientComponent and IPreRequisitesStorage.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites
{
    public class PreRequisitesUIBase : BasePreRequisitesModuleUI<ClientComponent, IPreRequisitesStorage>
    {
    }
}
