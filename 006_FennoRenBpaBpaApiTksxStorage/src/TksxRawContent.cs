/*
 * Defines byte-level access to a raw file opened by its path. It supports overwriting the whole
 * file, inserting or replacing at an offset from a seek origin, and overwriting from an offset
 * counted from the end. It also checks existence and opens streams over all the content or from an
 * offset.
 */
using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IRawTksxFile RawTksxFileFactory(string filePath);

    internal interface IRawTksxFile
    {
        void OverwriteWithRawContent(Stream content);

        long Insert(long offset, Stream content, SeekOrigin seekOrigin);

        long Replace(long offset, long length, Stream content, SeekOrigin seekOrigin);

        void OverwriteToEnd(long offsetFromEnd, Stream content);

        bool Exists();

        Stream OpenAllContent();

        Stream OpenSubContent(long offset);
    }
}
