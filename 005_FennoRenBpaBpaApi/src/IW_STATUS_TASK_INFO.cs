namespace FennoRen.Bpa.BpaApi
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// A task run status as the server reports it; the task counterpart of IW_STATUS_ACTION_INFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IW_STATUS_TASK_INFO
    {
        public System.Guid guidTaskInstance;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 192)]
        public string szDescription;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 192)]
        public string szStatusText;
        public uint dwSlotNo;
        public uint dwTaskRunnerID;
        public FILETIME ftStarted;
        public FILETIME ftFinished;
        public IWTYPESLib.IWENTRYID eidTask;
        public TaskActionStatusInfo dwStatus;
    }
}
