/*
 * Declares COM interop interfaces through which managed code calls native connector, data-access,
 * data-protection, configuration and enumeration objects. The runtime marshals each method as a
 * vtable slot: strings travel as BSTRs, Win32 BOOLs as int, and raw buffers as a byte reference or
 * IntPtr paired with explicit size arguments. Derived interfaces redeclare every inherited method
 * with new, in base order, before adding their own, because the CLR numbers slots only from an
 * interface's own declarations. The three Events interfaces stack this way, each repeating its
 * predecessor and appending one method.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWTYPESLib
{
    /// <summary>
    /// Every member here uses new to redeclare an IClientConnector2 method, so this list must match
    /// the native slot order exactly. Removing or reordering an entry shifts every later call onto
    /// the wrong native method.
    /// </summary>
    [Guid("E4FBC55D-F146-4126-97D1-44226B14E485")]
    [ComImport]
    [ComConversionLoss]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClientConnector3 : IClientConnector2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Logon([In] [MarshalAs(UnmanagedType.BStr)] string strServer, out IWENTRYID peidUserEntry);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void LogonAsUser([In] [MarshalAs(UnmanagedType.BStr)] string strServer, [In] [MarshalAs(UnmanagedType.BStr)] string strUserName, [In] [MarshalAs(UnmanagedType.BStr)] string strPassword, [In] [MarshalAs(UnmanagedType.BStr)] string strDomain, out IWENTRYID peidUserEntry);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetWindowsUser([MarshalAs(UnmanagedType.BStr)] out string strUserName, [MarshalAs(UnmanagedType.BStr)] out string strDomain);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetSessionID(out uint pdwSessionID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetStore([In] _STORETYPE StoreType, [MarshalAs(UnmanagedType.Interface)] out IStoreMain ppStore);
        /// <summary>
        /// ppStatusEntries is an IntPtr passed by value, so the caller must supply the address of a
        /// pointer-sized slot (for example Marshal.AllocHGlobal(IntPtr.Size)) and read the returned
        /// pointer with Marshal.ReadIntPtr. pdwSlots and pdwStructs are written separately through
        /// their out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RequestStatusList([In] uint dwReserved1, out uint pdwSlots, out uint pdwStructs, [Out] IntPtr ppStatusEntries);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RequestServerTime([In] uint dwReserved1, out _FILETIME pSystemTime, out _FILETIME pLocalTime, out _IW_TIME_ZONE_INFORMATION pTzi);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void NamedLogon([In] [MarshalAs(UnmanagedType.BStr)] string strServer, [In] [MarshalAs(UnmanagedType.BStr)] string strUserName, [In] [MarshalAs(UnmanagedType.BStr)] string strPassword, out IWENTRYID peidUserEntry);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void TerminateTask([In] Guid guidTaskInstance);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetMainLicense(out _LICENSEENTRY pLicInfo);
        /// <summary>
        /// ppbData follows the same slot convention as ppStatusEntries; pcbData receives the byte
        /// length to read from the pointer stored there.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetServerOptions(out uint pcbData, [Out] IntPtr ppbData);
        /// <summary>
        /// pbData is a reference to the first byte, so passing ref arr[0] sends the array's
        /// address. cbData must not exceed arr.Length, and an empty array cannot be passed this way
        /// because arr[0] throws IndexOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetServerOptions([In] uint cbData, [In] ref byte pbData);
        /// <summary>
        /// The struct is marshaled in and back out, so fields the native side changes appear in the
        /// caller's _SYSTASKPARAMS after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void DoSysTask([In] uint dwSysTaskCmd, [In] [Out] ref _SYSTASKPARAMS pParams);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetLoggedOnUsers(out uint pdwUsers, [Out] IntPtr pprgEntries);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetTaskID([In] [MarshalAs(UnmanagedType.BStr)] string strTaskPath, out int plTaskID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ScheduleNow([In] int lTaskID);
        /// <summary>
        /// ppData carries no Out marker but is still a raw pointer, so the memory it addresses must
        /// stay allocated and unmoved until the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RunSync([In] ref uint lpcbData, [In] IntPtr ppData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RunAsync([In] uint dwInstanceID, [In] ref uint lpcbData, [In] IntPtr ppData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void QueueTask([In] ref uint lpcbData, IntPtr ppData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void DoSysTaskEx([In] uint dwSysTaskCmd, [In] ref uint lpcbData, IntPtr ppData);
        /// <summary>
        /// pPacketData uses the same first-byte convention with cbPacketData as this call's byte
        /// count. For a 10000-byte array arr, passing ref arr[4096] with cbPacketData 4096 sends
        /// bytes 4096 through 8191.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void StreamDataPacket([In] IWSTREAMTYPE StreamType, [In] uint dwPacketNo, [In] uint cbTotalDataSize, [In] uint cbPacketData, [In] ref byte pPacketData);
    }
    /// <summary>
    /// IUnknown-only, so both sides bind these methods by vtable position rather than by name or
    /// DISPID. The info structs are passed by value.
    /// </summary>
    [Guid("86D71466-55AD-458C-869C-AF6D8EE7E22F")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClientConnectorEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ServerShuttingDown([In] [MarshalAs(UnmanagedType.BStr)] string bstrReason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TaskNotify([In] uint dwKey, [In] _IW_EVENT_TYPE EventType, [In] _IW_STATUS_TASK_INFO TaskInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ActionNotify([In] uint dwKey, [In] _IW_EVENT_TYPE EventType, [In] _IW_STATUS_ACTION_INFO ActionInfo);
        /// <summary>
        /// pNotifyInfo is passed by reference in both directions, so an implementation can write
        /// results back into the caller's _NOTIFYINFO.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ServerNotify([In] uint dwNotifyCode, [In] [Out] ref _NOTIFYINFO pNotifyInfo);
    }
    /// <summary>
    /// IUnknown occupies slots 0 to 2, so the four repeated methods sit in slots 3 to 6 and
    /// CliConnNotify takes slot 7. Reordering them here breaks that mapping.
    /// </summary>
    [Guid("86D71466-55AD-458C-869C-AF6D8EE7E230")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClientConnectorEvents2 : IClientConnectorEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ServerShuttingDown([In] [MarshalAs(UnmanagedType.BStr)] string bstrReason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void TaskNotify([In] uint dwKey, [In] _IW_EVENT_TYPE EventType, [In] _IW_STATUS_TASK_INFO TaskInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ActionNotify([In] uint dwKey, [In] _IW_EVENT_TYPE EventType, [In] _IW_STATUS_ACTION_INFO ActionInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ServerNotify([In] uint dwNotifyCode, [In] [Out] ref _NOTIFYINFO pNotifyInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CliConnNotify([In] uint dwNotifyCode, [In] [Out] ref _NOTIFYINFO pNotifyInfo);
    }
    /// <summary>
    /// Repeats the five methods of IClientConnectorEvents2 in slots 3 to 7, so AsyncCallComplete
    /// lands in slot 8.
    /// </summary>
    [Guid("FACFC8A7-CD19-44D6-9398-1339FA654E5A")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClientConnectorEvents3 : IClientConnectorEvents2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ServerShuttingDown([In] [MarshalAs(UnmanagedType.BStr)] string bstrReason);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void TaskNotify([In] uint dwKey, [In] _IW_EVENT_TYPE EventType, [In] _IW_STATUS_TASK_INFO TaskInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ActionNotify([In] uint dwKey, [In] _IW_EVENT_TYPE EventType, [In] _IW_STATUS_ACTION_INFO ActionInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ServerNotify([In] uint dwNotifyCode, [In] [Out] ref _NOTIFYINFO pNotifyInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void CliConnNotify([In] uint dwNotifyCode, [In] [Out] ref _NOTIFYINFO pNotifyInfo);
        /// <summary>
        /// A managed implementation receives only a ref to the first of cbData bytes. Reading
        /// further bytes needs pointer access from that reference, for example via fixed or
        /// Unsafe.Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AsyncCallComplete([In] uint dwInstanceID, [In] uint cbData, [In] ref byte pData);
    }
    [Guid("E4FBC55D-F146-4126-97D1-44226B14E486")]
    [ComImport]
    [ComConversionLoss]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClientConnectorSched
    {
        /// <summary>
        /// Same argument pattern as RunAsync, with a time-zone structure passed by value between
        /// the instance ID and the size reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RunAsyncTzi([In] uint dwInstanceID, [In] _IW_TIME_ZONE_INFORMATION tziLastRun, [In] ref uint lpcbData, [In] IntPtr ppData);
    }
    /// <summary>
    /// Marked dual and dispatchable, so it can be reached through IDispatch as well as the vtable;
    /// it declares only enumeration.
    /// </summary>
    [Guid("6D860FB7-769E-4B5E-A10A-9B4ABBC35EFD")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface IColumns : IEnumerable
    {
        /// <summary>
        /// DISPID -4 is the standard DISPID_NEWENUM. The EnumeratorToEnumVariantMarshaler wraps the
        /// native IEnumVARIANT as an IEnumerator so foreach can walk the collection. FRestricted
        /// hides the member from macro languages.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
    [Guid("AEAEAA9F-215B-402D-8BEB-09E4CCA9BF62")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConfigMessageBox
    {
        /// <summary>
        /// The int result is returned directly from the native call, with no conversion applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Show([In] uint hWnd, [In] [MarshalAs(UnmanagedType.BStr)] string bstrText, [In] [MarshalAs(UnmanagedType.BStr)] string bstrCaption, [In] uint dwType);
    }
    [Guid("9367C5C1-34CD-4DC2-9498-C3BF2CB1E6A2")]
    [ComImport]
    [ComConversionLoss]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConfigTimeSQLMarkerResolver
    {
        /// <summary>
        /// The expanded statement comes back as a managed string. ppbstrParameters must address a
        /// pointer-sized slot that the callee fills, and lpdwParametersCount gives how many entries
        /// to read from the pointer stored there.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ExpandSQLStatementInConfig([In] [MarshalAs(UnmanagedType.BStr)] string bstrSrcSQLStatement, [MarshalAs(UnmanagedType.BStr)] out string pbstrDestSQLStatement, [Out] IntPtr ppbstrParameters, out uint lpdwParametersCount, [In] [MarshalAs(UnmanagedType.BStr)] string bstrPrompt, [In] uint hWndParent);
    }
    [Guid("6BDDFC34-045A-4440-A170-5B73BDD43943")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IConnectionLicensing
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetMaximumConnectionsCount(uint maximumConnectionsCount);
    }
    [Guid("837606B2-3A21-449F-B0B0-CC1B494AD09E")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICustomItemTextSupport
    {
        /// <summary>
        /// The BSTR is passed by reference, so the caller's text goes in and whatever the callee
        /// stores replaces it on return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCustomItemText([MarshalAs(UnmanagedType.BStr)] ref string pbstrText);
    }
    /// <summary>
    /// Get/set pairs keyed by a chunk ID, one pair per value kind. The Bool pair uses int, so test
    /// results against zero rather than 1. DateTime values are marshaled as OLE Automation DATEs.
    /// </summary>
    [Guid("E0735813-E988-45EF-B047-D5A6EE53FAC1")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataAccessor
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTextChunk([In] uint dwChunkID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTextChunk([In] uint dwChunkID, [In] [MarshalAs(UnmanagedType.BStr)] string bstrText);
        [MethodImpl(MethodImplOptions.InternalCall)]
        IWENTRYID GetEntryIDChunk([In] uint dwChunkID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEntryIDChunk([In] uint dwChunkID, [In] IWENTRYID eidEntryID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetBoolChunk([In] uint dwChunkID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetBoolChunk([In] uint dwChunkID, [In] int bBooleanValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        DateTime GetDateTimeChunk([In] uint dwChunkID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDateTimeChunk([In] uint dwChunkID, [In] DateTime pDate);
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetDWORDChunk([In] uint dwChunkID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDWORDChunk([In] uint dwChunkID, [In] uint lpdwValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetCLSIDChunk([In] uint dwChunkID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCLSIDChunk([In] uint dwChunkID, [In] Guid clsid);
    }
    [Guid("24F73DA7-A345-4FCD-BDE9-09C3D0615D91")]
    [ComImport]
    [ComConversionLoss]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtect
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init([In] [MarshalAs(UnmanagedType.Interface)] IStoreMain pStore);
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetID();
        /// <summary>
        /// pIn references the first of cbIn bytes. The callee writes the output buffer pointer into
        /// the slot ppOut addresses and its length into pcbOut. pbAllocated returns as a BOOL-style
        /// int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unprotect([In] uint cbIn, [In] ref byte pIn, out uint pcbOut, [Out] IntPtr ppOut, out int pbAllocated);
        /// <summary>
        /// Same buffer rules as Unprotect, with an entry ID passed ahead of the input.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Protect([In] IWENTRYID eid, [In] uint cbIn, [In] ref byte pIn, out uint pcbOut, [Out] IntPtr ppOut, out int pbAllocated);
    }
    [Guid("91321561-F7E9-4BB6-95B0-E9C0EC0E68C8")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtectBackup
    {
        /// <summary>
        /// System.Array parameters marshal as SAFEARRAYs by default. ppOut receives an array
        /// created by the callee, so the caller needs no preallocation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BackupKey([In] Guid id, [In] Array pPassword, out Array ppOut);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RestoreKey([In] Array pData, [In] Array pPassword);
    }
    [Guid("D9A1F946-BCB9-419D-94C2-239BA255FD27")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtectKeyBackup
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetID();
    }
    [Guid("5491E250-55B9-425A-A01C-C49B751BB871")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtectKeyBackupLoader
    {
        /// <summary>
        /// Takes a SAFEARRAY-marshaled array and returns a new interface reference whose GetID can
        /// then be queried.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDataProtectKeyBackup Load([In] Array pData);
    }
    [Guid("87A8BE98-D00F-45A3-95AB-79BC531B877F")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtectSettings
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEncrypt([In] int bEnabled);
    }
    [Guid("AB2FC6C5-075F-4BA7-B9E2-33FE2838FD37")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtectSetup
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PreInit();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init([In] _STORETYPE StoreType, [In] [MarshalAs(UnmanagedType.Interface)] IStoreMain pStore);
    }
    [Guid("D75316EE-503B-4AFA-B2A4-8AD4D13CCDB2")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtectStore
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetDataProtectId();
    }
    [Guid("FD5DC648-EF62-4896-A8BE-11DE3468EB22")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataProtectStoreSetup
    {
        /// <summary>
        /// Two independent byte buffers, each given as a reference to its first byte with its own
        /// count. Both arrays must be non-empty for ref arr[0] to be legal.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnableDataProtect([In] IWENTRYID eid, [In] IWENTRYID eidParent, [In] uint cbHeader, [In] ref byte pHeader, [In] uint cbData, [In] ref byte pData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DisableDataProtect([In] IWENTRYID eid, [In] uint cbHeader);
    }
    [Guid("175F3470-D641-44D7-A203-4DA14ADAD92B")]
    [ComImport]
    [ComConversionLoss]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDevModeData
    {
        /// <summary>
        /// Uses the same pointer-slot output convention as GetServerOptions; lpdwDevModeSize
        /// receives the length to read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDevMode(out uint lpdwDevModeSize, [Out] IntPtr ppDevMode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDevMode([In] uint dwDevModeSize, [In] ref byte pDevMode);
    }
    [Guid("2CEE3982-C8F7-421F-BA2F-362A0DA91C10")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDisableCallback
    {
        /// <summary>
        /// BOOL passed as int; zero and nonzero are the meaningful distinctions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DisableCallback([In] int bTrue);
    }
    [Guid("6127647D-7C3D-4877-AAF1-76680ABDB864")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComConversionLoss]
    public interface IEPAEnumerator
    {
        /// <summary>
        /// Uses the same slot convention: the callee stores an array pointer at the address in
        /// pprgAgentInfo and writes its entry count to pdwAgentCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumAgents([In] Guid guidEvProv, out uint pdwAgentCount, [Out] IntPtr pprgAgentInfo);
    }
}
