/*
 * Registers the server prerequisites module under SERVER.ROOT with 1.0 and its help page. Its
 * behavior comes from BasePreRequisitesModule.
 */
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.PreRequisites
{
    public class PreRequisites : BasePreRequisitesModule<PreRequisitesUI, Storage>
    {
        #region Constructors and Destructors

        public PreRequisites() : base("SERVER.PREREQUISITES", "SERVER.ROOT", 1.0, "store/configurator/server-prerequisites.htm")
        {
        }

        #endregion
    }
}
