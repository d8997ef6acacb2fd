/*
 * Declares a factory delegate that creates a checksum stamp bound to a raw file.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxChecksumStamp TksxChecksumSha256Factory(IRawTksxFile rawTksxFile);
}
