/*
 * Mirrors a native status record for one action: instance GUIDs, name, start and finish times,
 * entry id, STATINFO status and description.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The explicit 524-byte size fixes the marshalled length, so fields and fixed string lengths
    /// must match the native record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 524)]
    public struct IW_STATUS_ACTION_INFO
    {
        // ReSharper disable once InconsistentNaming
        public System.Guid guidActionInstance;
        // ReSharper disable once InconsistentNaming
        public System.Guid guidTaskInstance;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        // ReSharper disable once InconsistentNaming
        public string szName;
        public FILETIME ftStarted;
        public FILETIME ftFinished;
        public IWTYPESLib.IWENTRYID eidAction;
        public STATINFO dwStatus;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 192)]
        public string szDescription;
    };
}
