/*
 * Reads the .NET Framework 4 Full "Release" value from the 32-bit registry view and passes when it
 * is at least 461808. On failure it shows a warning box, or logs an error during a quiet
 * installation.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Policies
{
    class DotNetPolicy : Policy
    {
        public DotNetPolicy(BootstrapperWrapperBase app) : base(app) { }
        public override bool IsStatisfied()
        {
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                // Convert.ToInt32 turns a missing Release value (null) into 0, which fails the
                // check.
                var value = Convert.ToInt32(key.GetValue("Release"));
                return value >= 461808;
            }
        }

        public override void Notify()
        {
            if (!_app.IsQuietInstallation)
            {
                MessageBox.Show(Resources1.DotNetVersionRequired, Resources1.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                Logger.LogError(Resources1.DotNetVersionRequired);
            }

        }
    }
}
