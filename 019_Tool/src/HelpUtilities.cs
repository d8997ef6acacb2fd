/*
 * Opens a help address with the shell's default handler. When that fails with one particular Win32
 * error code, it falls back to Internet Explorer, first by its bare executable name and then by
 * the path read from the registry. Each failure along the chain is reported in a message box
 * instead of being thrown, so the caller needs no error handling of its own.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;

namespace Tool
{
    public static class HelpUtilities
    {
        public static void OpenHelp(string helpUrl)
        {
            try
            {
                Process.Start(helpUrl);
            }
            catch (Win32Exception winex)
            {
                // Only this one error code triggers the browser fallback; any other Win32 error is
                // shown to the user as is.
                if (winex.ErrorCode == -2147467259)
                {
                    runHelpWithIE(helpUrl);
                } 
                else
                {
                    MessageBox.Show(winex.Message);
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
            //Typically because IExplorer is not the default program for HTM's
            catch (FileNotFoundException)
            {
                // A FileNotFoundException moves on to the registry lookup, while any other
                // exception ends the chain with a message.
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
                string strIEExplorePath = string.Empty;

                // The executable path sits in the default value of the App Paths key, read with an
                // empty value name. If the key is missing, the bare executable name is tried
                // again.
                using (RegistryKey IEPathKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE"))
                {

                    if (IEPathKey != null)
                    {
                        strIEExplorePath = IEPathKey.GetValue("").ToString();
                    }
                    else
                    {
                        strIEExplorePath = "iexplore.exe";
                    }
                }

                Process.Start(strIEExplorePath, helpUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
