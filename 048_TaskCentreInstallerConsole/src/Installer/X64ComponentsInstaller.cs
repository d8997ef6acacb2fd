/*
 * Installer for the 64-bit components package. It shows no wizard, supplies the install folder,
 * shortcut and product name properties directly, and makes both Install overloads do nothing on a
 * 32-bit operating system.
 */
using System.IO;

namespace TaskCentre_Installer_Console.Installer
{
    public class X64ComponentsInstaller:Installer
    {
        public static string packageId = "_64bit_Components.msi";

        public override MSIPropertyCollection GetMSIProperties()
        {
            return new MSIPropertyCollection() {
                {"INSTALLFOLDER", InstallationHelper.InstallationPath},
                {"SHORTCUT_DIR", Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms), OemData.Instance.ProgramGroupFolder)},
                {"OLD_SHORTCUT_DIR", Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms), OemData.Instance.OldProgramGroupFolder)},
                {"PRODUCT_NAME", OemData.Instance.ProductName},
                {"PRODUCT_NAME_SHORT", OemData.Instance.ProductNameShort},
                {"SHORTCUT_NAME",OemData.Instance.ShortcutName }
            };
        }

        /// <summary>
        /// No dialogs are shown; the fixed property set is returned as-is.
        /// </summary>
        public override MSIPropertyCollection ShowWizard()
        {
            return GetMSIProperties();
        }
        /// <summary>
        /// On a 32-bit OS this returns without calling the base installer.
        /// </summary>
        public override void Install()
        {
            if (System.Environment.Is64BitOperatingSystem)
            {
                base.Install();
            }
        }
        /// <summary>
        /// Same 64-bit check as the parameterless overload, so the property-based path also does
        /// nothing on a 32-bit OS.
        /// </summary>
        public override void Install(MSIPropertyCollection properties)
        {
            if (System.Environment.Is64BitOperatingSystem)
            {
                base.Install(properties);
            }
        }

        public override string PackageId
        {
            get { return packageId; }
        }

        /// <summary>
        /// Reported as false, unlike installers that keep the base value.
        /// </summary>
        public override bool IsComponentInstaller
        {
            get { return false; }
        }

        public override string ComponentId
        {
            get { return "TaskCentre_64bit_Components"; }
        }
    }
}
