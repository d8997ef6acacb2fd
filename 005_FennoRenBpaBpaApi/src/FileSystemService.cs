/*
 * Wraps System.IO file calls behind IFileSystem so file access can be swapped out; the open
 * methods differ only in create, truncate and sharing behavior.
 */
using System.IO;

namespace FennoRen.Bpa.BpaApi
{
    internal class FileSystemService : IFileSystem
    {
        public FileSystemService()
        {
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public Stream OpenWrite(string filePath)
        {
            // Opens or creates without truncating, so writing fewer bytes than the file holds
            // leaves the old tail in place.
            return File.OpenWrite(filePath);
        }

        public Stream OpenCreate(string filePath)
        {
            return File.Open(filePath, FileMode.Create);
        }

        public Stream OpenRead(string filePath)
        {
            return File.OpenRead(filePath);
        }

        public Stream OpenReadWrite(string filePath)
        {
            return new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        }
    }
}
