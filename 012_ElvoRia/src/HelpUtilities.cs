/*
 * Opens a help address with the default handler. If that fails, it falls back to Internet
 * Explorer, first by executable name and then by the path registered under App Paths. No exception
 * escapes, because every failure ends in a message box showing its text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace ElvoRia
{
    public static class HelpUtilities
    {
        public static void OpenHelp(string helpUrl)
        {
            try
            {
                Process.Start(helpUrl);
            }
            catch (Win32Exception ex)
            {
                // Only this one error code triggers the fallback; any other Win32 failure is
                // reported directly.
                if (ex.ErrorCode == -2147467259)
                {
                    runHelpWithIE(helpUrl);
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private static void runHelpWithIE(string helpUrl)
        {
            try
            {
                Process.Start("iexplore.exe", helpUrl);
            }
            catch (System.IO.FileNotFoundException)
            {
                // Reached when starting iexplore.exe by name fails because the file is missing.
                runHelpWithIEFromRegistry(helpUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private static void runHelpWithIEFromRegistry(string helpUrl)
        {
            try
            {
                string iexplore = string.Empty;
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE"))
                {
                    if (key != null)
                    {
                        // Reads the key's default value; if that value is absent, ToString throws
                        // and the outer catch shows the message.
                        iexplore = key.GetValue("").ToString();
                    }
                    else
                    {
                        iexplore = "iexplore.exe";
                    }
                }

                Process.Start(iexplore, helpUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
