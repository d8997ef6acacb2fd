/*
 * Uninstall prompt for the "ClientServer" block. When more than one feature is installed, it asks
 * whether to remove everything instead of showing the base class's single confirmation.
 */
using System.Windows.Forms;
using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Installers;

namespace TaskCentre_Installer_Console.Helpers
{
    class ClientUninstallationHandlerUIHelper : UninstallationHandlerUIHelper
    {
        public ClientUninstallationHandlerUIHelper(TCConsoleMain console, ComponentInstallationBlock component) :
            base(console, component)
        { }

        protected override bool HandleUninstallationInternal()
        {
            
            // Yes uninstalls this component plus every additional installed component, No
            // uninstalls this component alone, and Cancel does nothing. Returning false in all
            // three cases stops the base class from asking again, while true leaves its default
            // prompt to run.
            if (Installers.InstallationInfo.InstallationData.IsMoreThanOneFeatureInstalled)
            {
                _messageToShow = string.Format(Resources1.UninstallationAllFeatures, _component.ComponentName);
                DialogResult result = MessageDialog.Show(_messageToShow, MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    SetupAction(true);
                    Bootstrapper.Current.InstallerChain.Uninstall();
                }
                else if ( result == DialogResult.No)
                {
                    SetupAction(false);
                    Bootstrapper.Current.InstallerChain.Uninstall();
                }
                return false;
            }
            return true;
        }
    }
}
