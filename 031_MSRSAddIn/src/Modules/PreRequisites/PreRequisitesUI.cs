/*
 * Builds four prerequisite rows in code and ties their look to IPreRequisitesStorage through
 * one-way bindings by property name. The operating system and Windows Installer rows only show
 * their check state. The SQL CLR Types and Report Viewer rows also carry an action button. Its
 * click handler reads the storage to choose install or uninstall and passes that choice to the
 * component, which runs the operation flow. Texts are set once at construction from the add-in's
 * table and the shared resources.
 */
using System.Windows.Forms;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;

namespace MSRSAddIn.Modules.PreRequisites
{
    /// <summary>
    /// Prerequisites page: operating system, Windows Installer 4.5, the SQL CLR Types and the
    /// Report Viewer, the last two with Install (or Uninstall, once installed) buttons.
    /// </summary>
    public class PreRequisitesUI : BasePreRequisitesModuleUI<MSRSComponent, IPreRequisitesStorage>
    {
        private readonly PreRequisite preReqOS = new PreRequisite();
        private readonly PreRequisite preReqWindowsInstaller = new PreRequisite();
        private readonly PreRequisite preReqSqlClrTypes = new PreRequisite();
        private readonly PreRequisite preReqReportViewer = new PreRequisite();

        public PreRequisitesUI()
        {
            preReqOS.Name = "preReqOS";
            preReqOS.ContentMode = ContentModePreReq.Description;
            preReqOS.IconType = PreReqIconType.Pass;
            // DataSourceUpdateMode.Never makes the binding one-way: the row shows the storage
            // value but never writes back to it.
            preReqOS.DataBindings.Add(new Binding("NotWarning", bindingSource, "IsValidOS", true, DataSourceUpdateMode.Never));

            preReqWindowsInstaller.Name = "preReqWindowsInstaller";
            preReqWindowsInstaller.ContentMode = ContentModePreReq.Description;
            preReqWindowsInstaller.IconType = PreReqIconType.Pass;
            preReqWindowsInstaller.DataBindings.Add(new Binding("NotWarning", bindingSource, "IsWindowsInstaller45OrAboveFound", true, DataSourceUpdateMode.Never));

            preReqSqlClrTypes.Name = "preReqSqlClrTypes";
            preReqSqlClrTypes.ContentMode = ContentModePreReq.ErrorAndAlternative;
            preReqSqlClrTypes.IconType = PreReqIconType.WarningOrStop;
            preReqSqlClrTypes.IconTypeStop = true;
            preReqSqlClrTypes.ActionImage = ActionButtonImagesEnum.Install;
            // Warning follows the none-installed flag and ActionVisible shows the button.
            // AlternativeActionView switches the row to its alternative caption, which SetLanguage
            // sets to Uninstall. PreDesc takes its description text from storage.
            preReqSqlClrTypes.DataBindings.Add(new Binding("Warning", bindingSource, "IsNoSqlClrTypesInstalled", true, DataSourceUpdateMode.Never));
            preReqSqlClrTypes.DataBindings.Add(new Binding("ActionVisible", bindingSource, "DisplaySqlClrTypesAction", true, DataSourceUpdateMode.Never));
            preReqSqlClrTypes.DataBindings.Add(new Binding("AlternativeActionView", bindingSource, "CanUninstallSqlClrTypes", true, DataSourceUpdateMode.Never));
            preReqSqlClrTypes.DataBindings.Add(new Binding("PreDesc", bindingSource, "SqlClrTypesDetectionPrerequisiteDescription", true, DataSourceUpdateMode.Never));
            // The handler decides between install and uninstall when the button is clicked, not at
            // binding time.
            preReqSqlClrTypes.ActionClickedEvent += preReqSqlClrTypes_ActionClickedEvent;

            preReqReportViewer.Name = "preReqReportViewer";
            preReqReportViewer.ContentMode = ContentModePreReq.ErrorAndAlternative;
            preReqReportViewer.IconType = PreReqIconType.WarningOrStop;
            preReqReportViewer.IconTypeStop = true;
            preReqReportViewer.ActionImage = ActionButtonImagesEnum.Install;
            // Same four bindings as the SQL CLR Types row, pointed at the Report Viewer
            // properties.
            preReqReportViewer.DataBindings.Add(new Binding("Warning", bindingSource, "IsNoReportViewerInstalled", true, DataSourceUpdateMode.Never));
            preReqReportViewer.DataBindings.Add(new Binding("ActionVisible", bindingSource, "DisplayReportViewerAction", true, DataSourceUpdateMode.Never));
            preReqReportViewer.DataBindings.Add(new Binding("AlternativeActionView", bindingSource, "CanUninstallReportViewer", true, DataSourceUpdateMode.Never));
            preReqReportViewer.DataBindings.Add(new Binding("PreDesc", bindingSource, "ReportViewerDetectionPrerequsiteDescription", true, DataSourceUpdateMode.Never));
            preReqReportViewer.ActionClickedEvent += preReqReportViewer_ActionClickedEvent;

            // Each row gets a reference to the shared container before it is added to that
            // container's controls.
            foreach (PreRequisite row in new[] { preReqOS, preReqWindowsInstaller, preReqSqlClrTypes, preReqReportViewer })
            {
                row.PreRequisites = preRequisites;
                preRequisites.Controls.Add(row);
            }
            // Lists the same four rows in the order they were added.
            preRequisites.PreReqs = new[] { preReqOS, preReqWindowsInstaller, preReqSqlClrTypes, preReqReportViewer };
            // Runs after the rows exist, because it writes their names and captions.
            SetLanguage();
        }

        private void SetLanguage()
        {
            preReqOS.PreName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_OPERATINGSYSTEM);
            // The operating system row lists the supported Windows versions through the shared
            // formatter, and its PreDesc is set directly. The two runtime rows take their PreDesc
            // from the storage binding instead.
            preReqOS.PreDesc = ResourceSharedHelper.FormatOS(ResourceSharedHelper.Win2012, ResourceSharedHelper.Win2012R264, ResourceSharedHelper.Win201664,
                ResourceSharedHelper.Win201964, ResourceSharedHelper.Win8164, ResourceSharedHelper.Win1064);
            preReqWindowsInstaller.PreName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_WINDOWSINSTALLER);
            preReqWindowsInstaller.PreDesc = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_WINDOWSINSTALLER_DESCRIPTION);
            preReqSqlClrTypes.PreName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR);
            preReqReportViewer.PreName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_REPORTVIEWER);
            // Both runtime rows share their captions: Install for the action and Uninstall for the
            // alternative view.
            foreach (PreRequisite row in new[] { preReqSqlClrTypes, preReqReportViewer })
            {
                row.ActionCaption = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_INSTALL);
                row.AlternativeActionCaption = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_UNINSTALL);
            }
        }

        private void preReqSqlClrTypes_ActionClickedEvent()
        {
            // Reads the same flag that switched the button to its Uninstall caption, so the click
            // does what the caption shows.
            if (_storage.CanUninstallSqlClrTypes)
            {
                _component.OnUninstallSqlClrTypes();
            }
            else
            {
                _component.OnInstallSqlClrTypes();
            }
        }

        private void preReqReportViewer_ActionClickedEvent()
        {
            // Same pattern for the Report Viewer: CanUninstallReportViewer chooses removal,
            // otherwise the runtime is installed.
            if (_storage.CanUninstallReportViewer)
            {
                _component.OnUninstallReportViewer();
            }
            else
            {
                _component.OnInstallReportViewer();
            }
        }
    }
}
