/*
 * Each value is a distinct power of two from 1 to 256, so states can be combined bitwise.
 */
using WiXDetectionWrapper;

namespace TaskCentre_Installer_Console.Helpers
{
    public enum ComponentState
    {
        Installed = 1,
        NotInstalled = 2,
        Configurable = 4,
        Upgradable = 8,
        Repairable = 16,
        Maintanable = 32,
        Removable = 64,
        Empty = 128,
        Unlicensed = 256
    }
}
