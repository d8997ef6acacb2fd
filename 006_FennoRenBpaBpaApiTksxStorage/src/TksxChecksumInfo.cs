/*
 * Supplies the checksum attribute name, the dirty-marker value written into new files, and the
 * checksum length, which is taken from the marker so the two always match.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class TksxChecksumInfo : ITksxChecksumInfo {
        public string TksxFileAttributeName => "checksumSha256";
        public string DirtyMarkerChecksum => "0000000000000000000000000000000000000000000000000000000000000000";
        public long ChecksumLength => DirtyMarkerChecksum.Length;
    }
}
