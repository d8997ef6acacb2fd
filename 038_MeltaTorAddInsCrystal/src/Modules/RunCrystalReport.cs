using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.Crystal.Modules
{
    /// <summary>The tool's node under the tool-specific branch, with the runtime status page.</summary>
    public class RunCrystalReport : ModuleBaseEx<RunCrystalReportUI, Storage>
    {
        public RunCrystalReport()
            : base("CRYSTAL.ROOT", "STRUCTURE.TOOLSPECIFIC", 22, "Run Crystal Report", "run-crystal-report/configurator/summary.htm")
        {
        }

        public override string DisplayName => Component.DisplayName;
    }

    /// <summary>What the status page binds.</summary>
    public interface IRunCrystalReportStorage
    {
        bool IsCrystalInstalled { get; }

        string VisibleNETRuntimeVersion { get; }
    }

    /// <summary>Non-generic class so the Windows Forms designer can host the page.</summary>
    public class RunCrystalReportUIBase : ModuleUIBase<CrystalComponent, IRunCrystalReportStorage>
    {
    }
}
