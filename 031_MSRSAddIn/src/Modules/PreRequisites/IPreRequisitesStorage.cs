/*
 * The read-only view that the prerequisites page binds to by property name. Each member name must
 * match the string in PreRequisitesUI's bindings character for character, as with
 * ReportViewerDetectionPrerequsiteDescription, or the binding finds no property.
 */
namespace MSRSAddIn.Modules.PreRequisites
{
    /// <summary>The flags and texts the prerequisites page binds.</summary>
    public interface IPreRequisitesStorage
    {
        bool IsValidOS { get; }

        bool IsWindowsInstaller45OrAboveFound { get; }

        bool IsNoReportViewerInstalled { get; }

        bool DisplayReportViewerAction { get; }

        bool CanUninstallReportViewer { get; }

        string ReportViewerDetectionPrerequsiteDescription { get; }

        bool IsNoSqlClrTypesInstalled { get; }

        bool DisplaySqlClrTypesAction { get; }

        bool CanUninstallSqlClrTypes { get; }

        string SqlClrTypesDetectionPrerequisiteDescription { get; }
    }
}
