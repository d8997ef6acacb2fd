using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage

{
    /// <summary>
    /// Searches a stream for a byte sequence and returns a long position.
    /// </summary>
    internal interface IBinaryPatternSearch
    {
        // This is the key method, takes a stream an array of the searched bytes
        long FindPattern(Stream stream, byte[] pattern);
    }
}
