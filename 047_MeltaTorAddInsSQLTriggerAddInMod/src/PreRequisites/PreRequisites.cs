/*
 * Defines the add-in's top-level prerequisites module, registered under a fixed ID below the root
 * module with its help page. Its state is computed from the storage's global prerequisites flag.
 */
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Interfaces;
using MeltaTor.Shared.Storages;

namespace MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequisites
{
    public class PreRequisites : BasePreRequisitesModule<PreRequisitesUI, Storage>
    {
        public PreRequisites() 
            : base("SQLTRIGGER.PREREQUISITES", "SQLTRIGGER.ROOT", 1.0, "microsoft-sql-server-trigger/configurator/agent-prerequisites.htm")
        {
        }

        public override ModuleStateEnum ModuleState 
        {
            get
            {
                return _storage.AreGlobalPreRequisitesMet ? ModuleStateEnum.STATE_MET : ModuleStateEnum.STATE_UNMET;
            }
            set
            {
                // Setting passes the value to the base, but the getter above ignores it and reads
                // only the storage flag.
                base.ModuleState = value;
            }
        }
    }
}
