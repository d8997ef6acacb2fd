/*
 * Builds full paths for three executable names by joining each to the product directory from
 * ProductPath, then filters those paths to files present on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MeltaTor.AddIns.Crystal
{
    public static class ConfigurableExecutables
    {
        public static string[] Values = new[]
        {
            "iwtskcntr.exe",
            "iwtskrun.exe",
            "ClientHost.exe",
        };

        public static IEnumerable<string> GetAbsolutePaths()
        {
            string basePath = ProductPath.Get();
            // A missing product directory yields an empty sequence rather than null.
            if (basePath == null) return Enumerable.Empty<string>();

            // Determine absolute paths
            return ConfigurableExecutables.Values.Select(e => Path.Combine(basePath, e));
        }

        public static IEnumerable<string> GetExistingAbsolutePaths()
        {
            // File.Exists runs lazily, on each enumeration.
            return ConfigurableExecutables.GetAbsolutePaths().Where(e => File.Exists(e));
        }
    }
}
