using System;
using System.IO;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Copies the files of a folder under the install path (SourcePath) to DestinationPath,
    /// sub-folders included.
    /// </summary>
    public class FilePublisherHelper
    {
        public FilePublisherHelper(string sourceRelativePath)
        {
            SourcePath = Path.Combine(TaskCentreHelper.InstallPath, sourceRelativePath);
        }

        public string SourcePath { get; private set; }

        public string DestinationPath { get; set; }

        /// <summary>
        /// Copies every file; with onlyNewer a file is skipped when the destination copy is not
        /// older.
        /// </summary>
        public void PublishAllFilesInFolder(bool onlyNewer)
        {
            if (string.IsNullOrEmpty(DestinationPath))
            {
                throw new InvalidOperationException("No destination path set for " + SourcePath);
            }
            copyFolder(new DirectoryInfo(SourcePath), DestinationPath, onlyNewer);
        }

        private static void copyFolder(DirectoryInfo source, string destination, bool onlyNewer)
        {
            Directory.CreateDirectory(destination);
            foreach (FileInfo file in source.GetFiles())
            {
                string target = Path.Combine(destination, file.Name);
                if (onlyNewer && File.Exists(target) && File.GetLastWriteTimeUtc(target) >= file.LastWriteTimeUtc)
                {
                    continue;
                }
                TraceHelper.Debug($"Publishing {file.FullName} -> {target}");
                file.CopyTo(target, true);
            }
            foreach (DirectoryInfo folder in source.GetDirectories())
            {
                copyFolder(folder, Path.Combine(destination, folder.Name), onlyNewer);
            }
        }
    }
}
