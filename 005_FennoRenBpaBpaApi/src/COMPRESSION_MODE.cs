/*
 * Three compression modes, each its own single bit: 0x1, 0x2 and 0x4.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal enum COMPRESSION_MODE
    {
        CM_NOCOMPRESS = 0x0001,
        CM_COMPRESS = 0x0002,
        CM_AUTOCOMPRESS = 0x0004
    }



}
