/*
 * Defines inserting new content into a stream, or replacing a given length of it. Both work at an
 * offset relative to a seek origin and return a long.
 */
using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface IStreamUpdater
    {
        long Insert(Stream targetStream, Stream newContent, long offset, SeekOrigin seekOrigin);

        long Replace(Stream targetStream, Stream newContent, long offset, SeekOrigin seekOrigin, long overwritenLength);
    }
}
