/*
 * Lists the five installer actions: install, uninstall, repair, modify and upgrade.
 */
namespace TaskCentre_Installer_Console.Installers
{
    internal enum ActionType
    {
        Install,
        Uninstall,
        Repair,
        Modify,
        Upgrade
    }
}
