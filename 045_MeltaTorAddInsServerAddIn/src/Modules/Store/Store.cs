using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.ServerAddIn.Modules.Store
{
    /// <summary>
    /// The store group "SERVER.STORE" under "SERVER.ROOT": its page shows the current store and
    /// services and offers the resync of a resilience slave; the configuration, SQL and internal
    /// store pages hang below it.
    /// </summary>
    public class Store : ModuleBaseEx<StoreUI, Storage>
    {
        public Store()
            : base
            (
                "SERVER.STORE",
                "SERVER.ROOT",
                2.0,
                "Store",
                "store/configurator/store.htm"
            )
        {
        }

        public override ModuleStateEnum ModuleState
        {
            get { return _storage.IsStoreConfigured ? ModuleStateEnum.OK : ModuleStateEnum.Warning; }
            set { base.ModuleState = value; }
        }

        public override bool IsModuleEnabled => _storage.ArePreRequisitesMet;

        public override string WarningReason => ResourceSharedHelper.ModueRequiresConfiguration;

        public override string DisableReason => ResourceSharedHelper.PreRequisitesAreNotMet;
    }
}
