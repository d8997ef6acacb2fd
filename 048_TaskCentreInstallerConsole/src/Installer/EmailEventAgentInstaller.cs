/*
 * Installs the email event agent package. A key dialog is set up only when a key is needed.
 */
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installers;


namespace TaskCentre_Installer_Console.Installer
{
    public class EmailEventAgentInstaller : Installer
    {
        public static readonly string packageId = "SMTPEventInstaller.msi";
        public override string PackageId => packageId;
        public override string ComponentId => "EmailEventAgent";

        public override void SetWizardDialogs()
        {
            if (Installers.InstallationInfo.InstallationData.IsKeyNeeded)
            {
                DialogData dialogData = new DialogData
                {
                    MSIProperties = GetMSIProperties(),
                    Installer = this
                };
                InstallationDialogs = new InstallationDialogWizardBase[] { new GetTaskCentreKeyDialog(dialogData) };
            }
        }

        public override MSIPropertyCollection ShowWizard()
        {
            // When no key is needed, the base wizard is skipped entirely and the required
            // properties are read directly, so no dialog appears.
            if (!Installers.InstallationInfo.InstallationData.IsKeyNeeded)
            {
                return CommonHelpers.ReadRequiredProperties();
            }
            return base.ShowWizard();
        }
    }
}
