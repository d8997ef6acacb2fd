/*
 * Uninstall handling for the "Workflow" block. When more than one workflow item is installed, it
 * uninstalls this component at once, with no prompt, and stops the base class. Otherwise it names
 * the workflow feature in the confirmation text and lets the base class ask.
 */
using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Installers;

namespace TaskCentre_Installer_Console.Helpers
{
    class WorkflowUninstallationHandlerUIHelper : UninstallationHandlerUIHelper
    {
        public WorkflowUninstallationHandlerUIHelper(TCConsoleMain console, ComponentInstallationBlock component):
            base (console, component)        
        { }
        protected override bool HandleUninstallationInternal()
        {
            if (Installers.InstallationInfo.InstallationData.IsMoreThanOneWorkflowItemInstalled)
            {
                SetupAction(false);
                Bootstrapper.Current.InstallerChain.Uninstall();
                return false;
            }
            _messageToShow = string.Format(Resources1.UninstallationComponent, GetInstalledFeatureName());
            return true;
        }

        /// <summary>
        /// Returns the workflow feature name when any of the three workflow items is installed;
        /// otherwise the empty string is formatted into the message.
        /// </summary>
        private string GetInstalledFeatureName()
        {
            if (Installers.InstallationInfo.InstallationData.IsWebPortalInstalled
                || Installers.InstallationInfo.InstallationData.IsWebServiceInstalled
                || Installers.InstallationInfo.InstallationData.IsWorkflowAgentInstalled)
            {
                return Resources1.WorkflowComponentFeature;
            }
            return string.Empty;
        }


    }
}
