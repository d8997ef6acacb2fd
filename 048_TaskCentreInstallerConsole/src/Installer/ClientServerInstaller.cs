/*
 * Installs the client/server product on top of the client-only installer. When the client-only
 * product is already present, the bundle runs in Modify mode to add the server features; otherwise
 * installation falls back to the base class. GetMSIProperties builds the property set that the
 * wizard dialogs carry. ShowWizard first lets SetWizardDialogs choose a dialog chain, then returns
 * the final dialog's properties, null on cancellation, or freshly built properties when no chain
 * exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.UI.Providers;
using TaskCentre_Installer_Console.Installers;
using MessageDialog = TaskCentre_Installer_Console.Dialogs.MessageDialog;

namespace TaskCentre_Installer_Console.Installer
{
    public class ClientServerInstaller : ClientOnlyInstaller
    {
        public override MSIPropertyCollection GetMSIProperties()
        {
            MSIPropertyCollection properties = new MSIPropertyCollection();
            properties.Add("INSTALLFOLDER", InstallationHelper.InstallationPath);
            properties.Add("TEMP_PATH", InstallationHelper.TempPath);
            properties.Add("LANGUAGE_DIR", "Lang");
            properties.Add("OEM_INSTALL_DIR", InstallationHelper.InstallationPath);
            properties.Add("CURRENT_BUNDLE_PATH", InstallationHelper.CurrentBundlePath);
            //Client only installation requires this property to be cleared to designate a Client/Server install.
            properties.Add("CLIENT_ONLY_INSTALLATION", null);
            properties.Add("TC_KEY", InstallationHelper.CurrentKey);
            properties.Add("INSTALLER_ID", InstallationHelper.BundleID);
            // ProductName is used as the format string, so "Installation Console" appears only
            // where ProductName contains a {0} placeholder.
            properties.Add("INSTALLER_NAME", string.Format(OemData.Instance.ProductName, "Installation Console"));
            // The shortcut folder sits under the all-users Start Menu Programs folder;
            // OLD_SHORTCUT_DIR points to the previous program group under the same root.
            properties.Add("SHORTCUT_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), OemData.Instance.ProgramGroupFolder));
            properties.Add("OLD_SHORTCUT_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), OemData.Instance.OldProgramGroupFolder));
            properties.Add("PRODUCT_NAME", OemData.Instance.ProductName);
            properties.Add("PRODUCT_NAME_SHORT", OemData.Instance.ProductNameShort);
            properties.Add("SHORTCUT_NAME", OemData.Instance.ShortcutName);
            
            return properties;
        }

        public override void Install()
        {
            // With no client-only install on the machine, the base class performs the full install
            // and the server feature list is not used.
            if(!Installers.InstallationInfo.InstallationData.IsClientOnlyInstalled)
            {
                base.Install();
                return;
            }
            // The client is already installed, so only the server-side features are added to it
            // through a modify run.
            List<string> features = GetServerFeatures();
            Modify(features);
        }

        public override void Install(MSIPropertyCollection properties)
        {
            if(!Installers.InstallationInfo.InstallationData.IsClientOnlyInstalled)
            {
                base.Install(properties);
                return;
            }
            List<string> features = GetServerFeatures();
            Modify(features, properties);
            
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without affecting later
        /// installs.
        /// </summary>
        private static List<string> GetServerFeatures()
        {
            List<string> features = new List<string>();
            features.Add("Server");
            features.Add("Scheduler");
            features.Add("Backends");
            features.Add("ServerAndClient");
            features.Add("DataExtractAndCommunication");
            features.Add("iwpuflib");
            features.Add("iwstodpr");
            features.Add("SMSAgent");
            return features;
        }

        /// <summary>
        /// Run conditions must be set from the properties before RunProcess so the modify run sees
        /// them. Errors are logged and shown to the user but not rethrown, so Install returns
        /// normally after a failure.
        /// </summary>
        private void Modify(List<string> features, MSIPropertyCollection properties)
        {
            try
            {
                _installerApp.SetRunConditions(properties);
                _installerApp.RunProcess(InstallerChain.PackageIds, features, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                MessageDialog.Show(ex.Message, MessageBoxButtons.OK);
            }
        }
        

        public override void SetWizardDialogs()
        {
            // When the server is already installed, no dialogs are assigned here and
            // InstallationDialogs keeps whatever value it already had.
            if (!Installers.InstallationInfo.InstallationData.IsTaskCentreServerInstalled)
            {
                DialogData dialogData = new DialogData
                {
                    MSIProperties = GetMSIProperties(),
                    Installer = this
                };

                // A key is requested before the EULA only when one is needed; otherwise the EULA
                // dialog alone is built, with the extra true argument.
                if(Installers.InstallationInfo.InstallationData.IsKeyNeeded)
                {
                    InstallationDialogs = new InstallationDialogWizardBase[]
                    {
                        new GetTaskCentreKeyDialog(dialogData),
                        EulaDialogProvider.GetEulaDialog(dialogData)
                    };
                }
                else
                {
                    InstallationDialogs = new InstallationDialogWizardBase[]
                    {
                        EulaDialogProvider.GetEulaDialog(dialogData, true)
                    };
                }
            }
        }

        public override MSIPropertyCollection ShowWizard()
        {
            SetWizardDialogs();

            if (InstallationDialogs != null)
            {
                int dialogCount = InstallationDialogs.Length;

                AddHandlers();

                // The flag is cleared before the first dialog opens so a cancellation from an
                // earlier run does not make this run return null.
                _instalationCancelled = false;

                InstallationDialogs[0].ShowDialog();

                if (_instalationCancelled)
                {
                    return null;
                }
                // The final dialog's properties are returned; with the key and EULA pair,
                // dialogCount is 2, so index 1, the EULA dialog, supplies them.
                return InstallationDialogs[dialogCount - 1].MSIProperties;
            }
            // With no dialog chain, the properties are built directly and no UI is shown.
            return GetMSIProperties();
        }

        public override void Uninstall(MSIPropertyCollection properties)
        {
            // The caller's collection is changed in place: both properties are cleared before the
            // base uninstall runs.
            properties["REINSTALL"] = null;
            properties["CLIENT_ONLY_INSTALLATION"] = null;
            base.Uninstall(properties);
        }

        public override string ComponentId => "ClientServer";
    }
}
