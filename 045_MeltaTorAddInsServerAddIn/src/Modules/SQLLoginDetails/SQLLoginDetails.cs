#region
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Enums;
#endregion

namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLLoginDetails
{
    /// <summary>
    /// Wizard step registered under parent "SERVER.STORE" with 2.0, where SQLStoreLocations passes
    /// 3.0 to the same parent.
    /// </summary>
    public class SQLLoginDetails : ModuleBaseEx<SQLLoginDetailsUI, Storage>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SQLLoginDetails"/> class.
        /// </summary>

        public SQLLoginDetails() :
            base("SERVER.SQLLOGINDETAILS", "SERVER.STORE", 2.0, 
                ResourceAddInHelper.GetStringDefault(554, "<SQL Login Details>"),
                 "store/configurator/store-sql-logon-details.htm")
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [SQL validation requested].
        /// </summary>
        public event Proc SqlValidationRequested;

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
                    return  ResourceAddInHelper.GetStringDefault(564, " <Change store configuration box not checked>");
                if (!this._storage.IsSQLLoginScreenActive)
                    return ResourceAddInHelper.GetStringDefault(560, "<Not set to SQL store option>");
                return string.Empty;
            }
        }

        /// <summary>
        /// Called when [next clicked].
        /// </summary>
        public override void OnNextClicked()
        {
            // The background operation is marked as started before validation is requested, even
            // when no handler is subscribed.
            this.OnBackgroundOperationStarted();
            // An event with no subscribers is null, so calling it without this check would throw
            // NullReferenceException.
            if (this.SqlValidationRequested != null)
                this.SqlValidationRequested();
        }

        #endregion
    }
}
