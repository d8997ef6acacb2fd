using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.Crystal.Modules.PreRequisites
{
    public class PreRequisites : BasePreRequisitesModule<PreRequisitesUI, Storage>
    {
        public PreRequisites()
            : base("CRYSTAL.PREREQUISITES", "CRYSTAL.ROOT", 1, "run-crystal-report/configurator/prerequisites.htm")
        {
        }
    }

    /// <summary>What the prerequisites page binds.</summary>
    public interface IPreRequisitesStorage
    {
        bool IsValidOS { get; }

        bool IsNoRuntimeInstalled { get; }

        bool CanUninstallBuiltinRuntime { get; }

        bool DisplayBuiltinRuntimeAction { get; }
    }

    /// <summary>Non-generic class so the Windows Forms designer can host the page.</summary>
    public class PreRequisitesUIBase : BasePreRequisitesModuleUI<CrystalComponent, IPreRequisitesStorage>
    {
    }
}
