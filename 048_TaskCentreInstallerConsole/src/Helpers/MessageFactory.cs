/*
 * Picks resource strings for install, uninstall, upgrade and question prompts. It chooses plural
 * or singular wording from the component id or name, and formats the component's name into the
 * chosen text where the text takes it.
 */
using System.Linq;
using System.Windows.Forms;
using TaskCentre_Installer_Console.InstallationInfo;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using Installers = TaskCentre_Installer_Console;

namespace TaskCentre_Installer_Console.Helpers
{
    class MessageFactory
    {
        /// <summary>
        /// Component ids that take plural wording; Contains does an exact, case-sensitive match.
        /// </summary>
        static string[] plural = new string[] { "ClientServer", "WebPortal", "WebService", "Workflow" };

        public static string GetInstallationMessage(string componentId)
        {
            if (plural.Contains(componentId))
            {
                return Resources1.LaunchConfiguration1InstallPlural;
            }
            else
            {
                return Resources1.LaunchConfigurator1Install;
            }
        }

        public static string GetUninstallationMessage(string componentId)
        {
            // Checked first, so when nothing remains installed the multi-component text wins over
            // the plural/singular choice.
            if (Installers.InstallationInfo.InstallationData.NoComponentsInstalled)
            {
                return Resources1.UninstallationSuccessfullMultipleComponents;
            }
            else if (plural.Contains(componentId))
            {
                return Resources1.UninstallationSuccessfullPlural;
            }
            else
            {
                return Resources1.UninstallationSuccessfull;
            }
        }

        public static string GetUpgradeMessage(string ci, string name)
        {
            string formattedMessage = string.Format(Resources1.DoYouWantToUpgradeSingle, name);
            // When components other than Oracle are installed, the generic upgrade text replaces
            // the named one, and name is not inserted.
            if (CommonHelpers.AreAdditionalComponentsInstalledApartFromOracle(ci))
            {
                formattedMessage = Resources1.DoYouWantToUpgrade;
            }
            return formattedMessage;
        }

        /// <summary>
        /// Later checks override earlier ones, so IsPluralName wins over the name's ending.
        /// Example: "Workflow Components" uses withoutComponentMsg unless IsPluralName is set, in
        /// which case multipleComponentsMsg is used. Each chosen format gets the name as {0}.
        /// </summary>
        public static string GetQuestionMessage(InstallationComponent component, string withComponentMsg, string withoutComponentMsg, string multipleComponentsMsg)
        {
            var formattedMessage = string.Format(withComponentMsg, component.Name);
            if (ContainsComponentInName(component.Name))
            {
                formattedMessage = string.Format(withoutComponentMsg, component.Name);
            }

            if (component.IsPluralName)
            {
                formattedMessage = string.Format(multipleComponentsMsg, component.Name);
            }

            return formattedMessage;
        }

        private static bool ContainsComponentInName(string name)
        {
            string lowerInvariant = name.ToLowerInvariant();
            // The check is case-insensitive, so both "Components" and "component" match.
            return lowerInvariant.EndsWith("component") || lowerInvariant.EndsWith("components");
        }
    }
}
