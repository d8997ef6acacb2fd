/*
 * Lists the three modes an action can take: install, modify or uninstall.
 */
namespace TaskCentre_Installer_Console.Dialogs
{
    public enum ActionMode
    {
        Installation,
        Modification,
        Uninstallation
    }
}
