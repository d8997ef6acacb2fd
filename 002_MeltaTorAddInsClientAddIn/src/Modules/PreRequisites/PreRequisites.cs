/*
 * Defines the prerequisites module, pairing PreRequisitesUI with Storage and placing it beneath
 * the client root.
 */
using BasePreRequisitesModule = MeltaTor.Shared.Classes.BasePreRequisitesModule<MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites.PreRequisitesUI, MeltaTor.AddIns.ClientAddIn.Storage>;

namespace MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites
{
    public class PreRequisites : BasePreRequisitesModule
    {
        /// <summary>
        /// "CLIENT.ROOT" is the parent, matching the id the Client module registers.
        /// </summary>
        public PreRequisites()
            : base
            (
                "CLIENT.PREREQUISITES",
                "CLIENT.ROOT",
                1.0,
                "client/configurator/prerequisites.htm"
            )
        {
        }
    }
}
