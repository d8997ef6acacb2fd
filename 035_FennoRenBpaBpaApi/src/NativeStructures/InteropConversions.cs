/*
 * Extension methods convert entry ids, file times, time zone data and lock info; ids are rebuilt
 * field by field, and the rest go through Reinterpret.
 */
using System;
using System.Runtime.InteropServices;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Converts between the COM interop structures of IWTYPESLib and their _DOMAIN twins. Each pair
    /// has the same native layout, so the value is copied through unmanaged memory.
    /// </summary>
    internal static class InteropConversions
    {
        internal static TTo Reinterpret<TFrom, TTo>(TFrom value)
        {
            // The sizes are compared first, so a mismatch throws instead of PtrToStructure reading
            // past the allocated buffer.
            var size = Marshal.SizeOf(typeof(TFrom));
            if (size != Marshal.SizeOf(typeof(TTo)))
                throw new InvalidOperationException($"{typeof(TFrom).Name} and {typeof(TTo).Name} do not have the same layout.");
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                // fDeleteOld is false because the newly allocated memory holds no earlier
                // structure to free.
                Marshal.StructureToPtr(value, ptr, false);
                return (TTo)Marshal.PtrToStructure(ptr, typeof(TTo));
            }
            finally
            {
                // Freed in finally, so the unmanaged buffer does not leak when marshaling throws.
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// The entry type is cast through int, so the two enums must share numeric values.
        /// </summary>
        public static IWENTRYID ToInterop(this IWENTRYID_DOMAIN id) =>
            new IWENTRYID { etEntryType = (ENTRYTYPE)(int)id.etEntryType, guidEntryType = id.guidEntryType, dwSeqID = id.dwSeqID };

        public static IWENTRYID_DOMAIN FromInterop(this IWENTRYID id) =>
            new IWENTRYID_DOMAIN { etEntryType = (ENTRYTYPE_DOMAIN)(int)id.etEntryType, guidEntryType = id.guidEntryType, dwSeqID = id.dwSeqID };

        public static _FILETIME_DOMAIN FromInterop(this _FILETIME t) => Reinterpret<_FILETIME, _FILETIME_DOMAIN>(t);
        public static _FILETIME ToInterop(this _FILETIME_DOMAIN t) => Reinterpret<_FILETIME_DOMAIN, _FILETIME>(t);

        /// <summary>
        /// For time zone data, only the interop-to-domain direction is provided here.
        /// </summary>
        public static _IW_TIME_ZONE_INFORMATION_DOMAIN FromInterop(this _IW_TIME_ZONE_INFORMATION t) =>
            Reinterpret<_IW_TIME_ZONE_INFORMATION, _IW_TIME_ZONE_INFORMATION_DOMAIN>(t);

        public static LOCKINFO_DOMAIN FromInterop(this LOCKINFO t) => Reinterpret<LOCKINFO, LOCKINFO_DOMAIN>(t);
        public static LOCKINFO ToInterop(this LOCKINFO_DOMAIN t) => Reinterpret<LOCKINFO_DOMAIN, LOCKINFO>(t);
    }
}
