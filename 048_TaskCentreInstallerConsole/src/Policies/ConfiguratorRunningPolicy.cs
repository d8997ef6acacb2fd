/*
 * Passes when the configurator application is not running. The message uses the OEM product name;
 * the base policy shows it in a dialog, and the silent subclass logs it as an error.
 */
using TaskCentre_Installer_Console.Dialogs;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Policies
{
    class ConfiguratorRunningPolicy : Policy
    {
        public override bool IsStatisfied()
        {
            return !CommonHelpers.IsMeltaTorRunning();
        }

        public override void Notify()
        {
            MessageDialog.Show(string.Format(Resources1.CONFIGURATOR_RUNNING, OemData.Instance.ProductName), MessageBoxButtons.OK);
        }
    }

    /// <summary>
    /// Keeps the parent's check and swaps the dialog for a bootstrapper error log entry with the
    /// same text.
    /// </summary>
    class SilentConfiguratorRunningPolicy : ConfiguratorRunningPolicy
    {
        public override void Notify()
        {
            Bootstrapper.Current.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format(Resources1.CONFIGURATOR_RUNNING, OemData.Instance.ProductName));
        }       
    }
}
