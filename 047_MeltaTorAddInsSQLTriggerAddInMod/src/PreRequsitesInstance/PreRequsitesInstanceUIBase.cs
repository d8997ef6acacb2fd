/*
 * Binds the base prerequisites UI to the trigger component and storage types, adding no members.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequsitesInstance
{
    public class PreRequsitesInstanceUIBase : BasePreRequisitesModuleUI<SQLTriggerComponent, Storage>
    {
    }
}
