/*
 * Finds and silently removes a prerequisite bundle. IsPrerequisiteInstalled scans the machine-wide
 * uninstall registry entries for a BundleUpgradeCode matching the fixed GUID and stores that
 * entry's BundleCachePath. UninstallPrerequisite calls it first, then runs the cached executable
 * with "/uninstall /quiet" and waits for it to finish.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;

namespace TaskCentre_Installer_Console.Helpers
{
    class PrerequisteHelper
    {
        static private Guid m_prerequisiteUpgradeCode = new Guid("{04a550ac-09eb-44f5-9d0c-7d0e337610a1}");

        /// <summary>
        /// Written only as a side effect of IsPrerequisiteInstalled. When no bundle is found, the
        /// value from an earlier call is kept.
        /// </summary>
        static string PrerequisteBundleCachePath
        {
            get;
            set;
        }

        static bool IsPrerequisiteInstalled()
        {
            using (RegistryKey _allUninstallKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + "Microsoft\\Windows\\CurrentVersion\\Uninstall"))
            {
                foreach (var subKeyName in _allUninstallKey.GetSubKeyNames())
                {
                    using (RegistryKey productKey = _allUninstallKey.OpenSubKey(subKeyName))
                    {
                        var upgradeCodeObj = productKey.GetValue("BundleUpgradeCode");
                        if (upgradeCodeObj != null)
                        {
                            // The value is cast to string[], so BundleUpgradeCode must be a
                            // multi-string value; any other registry type throws
                            // InvalidCastException.
                            var upgradeCodeStrValues = (string[])upgradeCodeObj;
                            foreach (string upgradeCodeStr in upgradeCodeStrValues)
                            {
                                if (IsOurBundle(upgradeCodeStr))
                                {
                                    // A missing BundleCachePath becomes "", which makes
                                    // UninstallPrerequisite skip the uninstall even though the
                                    // bundle was found.
                                    PrerequisteBundleCachePath = (string)productKey.GetValue("BundleCachePath","");
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;

        }

        static bool IsOurBundle(object value)
        {
            if (value == null)
            {
                return false;
            }

            Guid guidValue;

            // Guid.TryParse accepts both braced and unbraced forms, so either spelling matches. A
            // string that cannot be parsed simply does not match.
            return Guid.TryParse(value.ToString(), out guidValue) && guidValue.Equals(m_prerequisiteUpgradeCode);
        }

        internal static void UninstallPrerequisite()
        {
            if (IsPrerequisiteInstalled()
                && !string.IsNullOrEmpty(PrerequisteBundleCachePath))
            {
                using (Process unInstallProc = new Process())
                {
                    unInstallProc.StartInfo.FileName = PrerequisteBundleCachePath;
                    unInstallProc.StartInfo.Arguments = "/uninstall /quiet";
                    unInstallProc.StartInfo.UseShellExecute = false;
                    unInstallProc.StartInfo.CreateNoWindow = true;
                    unInstallProc.StartInfo.RedirectStandardOutput = true;
                    unInstallProc.Start();
                    // Blocks the caller until the uninstaller exits, and its exit code is not
                    // inspected.
                    unInstallProc.WaitForExit();
                    unInstallProc.Close();
                }
            }
        }
    }
}
