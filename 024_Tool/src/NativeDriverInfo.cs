using System;
using System.Runtime.InteropServices;

namespace Tool
{
    /// <summary>
    /// The native driver-information block of the database tool's configuration store. Its
    /// layout lives in the lost native half; LoadFromNativeConfig reads it only by byte offsets,
    /// so it is declared here as an opaque block.
    /// </summary>
    internal struct _DRIVER_INFO
    {
    }
}

/// <summary>
/// The module-level helpers of the mixed-mode assembly that the managed half calls.
/// </summary>
internal static partial class Module1
{
    /// <summary>
    /// Zero-terminated ANSI text at the address, or null for a null address.
    /// </summary>
    internal static string NullSafePtrToStringAnsi(IntPtr ptr)
    {
        return ptr == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(ptr);
    }
}
