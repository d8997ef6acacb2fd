/*
 * File helpers for the resolver: the version string from a file's version resource, and an
 * existence check that returns false instead of throwing.
 */
using System.Diagnostics;
using System.IO;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class FileDescription: IFileDescription
    {
        public string GetFileVersion(string filePath)
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filePath);
            return versionInfo.FileVersion;
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }
    }
}
