/*
 * Carries the installer and its MSI properties into wizard dialogs.
 */
namespace TaskCentre_Installer_Console.Installer
{
    public class DialogData
    {
        public Installer Installer { get; set; }
        public MSIPropertyCollection MSIProperties { get; set; }
    }
}
