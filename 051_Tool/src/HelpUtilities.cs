using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Tool
{
    /// <summary>
    /// Opens the tool's help page with the shell's default handler; a failure is shown to the user
    /// instead of being thrown.
    /// </summary>
    public static class HelpUtilities
    {
        public static void OpenHelp(string helpUrl)
        {
            try
            {
                Process.Start(helpUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
