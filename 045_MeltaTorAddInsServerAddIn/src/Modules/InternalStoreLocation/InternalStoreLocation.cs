/*
 * Supplies the internal store location module, whose enabled flag, completion state and disable
 * reason are all read from the shared Storage in _storage. IsModuleEnabled and DisableReason both
 * depend on IsInternalLocationScreenActive, while ModuleState follows IsStoreConfigured.
 */
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.ServerAddIn.Modules.InternalStoreLocation
{
    public class InternalStoreLocation : ModuleBaseEx<InternalStoreLocationUI, Storage>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Gives base the key, SERVER.STORE, 4.0, a localized title (resource 581 with fallback
        /// text) and the help page path.
        /// </summary>
        public InternalStoreLocation() : base("SERVER.INTERNALSTORELOCATION", "SERVER.STORE", 4.0,
            ResourceAddInHelper.GetStringDefault(581u, "<Internal Store Location>"),
            "store/configurator/store-internal-store-location.htm")
        {
        }

        #endregion

        #region Public Properties

        public override bool IsModuleEnabled
        {
            get { return _storage.IsInternalLocationScreenActive; }
        }

        /// <summary>
        /// The getter ignores the base value, so setting this property does not change what it
        /// returns.
        /// </summary>
        public override ModuleStateEnum ModuleState
        {
            get
            {
                if (!_storage.IsStoreConfigured)
                {
                    return ModuleStateEnum.NotFinished;
                }
                else
                {
                    return ModuleStateEnum.Finished;
                }
            }
            set { base.ModuleState = value; }
        }

        public override string WarningReason
        {
            get { return ResourceSharedHelper.ModueRequiresConfiguration; }
        }

        public override string DisableReason
        {
            get
            {
                // The first failing check wins: with prerequisites met but the box unchecked, the
                // 564 text is returned whatever IsInternalLocationScreenActive is. An empty string
                // means no reason applies.
                if (!_storage.ArePreRequisitesMet)
                {
                    return ResourceSharedHelper.PreRequisitesAreNotMet;
                }
                else if (!_storage.IsModifyStoreSettingsChecked)
                {
                    return ResourceAddInHelper.GetStringDefault(564u, @" <Change store configuration box not checked>");
                }
                else if (!_storage.IsInternalLocationScreenActive)
                {
                    return ResourceAddInHelper.GetStringDefault(561u, "<Not set to the Internal Store option>");
                }

                return string.Empty;
            }
        }

        #endregion
    }
}
