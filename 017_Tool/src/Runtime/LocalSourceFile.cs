/*
 * Gives a source file its size by asking the local file system about its full path.
 */
using System.IO;

namespace Tool.Runtime
{
    public class LocalSourceFile : SourceFileBase
    {
        public LocalSourceFile(string directory, string filename) : base(directory, filename)
        {
        }

        public override long Size
        {
            get
            {
                // The size is read fresh on every access, and a missing file makes FileInfo.Length
                // throw FileNotFoundException.
                return new FileInfo(FullPath).Length;
            }
        }
    }
}
