using System.Collections.Generic;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.Crystal
{
    /// <summary>
    /// The "Run Crystal Report" tool's add-in: its node, summary page and prerequisites page,
    /// where the runtime built into this release is installed or removed.
    /// </summary>
    public class CrystalComponent : ComponentBase<Storage, OperationFlow>
    {
        public CrystalComponent()
            : base(ResourceAddInHelper.GetStringDefault(700u, "<Run Crystal Report>"), "CRYSTAL", 22)
        {
        }

        protected override void BuildModulesList(List<IModule> modules)
        {
            modules.Add(new Modules.RunCrystalReport());
            modules.Add(new Modules.PreRequisites.PreRequisites());
        }

        public void InstallBuiltinRuntime()
        {
            _storage.Event = Crystal.OperationFlow.INSTALL_BUILTIN_RUNTIME;
            _host.RunOperationFlow();
        }

        public void UninstallBuiltinRuntime()
        {
            _storage.Event = Crystal.OperationFlow.UNINSTALL_BUILTIN_RUNTIME;
            _host.RunOperationFlow();
        }
    }
}
