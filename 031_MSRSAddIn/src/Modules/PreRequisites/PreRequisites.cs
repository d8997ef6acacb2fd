using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;

namespace MSRSAddIn.Modules.PreRequisites
{
    /// <summary>
    /// Class that contains all the logic for the PreRequisites module.
    /// </summary>
    public class PreRequisites : BasePreRequisitesModule<PreRequisitesUI, Storage>
    {
        #region C'tor
        /// <summary>
        /// Default c'tor. Initializes the base module with the key, parent node key, order, and help URL.
        /// </summary>
        public PreRequisites() : base("MSRS.PREREQUISITES", "MSRS.ROOT", 1, "run-microsoft-reporting-services/configurator/prerequisites.htm")
        {
        }
        #endregion C'tor

        #region Public Properties

        /// <summary>
        /// Gets or sets the state of the module.
        /// </summary>
        public override ModuleStateEnum ModuleState
        {
            get
            {
                // The state follows only the ReportViewer flag; SQL CLR Types being missing never
                // makes this module NotConfigured.
                return _storage.IsNoReportViewerInstalled ? ModuleStateEnum.NotConfigured : ModuleStateEnum.Configured;
            }

            set
            {
                // The getter ignores the base value, so a value set here is stored but never read
                // back through this property.
                base.ModuleState = value;
            }
        }

        #endregion Public Properties
    }
}
