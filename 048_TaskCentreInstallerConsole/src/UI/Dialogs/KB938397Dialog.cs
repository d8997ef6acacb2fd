/*
 * Asks whether to open the web page of a required system update and, on Yes, opens it through the
 * shell.
 */
using System.Diagnostics;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;

namespace TaskCentre_Installer_Console.UI.Dialogs
{
    /// <summary>
    /// Tells that the update KB938397 is required and offers to open its page.
    /// </summary>
    public static class KB938397Dialog
    {
        public static void Display()
        {
            var text = Resources1.RequiresKB938397_1 + "\r\n\r\n" + Resources1.RequiresKB938397_2;
            if (MessageDialog.Show(text, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                try
                {
                    // If the page cannot be opened, the error is only logged and the dialog
                    // returns normally.
                    Process.Start("http://support.microsoft.com/kb/938397");
                }
                catch (System.Exception ex)
                {
                    Helpers.Logger.LogError(ex);
                }
            }
        }
    }
}
