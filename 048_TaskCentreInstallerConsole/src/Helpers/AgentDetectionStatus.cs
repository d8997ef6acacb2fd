/*
 * Upgradable is 0, NotUpgradable is 1, and Undefined is explicitly -1.
 */
using WiXDetectionWrapper;

namespace TaskCentre_Installer_Console.Helpers
{
    internal enum AgentDetectionStatus
    {
        Upgradable, NotUpgradable, Undefined = -1
    }
}
