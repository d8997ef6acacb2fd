/*
 * Finds the root-searches entry for a GUID in the session's configuration store, creating and
 * saving it when the search reports no more data, and returns its entry ID. The caller may also
 * receive the entry's data size and data pointer through raw unmanaged pointers.
 */
using System;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Internal;
using IWTYPESLib;

#nullable enable

namespace BPAClientServices.Model.Containers.Script
{
    internal static class APDRoot
    {
        /// <summary>
        /// HRESULT that marks an empty search result; this value alone selects the create path, and
        /// other failures propagate.
        /// </summary>
        private const int NoMoreDataFound = unchecked((int)0x80040205);

        /// <summary>
        /// lpcbData and lppData may be IntPtr.Zero to skip those outputs; lpcbData receives a
        /// 4-byte size.
        /// </summary>
        public static unsafe void Get(IInternalBpaSession session, Guid guidGlobal,
            out IWENTRYID lpeid, IntPtr lpcbData, IntPtr lppData)
        {
            IWENTRYID eid = default;

            IntPtr hCtx = IntPtr.Zero;
            var entType = ENTRYTYPE.enRootSearches;
            IStoreMain? simConfigStore = (IStoreMain)session.InternalServices.ConfigStore;

            lpeid = default;

            // Allocate guid
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
            try
            {
                Marshal.StructureToPtr(guidGlobal, ptr, false);

                // An empty GUID is passed as a null pointer rather than a pointer to the copied
                // value.
                IntPtr dglper = guidGlobal == Guid.Empty
                    ? IntPtr.Zero
                    : ptr;

                uint dwSize = 0;

                // Check if exists
                try
                {
                    simConfigStore.CtxFindFirstByParent(
                        out hCtx,
                        eid,
                        new IntPtr(&entType),
                        dglper,
                        out lpeid,
                        out dwSize,
                        lppData);

                    if (lpcbData != IntPtr.Zero)
                    {
                        // Copies the size as four bytes in machine byte order into the caller's
                        // buffer.
                        byte[] data = BitConverter.GetBytes(dwSize);
                        Marshal.Copy(data, 0, lpcbData, data.Length);
                    }
                }
                catch (Exception ex) when (ex.HResult == NoMoreDataFound)
                {
                    // Not found: create it
                    simConfigStore.CreateEntry(entType, guidGlobal, out lpeid);
                    // Creating an entry alone is followed by SaveEntry so that the new entry is
                    // stored.
                    simConfigStore.SaveEntry(lpeid, eid, 0u, 0u, IntPtr.Zero);

                    if (lppData != IntPtr.Zero || lpcbData != IntPtr.Zero)
                    {
                        // The new entry is opened only when the caller asked for its size or data.
                        simConfigStore.OpenEntry(lpeid, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, lpcbData, lppData);
                    }
                }
            }
            finally
            {
                // The GUID buffer is always freed, and the search context is closed only when the
                // find call returned one.
                Marshal.FreeHGlobal(ptr);

                if (hCtx != IntPtr.Zero)
                {
                    simConfigStore.CloseCtxHandle(hCtx);
                }
            }
        }
    }
}
