/*
 * Passes when insdef.dat exists in the setup folder. Any exception while building the path or
 * checking the file is logged and treated as failure. Interactive runs show a message, and quiet
 * runs log it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Policies
{
    class InsdefPresentPolicy : Policy
    {
        public InsdefPresentPolicy(BootstrapperWrapperBase app):base(app){ }

        public override bool IsStatisfied()
        {
            // Catching here keeps a path or IO error from escaping the validator loop; the error
            // is logged and the policy reports failure.
            try
            {
                return File.Exists(Path.Combine(InstallationHelper.SetupFolder, "insdef.dat"));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return false;
            }
        }

        public override void Notify()
        {
            if (!_app.IsQuietInstallation)
                MessageBox.Show(Resources1.INSDEF_MISSING);
            else
            {
                // Quiet runs log this failure at info level, while the other policies log at error
                // level.
                Logger.LogInfo(Resources1.INSDEF_MISSING);
            }
        }
    }
}
