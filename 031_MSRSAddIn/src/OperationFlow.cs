using MSRSAddIn.Helpers;
using MSRSAddIn.Modules.MSRS;
using MSRSAddIn.Modules.PreRequisites;
using MSRSAddin;
using System;
using System.Text;
using System.Windows.Forms;
using MeltaTor.Shared;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MSRSAddIn
{
    /// <summary>
    /// Class that defines the Add-In's operation flow that reflects interaction with UI events.
    /// </summary>
    public class OperationFlow : OperationFlowBase<Storage>
    {
        /// <summary>
        /// Gets how many flows exist for this operation.
        /// </summary>
        /// <param name="functionName">The name of the function the flow is for</param>
        /// <param name="eventName">The name of the event that triggers this flow</param>
        /// <returns>The number of operations the flow will execute</returns>
        public override uint FlowsCount(string functionName, string eventName)
        {
            // Add one for the refresh of the configuration after completion
            return 1 + base.FlowsCount(functionName, eventName);
        }

        /// <summary>
        /// Performs the flow for the Add-In
        /// </summary>
        /// <param name="storage">Storage object</param>
        /// <param name="progressObject">Progress object</param>
        public override void FlowImpl(Storage storage, IProgressObject progressObject)
        {
            // The base class checks the .NET Framework and auto installs it if possible.
            base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());

            // The helper supplies the progress texts looked up by key, such as
            // "InstallReportViewer".
            LanguageHelper<InternalOperations> language = new LanguageHelper<InternalOperations>();
            InternalOperations operations = new InternalOperations(storage);

            // Event names are matched exactly and case-sensitively; an unknown event does nothing
            // beyond the base flow.
            switch (storage.Event)
            {
                case "REQUEST_REFRESHING_DATA":
                    {
                        TraceHelper.Information("REQUEST_REFRESHING_DATA");

                        // Resets the progress display before refreshing; an empty text with 0 is
                        // the idle state used throughout.
                        progressObject.UpdateProgress("", 0);

                        // Refresh data
                        RefreshConfiguration(storage, operations, language, progressObject);
                    }
                    break;
                case "MSRS_INSTALL":
                    {
                        TraceHelper.Information("MSRS_INSTALL");

                        // ReportViewer depends on SQL CLR Types, so install is refused until they
                        // are present, judged from the stored flag and not a fresh check.
                        if (storage.IsSqlClrTypesInstalled)
                        {
                            // Install ReportViewer
                            HandleReportViewerInstall(storage, progressObject, language, operations);
                        }
                        else
                        {
                            MessageBox.Show(LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_REQUIRED),
                                LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_REPORTVIEWER),
                                MessageBoxButtons.OK);
                        }

                    }
                    break;
                case "MSRS_UNINSTALL":
                    {
                        TraceHelper.Information("MSRSRedistributable_UNINSTALL");

                        // Uninstall Report Viewer
                        HandleReportViewerUninstall(storage, progressObject, language, operations);
                    }
                    break;
                case "SQLCLRTYPES_INSTALL":
                    {
                        TraceHelper.Information("SqlClrTypes_INSTALL");

                        // Install SQL Clr Types
                        HandleSqlClrTypesInstall(storage, progressObject, language, operations);
                    }
                    break;
                case "SQLCLRTYPES_UNINSTALL":
                    {
                        TraceHelper.Information("SqlClrTypes_UNINSTALL");

                        // Uninstall SQL Clr Types
                        HandleSqlClrTypesUninstall(storage, progressObject, language, operations);
                    }
                    break;
                case "AFTERUPGRADE":
                    {
                        // Upgrade after an upgrade.
                        HandleAfterUpgrade(storage, progressObject, language, operations);
                    }
                    break;
            } // switch
        } // FlowImpl

        /// <summary>
        /// Order: Windows Installer first, then ReportViewer, then SQL CLR Types. Every handler
        /// ends here so the stored flags match the machine.
        /// </summary>
        private void RefreshConfiguration(Storage storage, InternalOperations operations, LanguageHelper<InternalOperations> language, IProgressObject progressObject)
        {
            // Refresh data - to know if we still need a restart or not...
            operations.RefreshWindowsInstaller();

            operations.RefreshReportViewer();

            operations.RefreshSqlClrTypes();
        }

        private void HandleReportViewerInstall(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> language, InternalOperations operations)
        {
            try
            {
                // The resource with MS ReportViewer license terms
                LicenceDialog dlg = new LicenceDialog();
                // Reads the licence text straight from the embedded resources by name; the name
                // must match the resource key exactly.
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("MSRSAddIn.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());

                string rtfFile = rm.GetString("MicrosoftReportViewer2017Runtime");

                dlg.LicenceName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_REPORTVIEWER);
                dlg.ProductName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_REPORTVIEWER);
                dlg.LicenceTextRtf = rtfFile;
                // Modal: the flow blocks until the user closes the dialog.
                dlg.ShowDialog();

                // Closing the dialog without accepting counts as a decline. Nothing is installed
                // and no completion message is set.
                if (!dlg.LicenceAccepted)
                {
                    // Close and refresh data - to know if we still need a restart or not...
                    TraceHelper.Debug("ReportViewer installation - Licence not accepted");
                    progressObject.UpdateProgress("", 0);

                    RefreshConfiguration(storage, operations, language, progressObject);

                    return;
                }

                // Install ReportViewer
                progressObject.UpdateProgress(language.GetDisplayDescription("InstallReportViewer"), 50);

                // The result is not used; success is judged only by the registry check that
                // follows.
                operations.InstallReportViewer();

                // Check if ReportViewer is present, if not, error!!
                if (!PackageHelper.IsReportViewer2017Installed())
                {
                    TraceHelper.Debug("ReportViewer does not exist - error");

                    // If we don't have MS ReportViewer, we have to fail the installation.
                    // This will also put the TC Configurator in a weird state - hence we need to uninstall our package-OS ReportViewer
                    operations.UninstallReportViewer();

                    storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_LIB_FAILED_INSTALL);

                    // Close and refresh data
                    progressObject.UpdateProgress("", 0);
                    RefreshConfiguration(storage, operations, language, progressObject);

                    return;
                }
                else
                {
                    TraceHelper.Debug("ReportViewer exists - success");
                }

            }
            catch (Exception ex)
            {
                TraceHelper.Debug(ex.Message);
                storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_LIB_FAILED_INSTALL);
                progressObject.UpdateProgress("", 0);
                RefreshConfiguration(storage, operations, language, progressObject);
                return;
            }

            // Reached only when the install and the presence check both succeed.
            storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_LIB_INSTALLED_SUCCESSFULLY);

            // Close and refresh data, do not uninstall
            // Close and refresh data
            progressObject.UpdateProgress("", 0);
            RefreshConfiguration(storage, operations, language, progressObject);
        }

        private void HandleReportViewerUninstall(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> language, InternalOperations operations)
        {
            try
            {
                // Refreshes first so the uninstall runs against current machine state.
                RefreshConfiguration(storage, operations, language, progressObject);

                // Uninstall ReportViewer
                progressObject.UpdateProgress(language.GetDisplayDescription("UninstallReportViewer"), 50);

                operations.UninstallReportViewer();
            }
            catch (Exception ex)
            {
                TraceHelper.Debug(ex.ToString());
                // Unlike the install paths, failures here go on to the caller and no completion
                // message is set.
                throw;
            }


            storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_LIB_UNINSTALLED_SUCCESSFULLY);

            // Close and refresh data
            progressObject.UpdateProgress("", 0);
            RefreshConfiguration(storage, operations, language, progressObject);
        }

        /// <summary>
        /// Processes the OperationFlow for Install on the MSRS_SqlClrTypes-Installation node.
        /// </summary>
        /// <param name="storage">Storage object.</param>
        private void HandleSqlClrTypesInstall(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> language, InternalOperations operations)
        {
            try
            {
                // The resource with MS SQL CLR Types license terms
                LicenceDialog dlg = new LicenceDialog();
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("MSRSAddIn.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());

                string rtfFile = rm.GetString("SQLSysClrTypes2017Licence");

                dlg.LicenceName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR);
                dlg.ProductName = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR);
                dlg.LicenceTextRtf = rtfFile;
                dlg.ShowDialog();

                if (!dlg.LicenceAccepted)
                {
                    // Close and refresh data - to know if we still need a restart or not...
                    TraceHelper.Debug("SQL Clr Types installation - Licence not accepted");
                    progressObject.UpdateProgress("", 0);
                    RefreshConfiguration(storage, operations, language, progressObject);
                    return;
                }

                // Install SQL CLR Types
                progressObject.UpdateProgress(language.GetDisplayDescription("InstallSqlClrTypes"), 50);

                // False means the install did not proceed; the method returns with no message and
                // no refresh.
                if (!operations.InstallSqlClrTypes())
                {
                    TraceHelper.Debug("InstallSqlClrTypes returned false so exiting");

                    // User cancled.
                    return;
                }

                // Check if SqlCLrTypes is present, if not, error!!
                if (!PackageHelper.IsSqlClrTypes2017Installed())
                {
                    TraceHelper.Debug("SqlCLrTypes does not exist - error");

                    // If we don't have MS SQL CLR Types, we have to fail the installation.
                    // This will also put the TC Configurator in a weird state - hence we need to uninstall our package-OS SQLCLrTypes
                    operations.UninstallSqlClrTypes();

                    storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_LIB_FAILED_INSTALL);

                    // Close and refresh data
                    progressObject.UpdateProgress("", 0);
                    RefreshConfiguration(storage, operations, language, progressObject);

                    return;
                }
                else
                {
                    TraceHelper.Debug("SqlClrTypes exists - success");
                }

            }
            catch (Exception ex)
            {
                TraceHelper.Debug(ex.Message);
                storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_LIB_FAILED_INSTALL);
                progressObject.UpdateProgress("", 0);
                RefreshConfiguration(storage, operations, language, progressObject);
                return;
            }

            // As with ReportViewer, reached only when the install and the presence check succeed.
            storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_INSTALLED_SUCCESSFULLY);

            // Close and refresh data, do not uninstall
            // Close and refresh data
            progressObject.UpdateProgress("", 0);
            RefreshConfiguration(storage, operations, language, progressObject);
        }

        /// <summary>
        /// Processes the OperationFlow for Uninstall on the MSRS_SqlClrTypes-Installation node.
        /// </summary>
        /// <param name="storage">Storage object.</param>
        private void HandleSqlClrTypesUninstall(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> language, InternalOperations operations)
        {
            try
            {
                DialogResult result = MessageBox.Show(LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALL_QUESTION), LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_QUESTION),
                                                          System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                // Only an explicit Yes uninstalls; No returns before any refresh or message.
                if (result == DialogResult.Yes)
                {
                    operations.UninstallSqlClrTypes();
                }
                else
                {
                    return;
                }

                // The progress text is set after the uninstall and refresh have already finished.
                RefreshConfiguration(storage, operations, language, progressObject);

                // Uninstall SQL Clr Types
                progressObject.UpdateProgress(language.GetDisplayDescription("UninstallSqlClrTypes"), 50);
            }
            catch (Exception ex)
            {
                TraceHelper.Debug(ex.ToString());
                throw;
            }


            storage.CompletionMessage = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALLED_SUCCESSFULLY);

            // Close and refresh data
            progressObject.UpdateProgress("", 0);
            RefreshConfiguration(storage, operations, language, progressObject);
        }

        /// <summary>
        /// Each upgrade has its own try, so a failed SQL CLR Types upgrade does not stop the
        /// ReportViewer upgrade.
        /// </summary>
        private void HandleAfterUpgrade(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> language, InternalOperations operations)
        {
            try
            {
                // SQL CLR Types go first because ReportViewer needs them. No licence dialog is
                // shown on this path.
                if (storage.SqlClrUpgradeRequired)
                {
                    operations.InstallSqlClrTypes();
                }
            }
            catch (Exception ex) { TraceHelper.Debug(ex.Message); }

            try
            {
                if (storage.ReportViewerUpgradeRequired)
                {
                    operations.InstallReportViewer();
                }

            }
            catch (Exception ex) { TraceHelper.Debug(ex.Message); }

            // Always refreshes, whether or not either upgrade ran or failed.
            RefreshConfiguration(storage, operations, language, progressObject);
        }
    }
}
