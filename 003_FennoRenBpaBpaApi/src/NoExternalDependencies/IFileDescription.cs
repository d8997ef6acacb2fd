/*
 * Abstraction for file version lookups and file existence checks.
 */
namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal  interface IFileDescription
    {
        string GetFileVersion(string filePath);

        bool FileExists(string filePath);
    }
}
