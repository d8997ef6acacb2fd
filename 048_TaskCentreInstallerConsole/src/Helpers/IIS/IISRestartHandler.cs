using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;

namespace TaskCentre_Installer_Console.Helpers.IIS
{
    /// <summary>
    /// The workflow package hosts web parts, so an action on it restarts IIS: the user is asked
    /// first, and false means the action must not start.
    /// </summary>
    internal static class IISRestartHandler
    {
        public static bool HandleIISRestart(IEnumerable<Installer.Installer> installers)
        {
            return Ask(installers, Resources1.IISRestartRequired);
        }

        public static bool HandleIISRestartOnMainteinance(IEnumerable<Installer.Installer> installers)
        {
            return Ask(installers, Resources1.IISRestartOnMaintenanceRequired);
        }

        public static bool HandleIISRestartOnUninstall(IEnumerable<Installer.Installer> installers)
        {
            return Ask(installers, Resources1.IISRestartOnUninstallRequired);
        }

        private static bool Ask(IEnumerable<Installer.Installer> installers, string message)
        {
            if (installers == null || !installers.Any(i => i.PackageId == Installer.WorkflowComponentsInstaller.packageId))
                return true;
            return MessageDialog.Show(message, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }
    }
}
