using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Managed mirror of the server's 24-byte entry id (entry type, type guid, sequence number);
    /// read from chunks with Marshal, so the field order is the byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct IWENTRYID_DOMAIN
    {
        public ENTRYTYPE_DOMAIN etEntryType;
        public Guid guidEntryType;
        public uint dwSeqID;
    }
}
