/*
 * Opens a new temporary file for exclusive read-write use; DeleteOnClose removes it once the
 * stream is closed.
 */
using System.IO;

namespace MinoFen
{
    public static class FileUtils
    {
        public static FileStream CreateTemp()
        {
            return new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        }
    }
}
