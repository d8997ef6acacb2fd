/*
 * Configuration module that works out its state and enablement from the inherited _storage on
 * every read, not from stored values. Its warning and disable texts are fixed shared strings.
 */
using MeltaTor.AddIns.ServerAddIn.Exceptions;
using MeltaTor.AddIns.ServerAddIn.Forms;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
namespace MeltaTor.AddIns.ServerAddIn.Modules.Configuration
{
    public class Configuration : ModuleBaseEx<ConfigurationUI, Storage>
    {
        public Configuration() : base(
            "SERVER.CONFIGURATION",
            "SERVER.STORE",
            1d,
            ResourceSharedHelper.ConfigurationModuleName,
            "store/configurator/store-configuration.htm")
        {
        }

        /// <summary>
        /// A configured store that is not internal yields OK. An internal store also needs a
        /// non-empty method string from StoreHelper, or it stays Default.
        /// </summary>
        public override ModuleStateEnum ModuleState
        {
            get
            {
                StoreHelper.GetInternalStoreInfoReg(out var method);
                if (_storage.StoreType == StoreMode.Internal && method.Length == 0)
                {
                    return ModuleStateEnum.Default;
                }
                if (!_storage.IsStoreConfigured)
                {
                    return ModuleStateEnum.Default;
                }
                return ModuleStateEnum.OK;
            }
            // The value is passed to the base, but the getter above never reads it, so setting it
            // does not change what this property returns.
            set
            {
                base.ModuleState = value;
            }
        }

        public override bool IsModuleEnabled
        {
            get
            {
                // Enabled exactly while the storage's configuration-screen flag is true.
                return _storage.IsStoreConfigScreenActive;
            }
        }

        public override string WarningReason
        {
            get
            {
                // Returned whatever the current module state is.
                return ResourceSharedHelper.ModueRequiresConfiguration;
            }
        }

        public override string DisableReason
        {
            get
            {
                return ResourceSharedHelper.PreRequisitesAreNotMet;
            }
        }
    }
}
