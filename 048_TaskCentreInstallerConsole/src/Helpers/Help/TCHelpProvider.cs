using System;
using System.Diagnostics;
using TaskCentre_Installer_Console.Dialogs;

namespace TaskCentre_Installer_Console.Helpers.Help
{
    internal static class TCHelpProvider
    {
        /// <summary>
        /// Opens the component's help page in the default browser; when no program is registered for
        /// the address, in Internet Explorer, as the product's other help launchers do.
        /// </summary>
        public static void OpenHelp(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            try
            {
                try
                {
                    Process.Start(url);
                }
                catch (System.ComponentModel.Win32Exception ex) when (ex.ErrorCode == -2147467259)
                {
                    Process.Start("iexplore.exe", url);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                MessageDialog.Show(Resources1.GetTCDialog_Error, Resources1.GetTCDialog_Title, System.Windows.Forms.MessageBoxButtons.OK);
            }
        }
    }
}
