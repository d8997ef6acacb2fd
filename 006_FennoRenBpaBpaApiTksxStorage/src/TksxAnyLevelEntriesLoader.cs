/*
 * Defines checksum support: stamping a file as dirty with a zero checksum or as valid with a real
 * one, and computing a stream's checksum string. It also describes the attribute name, the dirty
 * marker and the checksum length.
 */
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxChecksumStamp
    {
        void StampAsDirtyWithZeroChecksum();

        void StampAsValidWithRealChecksum();
    }

    public interface IStreamChecksum
    {
        string CalculateChecksum(Stream stream);
    }

    interface ITksxChecksumInfo
    {
        string TksxFileAttributeName { get; }

        string DirtyMarkerChecksum { get; }

        long ChecksumLength { get; }
    }
}
