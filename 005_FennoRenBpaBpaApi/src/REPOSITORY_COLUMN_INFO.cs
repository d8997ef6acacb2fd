/*
 * Mirrors a native description of one repository column: name in a fixed 512-character buffer,
 * GUID, a ushort type code, compression mode and stored, key, encrypted and display flags.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    internal struct REPOSITORY_COLUMN_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string szColumnName;
        public Guid guidColumn;
        public UInt16 vteColumn;
        /// <summary>
        /// Boolean fields marshal as 4-byte BOOL values by default.
        /// </summary>
        public Boolean bStoredFlag;
        public Boolean bKey;
        public COMPRESSION_MODE Compression;
        public Boolean bEncrypted;
        public Boolean bDisplay;
    }
    // ReSharper restore InconsistentNaming
}
