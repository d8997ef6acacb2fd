/*
 * COM interface that lists a task's events as an array of IWENTRYID entries.
 */
using IWTYPESLib;
using System;
using System.Runtime.InteropServices;

namespace BPAClientServices.Model.Containers
{
    [ComImport,
    Guid("13B315C0-5517-4ac3-BDA0-4A5D0F87C053"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskEventEnumerator_Client
    {
        /// <summary>
        /// SizeParamIndex 0 makes the marshaller size the returned array from lpdwEventCount, the
        /// first parameter.
        /// </summary>
        void EnumTaskEvents(out UInt32 lpdwEventCount,
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 0)] out IWENTRYID[] pprgEventEntries);
    }
}
