/*
 * Checks whether the drive that holds the installation path has more free bytes than the computed
 * size of the chosen packages.
 */
using System.Collections.Generic;
using System.IO;

namespace TaskCentre_Installer_Console.Helpers
{
    public class FreeSpaceValidator
    {
        public static bool IsEnoughSpace(IEnumerable<string> packageIDs, MSIPropertyCollection properties)
        {
            // Example: "C:\Program Files\X" gives the root "C:\", which is compared, ignoring
            // case, with each DriveInfo.Name such as "C:\".
            string installationDiskRoot = Path.GetPathRoot(InstallationHelper.InstallationPath);
            long spaceRequired = InstallationSizeCalculator.CalculcateInstallationSize(packageIDs, properties);

            try
            {
                var allDrives = DriveInfo.GetDrives();
                foreach (var drive in allDrives)
                {
                    if (string.Equals(drive.Name, installationDiskRoot, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return IsEnoughSpaceOnDrive(drive, spaceRequired);
                    }
                }
            }
            catch (System.Exception e)
            {
                Logger.LogError(e);
                return false;
            }
            // If no drive matches the root, or an exception occurs while listing drives, the
            // result is "not enough space".
            return false;
        }

        private static bool IsEnoughSpaceOnDrive(DriveInfo drive, long requiredSpace)
        {
            // The comparison is strictly greater, so free space exactly equal to the requirement
            // fails.
            return drive.TotalFreeSpace > requiredSpace;
        }
    }
}
