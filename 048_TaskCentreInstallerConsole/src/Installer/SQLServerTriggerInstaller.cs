/*
 * Installer for the SQL trigger agent package. Its wizard is the single key dialog, which appears
 * only while InstallationData reports that a key is needed.
 */
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Installer
{
    public class SQLServerTriggerInstaller : Installer
    {
        public static readonly string packageId = "SQLTriggerInstaller.msi";
        public override string PackageId => packageId;
        public override string ComponentId => "SQLTriggerAgent";

        public override void SetWizardDialogs()
        {
            if (Installers.InstallationInfo.InstallationData.IsKeyNeeded)
            {
                // The dialog starts with the required properties and on Next adds TC_KEY to that
                // same collection, which ShowWizard then returns.
                var dialogData = new DialogData { MSIProperties = GetMSIProperties(), Installer = this };
                InstallationDialogs = new InstallationDialogWizardBase[] { new GetTaskCentreKeyDialog(dialogData) };
            }
        }

        public override MSIPropertyCollection ShowWizard()
        {
            if (!Installers.InstallationInfo.InstallationData.IsKeyNeeded)
                return CommonHelpers.ReadRequiredProperties();
            return base.ShowWizard();
        }
    }
}
