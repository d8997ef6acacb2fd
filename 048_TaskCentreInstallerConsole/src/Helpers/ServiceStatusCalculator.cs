/*
 * Looks up the chain action's component and returns its server flag for installs or uninstalls.
 */
using TaskCentre_Installer_Console.Installers;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console.Helpers
{
    /// <summary>
    /// Whether the product server can keep running through a chain action, from the component's
    /// ServerStartedOnInstall / ServerStartedOnUnInstall flags.
    /// </summary>
    internal static class ServiceStatusCalculator
    {
        public static bool ShouldServerBeStarted(InstallerChainEventArgs args)
        {
            // With no component list loaded, or no match for the id, the answer is false.
            var component = InstallationData.InstallationComponents == null ? null : InstallationData.GetComponentById(args.ComponentId);
            if (component == null)
                return false;

            switch (args.ExecutedAction)
            {
                case ActionType.Install:
                    return component.ServerStartedOnInstall;
                case ActionType.Uninstall:
                    return component.ServerStartedOnUnInstall;
                // Repair, Modify and any other action give false, whatever the component's flags
                // are.
                default:
                    return false;
            }
        }
    }
}
