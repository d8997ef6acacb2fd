/*
 * Passes when the client application is not running. The base policy shows a message box, while
 * the silent subclass writes an error to the bootstrapper log instead.
 */
using TaskCentre_Installer_Console.Dialogs;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace TaskCentre_Installer_Console.Policies
{
    /// <summary>
    /// Inherits the running check unchanged and replaces only how the failure is reported.
    /// </summary>
    class SilentClientRunningPolicy : ClientRunningPolicy
    {
        public override void Notify()
        {
            Bootstrapper.Current.Log(LogLevel.Error ,Resources1.ClientRunning);
        }
    }

    class ClientRunningPolicy : Policy
    {
        public override bool IsStatisfied()
        {
            return !CommonHelpers.IsTCClientRunning();
        }

        public override void Notify()
        {
            MessageDialog.Show(Resources1.ClientRunning, MessageBoxButtons.OK);
        }
    }
}
