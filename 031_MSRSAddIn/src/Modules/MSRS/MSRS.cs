using MeltaTor.Shared.Classes;

namespace MSRSAddIn.Modules.MSRS
{
    /// <summary>The tool's node under the tool-specific branch, with its summary page.</summary>
    public class MSRS : ModuleBaseEx<MSRSUI, Storage>
    {
        public MSRS()
            : base("MSRS.ROOT", "STRUCTURE.TOOLSPECIFIC", 21, "Run Microsoft Reporting Services", "run-microsoft-reporting-services/configurator/summary.htm")
        {
        }

        public override string DisplayName => Component.DisplayName;
    }

    /// <summary>What the summary page reads.</summary>
    public interface IMSRSStorage
    {
        bool IsReportViewerInstalled { get; }

        bool IsSqlClrTypesInstalled { get; }

        string SqlClrTypesVersion { get; }

        string NETRuntimeVersion { get; }
    }
}
