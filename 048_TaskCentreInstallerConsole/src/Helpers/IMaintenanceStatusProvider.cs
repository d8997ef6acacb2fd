/*
 * Exposes one read-only flag that tells whether maintenance is in progress.
 */
namespace TaskCentre_Installer_Console.Helpers
{
    public interface IMaintenanceStatusProvider
    {
        bool InProgress
        { get; }
    }
}
