using System;
using System.Diagnostics;
using TaskCentre_Installer_Console.Dialogs;

namespace TaskCentre_Installer_Console.Helpers.Help
{
    internal static class TCHelpProvider
    {
        /// <summary>
        /// Opens the component's help page in the default browser.
        /// </summary>
        public static void OpenHelp(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                MessageDialog.Show(Resources1.GetTCDialog_Error, Resources1.GetTCDialog_Title, System.Windows.Forms.MessageBoxButtons.OK);
            }
        }
    }
}
