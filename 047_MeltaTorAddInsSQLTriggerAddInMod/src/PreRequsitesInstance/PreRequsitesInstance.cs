/*
 * Defines a per-instance prerequisites module whose ID is built from a caller-supplied suffix and
 * placed under a caller-given parent. Its state follows the storage's per-instance prerequisites
 * flag.
 */
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequsitesInstance
{
    public class PreRequsitesInstance : BasePreRequisitesModule<PreRequsitesInstanceUI, Storage>
    {
        public PreRequsitesInstance(string idSuffix, string parentID) 
            : base(BuildModuleID(idSuffix), parentID, 1.0, "microsoft-sql-server-trigger/configurator/agent-instance-prerequisites.htm")
        {
        }

        /// <summary>
        /// Concatenates with no separator, so suffix "_1" yields "SQLAGENT.PREREQUSITE_INSTANCE_1".
        /// </summary>
        public static string BuildModuleID(string idSuffix)
        {
            return "SQLAGENT.PREREQUSITE_INSTANCE" + idSuffix;
        }

        public override ModuleStateEnum ModuleState 
        {
            get
            {
                return _storage.ArePreRequisitesMet ? ModuleStateEnum.STATE_MET : ModuleStateEnum.STATE_UNMET;
            }
            set
            {
                base.ModuleState = value;
            }
        }
    }
}
