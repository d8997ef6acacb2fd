namespace TaskCentre_Installer_Console.Installer
{
    /// <summary>
    /// The shared core package every component depends on; it is never a component of its own.
    /// </summary>
    public class MSICoreInstaller : Installer
    {
        public static string packageId = "TaskCentre_Core.msi";

        public override string PackageId => packageId;

        public override string ComponentId => "TaskCentre_Core";

        public override bool IsComponentInstaller => false;

        public override MSIPropertyCollection ShowWizard()
        {
            return GetMSIProperties();
        }
    }
}
