#region

using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;

#endregion

namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLStoreLocations
{
    /// <summary>
    /// Wizard step registered under parent "SERVER.STORE" with 3.0, where SQLLoginDetails passes
    /// 2.0 to the same parent.
    /// </summary>
    public class SQLStoreLocations : ModuleBaseEx<SQLStoreLocationsUI, Storage>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SQLStoreLocations"/> class.
        /// </summary>
        public SQLStoreLocations() :
            base("SERVER.SQLSTORELOCATION", "SERVER.STORE", 3.0, 
                ResourceAddInHelper.GetStringDefault(580, "<SQL Store Locations>"), 
                "store/configurator/store-sql-store-location.htm")
        {
        }

        #endregion


        #region Public Overriden Methods

        /// <summary>
        /// Gets a value indicating whether this instance is module enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is module enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool IsModuleEnabled => this._storage.IsSQLLoginScreenActive; 

        /// <summary>
        /// Gets or sets the state of the module.
        /// </summary>
        /// <value>
        /// The state of the module.
        /// </value>
        public override ModuleStateEnum ModuleState
        {
            get
            {
                // The state always comes from the storage flag, so it is Checked once the store is
                // configured and Warning otherwise.
                return this._storage.IsStoreConfigured ? ModuleStateEnum.Checked : ModuleStateEnum.Warning;
            }

            set
            {
                // The getter never reads the base value, so a value assigned here does not change
                // what this property returns.
                base.ModuleState = value;
            }
        }

        /// <summary>
        /// Gets the warning reason.
        /// </summary>
        /// <value>
        /// The warning reason.
        /// </value>
        public override string WarningReason
        {
            // The same message is returned whatever storage condition left the store unconfigured.
            get { return ResourceSharedHelper.ModueRequiresConfiguration; }
        }

        /// <summary>
        /// Gets the disable reason.
        /// </summary>
        /// <value>
        /// The disable reason.
        /// </value>
        public override string DisableReason
        {
            get
            {
                // The first failing check decides the message, so unmet prerequisites hide the
                // other two reasons. An empty string means all three checks pass.
                if (!this._storage.ArePreRequisitesMet)
                    return ResourceSharedHelper.PreRequisitesAreNotMet;
                if (!this._storage.IsModifyStoreSettingsChecked)
                    return ResourceAddInHelper.GetStringDefault(564, " <Change store configuration box not checked>");
                if (!this._storage.IsSQLLoginScreenActive)
                    return ResourceAddInHelper.GetStringDefault(560, "<Not set to SQL Server Store option>");
                return string.Empty;
            }
        }

        #endregion
    }
}
