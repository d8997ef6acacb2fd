/*
 * Installer for the client-only package. GetMSIProperties assembles the MSI properties: paths from
 * InstallationHelper, naming and shortcut folders from OemData, and the client-only flag. When the
 * installation data says no key is needed, ShowWizard skips the dialogs and reuses previously
 * stored properties with the client-only flag added. Otherwise SetWizardDialogs sets up a single
 * key dialog that starts from those properties, and the base wizard runs it.
 */
using System;
using System.IO;
using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Dialogs;

namespace TaskCentre_Installer_Console.Installer
{
    public class ClientOnlyInstaller : Installer
    {
        /// <summary>
        /// Public and static, so it can be read without an instance; PackageId returns this value.
        /// </summary>
        public static string packageId = "Client_and_Server_Installer.msi";

        public override string PackageId
        {
            get
            {
                return packageId;
            }
        }

        public override MSIPropertyCollection GetMSIProperties()
        {
            // INSTALLER_NAME passes "Installation Console" into ProductName as a format argument.
            // The two shortcut folders are placed under the all-users Start menu Programs folder.
            return new MSIPropertyCollection {
                {"INSTALLFOLDER", InstallationHelper.InstallationPath},
                {"TEMP_PATH", InstallationHelper.TempPath},
                {"LANGUAGE_DIR", "Lang"},
                {"CLIENT_ONLY_INSTALLATION", "TRUE"},
                {"OEM_INSTALL_DIR", InstallationHelper.InstallationPath},
                {"CURRENT_BUNDLE_PATH", InstallationHelper.CurrentBundlePath},
                {"INSTALLER_ID",  InstallationHelper.BundleID},
                {"INSTALLER_NAME",String.Format(OemData.Instance.ProductName,"Installation Console")},
                {"SHORTCUT_DIR", Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms), OemData.Instance.ProgramGroupFolder)},
                {"OLD_SHORTCUT_DIR", Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms), OemData.Instance.OldProgramGroupFolder)},
                {"PRODUCT_NAME", OemData.Instance.ProductName},
                {"PRODUCT_NAME_SHORT", OemData.Instance.ProductNameShort},
                {"SHORTCUT_NAME",OemData.Instance.ShortcutName}
            };
        }

        public override void Uninstall(MSIPropertyCollection properties)
        {
            // The status text is set before the base uninstall runs.
            Bootstrapper.SetInstallationStatus("Services stopped");
            base.Uninstall(properties);
        }

        public override string ComponentId
        {
            get
            {
                return "Client";
            }
        }

       
        public override MSIPropertyCollection ShowWizard()
        {
            // Must agree with the check in SetWizardDialogs: with no key needed, no dialogs are
            // built and none are shown.
            if (!Installers.InstallationInfo.InstallationData.IsKeyNeeded)
            {
                var existingProperties = Helpers.CommonHelpers.ReadRequiredProperties();
                existingProperties.Add("CLIENT_ONLY_INSTALLATION", "TRUE");
                return existingProperties;
            }

            return base.ShowWizard();
        }

        public override void SetWizardDialogs()
        {
            // Returns without assigning InstallationDialogs, so the field keeps whatever value it
            // already had.
            if (!Installers.InstallationInfo.InstallationData.IsKeyNeeded)
                return;

            var dialogData = new DialogData { MSIProperties = GetMSIProperties(), Installer = this };

            // The key dialog receives this installer and a fresh property set, so the properties
            // it edits start from GetMSIProperties.
            InstallationDialogs = new InstallationDialogWizardBase[] { new GetTaskCentreKeyDialog(dialogData)  };
        }
    }
}
