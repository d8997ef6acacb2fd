// The part of the interop declarations of the server's type library that was missing from this
// folder, written from the calls and implementations in 005, 033 and 037. The type library itself
// is not available, so the interface GUIDs below are local ones and the member lists hold what
// the callers use, in the slot order the threaded wrappers in 005 implement them.
namespace IWTYPESLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The 24-byte entry id of the server's stores: entry type, type guid and sequence number.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct IWENTRYID
    {
        /// <summary>
        /// The id is 24 bytes with no padding: this 4-byte enum at offset 0, the 16-byte Guid at 4
        /// and the uint at 20. Native code reads those offsets, so the fields must keep this order
        /// and these types.
        /// </summary>
        public ENTRYTYPE etEntryType;
        public Guid guidEntryType;
        public uint dwSeqID;
    }

    /// <summary>
    /// Entry types of the stores; the values are those of the server (see EntryScopeEnum in the
    /// BPA API contracts, which lists the same numbers), the second names are other callers' names.
    /// </summary>
    public enum ENTRYTYPE
    {
        /// <summary>
        /// These numbers cross to native code as plain 32-bit ints, so each must equal the server's
        /// value; renumbering one silently points calls at a different entry type.
        /// </summary>
        ET_USER = 0,
        ET_FOLDER = 1,
        ET_SCHEDULE = 2,
        ET_TASK = 3,
        ET_ACTION = 4,
        ET_ACTIONPROVDATA = 5,
        ET_CONDITION = 6,
        ET_FLOW = 7,
        ET_RUNTIMES = 8,
        ET_APDROOT = 9,
        ET_REPOSITORY = 10,
        ET_MEMORYENTRY = 11,
        ET_APLOGENTRY = 12,
        ET_TASKRUN = 13,
        ET_PERMISSION = 14,
        ET_SYSLOGENTRY = 15,
        ET_SYSTEM = 16,
        ET_ADDRBOOKCONT = 17,
        ET_ADDRBOOKENTRY = 18,
        ET_SECURITYLOGENTRY = 19,
        ET_SALENTRY = 20,
        ET_QUEUECONTROL = 21,
        ET_QUEUEENTRY = 22,
        ET_TRIGGERENTRY = 23,
        ET_EVENT = 24,
        ET_REPOSITORYROWDESCRIPTION = 25,
        ET_REPOSITORYROWDATA = 26,
        ET_EVENTAGENT = 27,
        ET_EPLOGENTRY = 28,
        ET_NEWTCTYPES = 29,
        ET_STRUCTVARTYPE = 30,
        ET_GLOBALROOT = 31,
        ET_GLOBALVARCFG = 32,
        ET_GLOBALFORMULACFG = 33,
        ET_GLOBALFUNCTIONCFG = 34,
        ET_RESILIENCELOGENTRY = 35,
        ET_TRANSACTIONROOT = 36,
        ET_TRANSACTION = 37,
        ET_USERGROUP = 38,
        ET_USERGROUPSROOT = 39,
        ET_STOREID = 40,
        ET_WORKFLOWROOT = 41,
        ET_WORKFLOWJOBS = 42,
        ET_WORKFLOWJOB = 43,
        ET_REPSEARCHROOT = 44,
        ET_REPSEARCH = 45,
        ET_TABLEPROFILES = 46,
        ET_TABLEPROFILE = 47,
        ET_TSDROOT = 48,
        ET_WORKFLOWCONFIGURATION = 49,
        ET_SHARED = 50,
        ET_SHAREDGROUP = 51,
        ET_SHAREDCOLLECTION = 52,
        ET_SHAREDITEM = 53,
        ET_AUDIT = 54,
        /// <summary>
        /// The numbers jump from 54 to 100 and 1001, so do not treat the enum as a dense range or
        /// loop over it by incrementing.
        /// </summary>
        ET_CUSTOM = 100,
        ET_MEMORY = 1001,
        /// <summary>
        /// int.MaxValue is the largest value the 32-bit signed enum can hold and lies far above
        /// every other member.
        /// </summary>
        ET_UNKNOWN = int.MaxValue,
        // Names other callers use for the same types.
        WE_NONE = ET_USER,
        /// <summary>
        /// Each alias shares its target's value, so a switch cannot have both as case labels
        /// (duplicate label error), and Enum.ToString on 31 may print either name.
        /// </summary>
        WE_GLOBAL_ROOT = ET_GLOBALROOT,
        BP_ENTRY_GLOBALS = ET_APDROOT,
        ENTRYTYPE_Agent = ET_EVENTAGENT,
        enRootSearches = ET_REPSEARCHROOT,
        /// <summary>
        /// Three names share 9 (ET_APDROOT, BP_ENTRY_GLOBALS, ET_REGISTRY); comparing by value
        /// treats them as one type whatever name the caller used.
        /// </summary>
        ET_REGISTRY = ET_APDROOT,
        ET_NS_OBJECT = ET_MEMORYENTRY,
        ET_CONFIG_ENTRY = ET_CUSTOM,
    }


    /// <summary>
    /// Picks which store InitStore sets up and which store GetStore returns; the second group of
    /// names are aliases with the same three values.
    /// </summary>
    public enum _STORETYPE
    {
        STORETYPE_CONFIG = 0,
        STORETYPE_LOGFILE = 1,
        STORETYPE_REPOSITORY = 2,
        StoreTypeConfig = STORETYPE_CONFIG,
        StoreTypeLog = STORETYPE_LOGFILE,
        StoreTypeRepository = STORETYPE_REPOSITORY,
    }

    /// <summary>
    /// The two halves form one 64-bit FILETIME value as ((ulong)dwHighDateTime &lt;&lt; 32) |
    /// dwLowDateTime; for example high 1 and low 5 give 4294967301. DateTime.FromFileTimeUtc takes
    /// that combined long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _FILETIME
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;
    }

    /// <summary>
    /// Eight ushorts, 16 bytes, in the Windows SYSTEMTIME order; it is embedded twice in the time
    /// zone record, so its size sets the offsets after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    /// <summary>
    /// Windows TIME_ZONE_INFORMATION layout, where Bias is in minutes and UTC = local + Bias, so
    /// Bias -60 turns 13:00 local into 12:00 UTC. Total size 4 + 64 + 16 + 4 + 64 + 16 + 4 = 172
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _IW_TIME_ZONE_INFORMATION
    {
        public int Bias;
        /// <summary>
        /// Holds 32 UTF-16 code units; text ends at the first zero. When sent to native code the
        /// array must have exactly 32 elements, otherwise marshalling throws ArgumentException.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] StandardName;
        public _SYSTEMTIME StandardDate;
        public int StandardBias;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] DaylightName;
        public _SYSTEMTIME DaylightDate;
        public int DaylightBias;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _TEXTLICENSEKEY
    {
        /// <summary>
        /// 32 single-byte characters; to read them, convert to bytes and stop at the first zero.
        /// The same exact-length rule applies as for every ByValArray here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public sbyte[] szLicenseKey;
    }

    /// <summary>
    /// Same layout as _LICENSEENTRY_DOMAIN in the BPA API.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _LICENSEENTRY
    {
        /// <summary>
        /// With Pack 4 the offsets are 0, 256, 288, 292, 548 and 552, for 560 bytes in all; reading
        /// an array of these means stepping 560 bytes per entry.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public sbyte[] szUsage;
        public _TEXTLICENSEKEY LicenseKey;
        public uint dwKeyType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public sbyte[] szDetails;
        /// <summary>
        /// A Win32-style BOOL carried as int; test it with != 0 rather than == 1.
        /// </summary>
        public int bEvalVer;
        public _FILETIME ftExpiry;
    }

    /// <summary>
    /// Four fields, 4 + 4 + 8 + 4 = 20 bytes, filled by ITSLicensing.GetLicenseDetails for one key.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _LPLICENSEDETAILS
    {
        public uint dwKeyType;
        public int bEvalVer;
        public _FILETIME ftExpiry;
        public uint dwUsers;
    }

    /// <summary>
    /// 4 × 4 + 256 + 256 = 528 bytes. DoSysTask takes it by ref in both directions, so the server
    /// can write results back into it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _SYSTASKPARAMS
    {
        public uint dwParam1;
        public uint dwParam2;
        public uint dwParam3;
        public uint dwParam4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public sbyte[] szParam5;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public sbyte[] szParam6;
    }

    /// <summary>
    /// With Pack 4 the fields sit at 0, 256, 384, 388 and 392; with the 68-byte SID that makes 460
    /// bytes. GetLockInfo fills it as an out value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    /// <summary>
    /// Lock details; same layout as LOCKINFO_DOMAIN in the BPA API.
    /// </summary>
    public struct LOCKINFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public sbyte[] szUsername;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public sbyte[] szComputerName;
        /// <summary>
        /// A 4-byte enum; see _LI_ORIGINATOR for the values that share a number.
        /// </summary>
        public _LI_ORIGINATOR LockOriginator;
        /// <summary>
        /// A Win32-style BOOL as int; read it as != 0.
        /// </summary>
        public int bUseSID;
        /// <summary>
        /// A fixed-size SID buffer; SubAuthorityCount tells how many of the 15 SubAuthority slots
        /// hold data, and the rest are padding.
        /// </summary>
        public _SIDMAX Sid;
    }

    /// <summary>
    /// Who started a lock. Tool is a lock taken by a tool from the client side (value of Client).
    /// </summary>
    public enum _LI_ORIGINATOR
    {
        /// <summary>
        /// The values are aliased: Client and Tool both equal 1, so a value read back cannot tell a
        /// tool lock from a client lock, and ToString on 1 may print any of the three names.
        /// </summary>
        LI_ORIGINATOR_SERVER = 0,
        LI_ORIGINATOR_CLIENT = 1,
        Server = 0,
        Client = 1,
        Tool = 1,
    }

    /// <summary>
    /// Six bytes making one 48-bit value with the most significant byte first, so {0,0,0,0,0,5} is
    /// 5. Without StructLayout the struct still defaults to sequential layout.
    /// </summary>
    public struct _SID_IDENTIFIER_AUTHORITY
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] Value;
    }

    /// <summary>
    /// Sequential by default: the two bytes, then the 6-byte authority at offset 2, then the uint
    /// array aligned at 8, for 8 + 15 × 4 = 68 bytes.
    /// </summary>
    public struct _SIDMAX
    {
        public byte Revision;
        public byte SubAuthorityCount;
        public _SID_IDENTIFIER_AUTHORITY IdentifierAuthority;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public uint[] SubAuthority;
    }

    /// <summary>
    /// RSLock takes this type by ref in both directions, so read it again after the call instead of
    /// assuming the requested value was kept.
    /// </summary>
    public enum RSLS_LOCKTYPE
    {
        RSLS_NONE = 0,
        RSLS_READ = 1,
        RSLS_WRITE = 2,
    }

    /// <summary>
    /// Tells StreamDataPacket which way the packets of a stream travel.
    /// </summary>
    public enum IWSTREAMTYPE
    {
        IWSTREAMTYPE_IMPORT = 0,
        IWSTREAMTYPE_EXPORT = 1,
    }

    public enum _IW_EVENT_TYPE
    {
        IW_EVENT_STARTED = 0,
        IW_EVENT_PROGRESS = 1,
        IW_EVENT_FINISHED = 2,
    }

    public enum IW_LOGEVENT_TYPE
    {
        IW_LOGEVENT_INFORMATION = 0,
        IW_LOGEVENT_WARNING = 1,
        IW_LOGEVENT_ERROR = 2,
    }

    /// <summary>
    /// 16 + 24 + 4 + 4 = 48 bytes. hResult follows the HRESULT rule: negative means failure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _IW_STATUS_TASK_INFO
    {
        public Guid guidTaskInstance;
        public IWENTRYID eidTask;
        public uint dwStatus;
        public int hResult;
    }

    /// <summary>
    /// Same 48-byte shape as the task record, with the step's entry id in place of the task's.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _IW_STATUS_ACTION_INFO
    {
        public Guid guidTaskInstance;
        public IWENTRYID eidAction;
        public uint dwStatus;
        public int hResult;
    }

    /// <summary>
    /// The 272 bytes of a server notification.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4, Size = 272)]
    public struct _NOTIFYINFO
    {
        public uint dwNotifyType;
        public IWENTRYID eidEntry;
        /// <summary>
        /// Any array sent to native code must have exactly 244 bytes, or marshalling throws.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 244)]
        public byte[] rgbData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TRPROCESSINFO
    {
        public uint dwProcessID;
        public uint dwThreadID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MAPPINGFIELDENTRY
    {
        /// <summary>
        /// Not blittable: when marshalled to native the string becomes a newly allocated BSTR,
        /// which Marshal.DestroyStructure must free after Marshal.StructureToPtr. With Pack 4 the
        /// record is 8 bytes in a 32-bit process and 12 in a 64-bit one.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrFieldName;
        /// <summary>
        /// A variant type code (VARTYPE) for the field.
        /// </summary>
        public ushort vt;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _V3ALERTOPTDLGINFO
    {
        public uint dwFlags;
        /// <summary>
        /// The parent window handle as a 32-bit value, like the other ulhWnd and ulWnd parameters
        /// in these interfaces.
        /// </summary>
        public uint ulhWndParent;
    }

    public enum SCRIPTCONTEXT
    {
        SCRIPTCONTEXT_TASK = 0,
        SCRIPTCONTEXT_STEP = 1,
    }

    public enum SCRIPTERRORHANDLINGMODE
    {
        SCRIPTERRORHANDLING_DEFAULT = 0,
        SCRIPTERRORHANDLING_RESUME = 1,
    }

    public enum _SCRIPTEDITORDLGMODE
    {
        SEM_FORMULA = 0,
        SEM_FUNCTION = 1,
        SEM_SCRIPT = 2,
    }

    public enum IMPEXP_OPERATION
    {
        ACOP_Export = 0,
        ACOP_Import = 1,
    }

    public enum DISMISS_DLG_FLAGS
    {
        DISMISS_DLG_CANCEL = 0,
        DISMISS_DLG_OK = 1,
    }

    public enum _OBJSELSTYLE
    {
        OBJSELSTYLE_DEFAULT = 0,
    }

    public enum _UISTATEMASK
    {
        UISTATE_NONE = 0,
    }

    /// <summary>
    /// Passed to the icon calls of the tool interfaces (GetActionIcon, GetEvProvIcon,
    /// GetGlobalIcon, GetBPAVectorIcon) to pick which icon they return.
    /// </summary>
    public enum _ICONTYPE
    {
        ICONTYPE_CONFIG = 0,
        ICONTYPE_GLOBAL = 1,
        ICONTYPE_HUGE = 2,
    }

    /// <summary>
    /// Calls go through the vtable in declaration order after IUnknown's three slots, so inserting,
    /// removing or reordering a member calls the wrong native method. Each method returns void: a
    /// failure HRESULT surfaces as an exception and success codes other than S_OK are not seen.
    /// </summary>
    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C001"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IStoreMain
    {
        /// <summary>
        /// Chooses the store kind this object serves; the other calls act on that store.
        /// </summary>
        void InitStore([In] _STORETYPE StoreType);
        /// <summary>
        /// Only allocates a new id for the given type and guid; the entry's data is written
        /// afterwards with SaveEntry.
        /// </summary>
        void CreateEntry([In] ENTRYTYPE etEntryType, [In] Guid guidEntryType, out IWENTRYID pEntryID);
        /// <summary>
        /// Writes cbData bytes read from lpbData; the buffer is the caller's to allocate and free,
        /// since an IntPtr is not marshalled.
        /// </summary>
        void SaveEntry([In] IWENTRYID eidEntry, [In] IWENTRYID eidParent, [In] uint dwUserData, [In] uint cbData, [In] IntPtr lpbData);
        void SaveMultipleEntries([In] uint dwEntries, [In] IntPtr prgEntries);
        /// <summary>
        /// No output here is marshalled: each IntPtr must point to caller memory of the right size,
        /// and the caller reads it with Marshal calls afterwards.
        /// </summary>
        void OpenEntry([In] IWENTRYID eidEntry, [In] IntPtr LOCKINFO, [In] IntPtr lpeidParent, [In] IntPtr lpdwUserData, [In] IntPtr lpcbData, [In] IntPtr lppbData);
        void DeleteEntry([In] IWENTRYID eidEntry);
        /// <summary>
        /// LPStr converts the lookup string to the ANSI code page, so characters outside it may not
        /// arrive unchanged.
        /// </summary>
        void LookupEntry([In] ENTRYTYPE etEntryType, [In] Guid guidEntryType, [In] uint dwStringNum, [In, MarshalAs(UnmanagedType.LPStr)] string szLookupStr, out IWENTRYID lpeidEntry);
        void FindFirstByGUID([In] Guid guidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, [In] IntPtr lppbData);
        void FindFirstByParent([In] IWENTRYID eidParent, [In] IntPtr lpetEntryType, [In] IntPtr lpguidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, [In] IntPtr lppbData);
        /// <summary>
        /// FindNext takes no handle, so it continues whichever FindFirst search this store object
        /// last started; for nested or parallel walks use the Ctx members.
        /// </summary>
        void FindNext(out IWENTRYID lpeidEntry, out uint lpcbData, [In] IntPtr lppbData);
        void UnlockEntry([In] IWENTRYID eidEntry);
        /// <summary>
        /// The marshaller builds the out LOCKINFO, creating each array at its declared length.
        /// </summary>
        void GetLockInfo([In] IWENTRYID eidEntry, out int lpbLocked, out LOCKINFO lpLockInfo);
        void BeginTrans();
        void CommitTrans();
        void RollbackTrans();
        /// <summary>
        /// Returns a context handle that CtxFindNext continues and CloseCtxHandle releases, so each
        /// open search needs its own close.
        /// </summary>
        void CtxFindFirstByGUID(out IntPtr lphCtx, [In] Guid guidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, [In] IntPtr lppbData);
        void CtxFindFirstByParent(out IntPtr lphCtx, [In] IWENTRYID eidParent, [In] IntPtr lpetEntryType, [In] IntPtr lpguidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, [In] IntPtr lppbData);
        void CtxFindNext([In] IntPtr hCtx, out IWENTRYID lpeidEntry, out uint lpcbData, [In] IntPtr lppbData);
        void CloseCtxHandle([In] IntPtr hCtx);
        void CtxLookupEntry(out IntPtr lphCtx, [In] ENTRYTYPE etEntryType, [In] Guid guidEntryType, [In] uint dwStringNum, [In, MarshalAs(UnmanagedType.LPStr)] string szLookupStr, out IWENTRYID lpeidEntry);
        void CtxLookupByParent(out IntPtr lphCtx, [In] IWENTRYID eidParent, [In] ENTRYTYPE etEntryType, [In] Guid guidEntryType, [In] uint dwStringNum, [In, MarshalAs(UnmanagedType.LPStr)] string szLookupStr, out IWENTRYID lpeidEntry);
        void CtxLookupNextEntry([In] IntPtr hCtx, out IWENTRYID lpeidEntry);
        /// <summary>
        /// Type and guid go in as filters and may come back changed. With Pack 4 each _STOREENTRY
        /// is 60 bytes in a 32-bit process and 64 in a 64-bit one; step through the returned array
        /// by Marshal.SizeOf.
        /// </summary>
        void OpenChildrenByParent([In] IWENTRYID eidParent, [In, Out] ref ENTRYTYPE lpetEntryType, [In, Out] ref Guid lpguidEntryType, out uint lpdwEntries, [In] IntPtr pprgEntries);
        void RecursiveDelete([In] IWENTRYID eidParent, [In] IntPtr lpetEntryType, [In] IntPtr lpguidEntryType);
        void IsChildEntry([In] IWENTRYID eidParent, [In] IWENTRYID eidEntry);
        /// <summary>
        /// IWENTRYID is blittable, so passing ref ids[0] pins the array and hands over the address
        /// of the first of dwEntries contiguous ids.
        /// </summary>
        void OpenMultipleEntries([In] uint dwEntries, [In] ref IWENTRYID prgEntryIDs, [In] IntPtr pprgEntries);
    }

    [Guid("E4FBC55D-F146-4126-97D1-44226B14E483"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComConversionLoss]
    public interface IClientConnector
    {
        /// <summary>
        /// Both logon calls return the logged-on user's entry id, an IWENTRYID like every other
        /// entry id here.
        /// </summary>
        void Logon([In, MarshalAs(UnmanagedType.BStr)] string strServer, out IWENTRYID peidUserEntry);
        void LogonAsUser([In, MarshalAs(UnmanagedType.BStr)] string strServer, [In, MarshalAs(UnmanagedType.BStr)] string strUserName, [In, MarshalAs(UnmanagedType.BStr)] string strPassword, [In, MarshalAs(UnmanagedType.BStr)] string strDomain, out IWENTRYID peidUserEntry);
        void GetWindowsUser([MarshalAs(UnmanagedType.BStr)] out string strUserName, [MarshalAs(UnmanagedType.BStr)] out string strDomain);
        void GetSessionID(out uint pdwSessionID);
        /// <summary>
        /// The store comes back already typed for the requested _STORETYPE.
        /// </summary>
        void GetStore([In] _STORETYPE StoreType, [MarshalAs(UnmanagedType.Interface)] out IStoreMain ppStore);
        /// <summary>
        /// The IntPtr is passed by value, so the server can only write through it into memory the
        /// caller points it at; the caller reads the result from there.
        /// </summary>
        void RequestStatusList([In] uint dwReserved1, out uint pdwSlots, out uint pdwStructs, [Out] IntPtr ppStatusEntries);
        void RequestServerTime([In] uint dwReserved1, out _FILETIME pSystemTime, out _FILETIME pLocalTime, out _IW_TIME_ZONE_INFORMATION pTzi);
        void NamedLogon([In, MarshalAs(UnmanagedType.BStr)] string strServer, [In, MarshalAs(UnmanagedType.BStr)] string strUserName, [In, MarshalAs(UnmanagedType.BStr)] string strPassword, out IWENTRYID peidUserEntry);
        /// <summary>
        /// Takes a Guid like the guidTaskInstance field of the status records.
        /// </summary>
        void TerminateTask([In] Guid guidTaskInstance);
        void GetMainLicense(out _LICENSEENTRY pLicInfo);
        void GetServerOptions(out uint pcbData, [Out] IntPtr ppbData);
        /// <summary>
        /// Pass ref buffer[0] of a cbData-long byte array; a zero-length array makes buffer[0]
        /// throw IndexOutOfRangeException before the call.
        /// </summary>
        void SetServerOptions([In] uint cbData, [In] ref byte pbData);
        /// <summary>
        /// The record holds arrays, so it is copied both ways rather than pinned; both strings must
        /// be exactly 256 elements.
        /// </summary>
        void DoSysTask([In] uint dwSysTaskCmd, [In, Out] ref _SYSTASKPARAMS pParams);
        void GetLoggedOnUsers(out uint pdwUsers, [Out] IntPtr pprgEntries);
    }

    /// <summary>
    /// A [ComImport] interface gets vtable slots only from the members it declares itself, so the
    /// 14 base members are declared again first; that places GetTaskID at slot 17, counting
    /// IUnknown's three.
    /// </summary>
    [Guid("E4FBC55D-F146-4126-97D1-44226B14E484"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComConversionLoss]
    public interface IClientConnector2 : IClientConnector
    {
        new void Logon([In, MarshalAs(UnmanagedType.BStr)] string strServer, out IWENTRYID peidUserEntry);
        new void LogonAsUser([In, MarshalAs(UnmanagedType.BStr)] string strServer, [In, MarshalAs(UnmanagedType.BStr)] string strUserName, [In, MarshalAs(UnmanagedType.BStr)] string strPassword, [In, MarshalAs(UnmanagedType.BStr)] string strDomain, out IWENTRYID peidUserEntry);
        new void GetWindowsUser([MarshalAs(UnmanagedType.BStr)] out string strUserName, [MarshalAs(UnmanagedType.BStr)] out string strDomain);
        new void GetSessionID(out uint pdwSessionID);
        new void GetStore([In] _STORETYPE StoreType, [MarshalAs(UnmanagedType.Interface)] out IStoreMain ppStore);
        new void RequestStatusList([In] uint dwReserved1, out uint pdwSlots, out uint pdwStructs, [Out] IntPtr ppStatusEntries);
        new void RequestServerTime([In] uint dwReserved1, out _FILETIME pSystemTime, out _FILETIME pLocalTime, out _IW_TIME_ZONE_INFORMATION pTzi);
        new void NamedLogon([In, MarshalAs(UnmanagedType.BStr)] string strServer, [In, MarshalAs(UnmanagedType.BStr)] string strUserName, [In, MarshalAs(UnmanagedType.BStr)] string strPassword, out IWENTRYID peidUserEntry);
        new void TerminateTask([In] Guid guidTaskInstance);
        new void GetMainLicense(out _LICENSEENTRY pLicInfo);
        new void GetServerOptions(out uint pcbData, [Out] IntPtr ppbData);
        new void SetServerOptions([In] uint cbData, [In] ref byte pbData);
        new void DoSysTask([In] uint dwSysTaskCmd, [In, Out] ref _SYSTASKPARAMS pParams);
        new void GetLoggedOnUsers(out uint pdwUsers, [Out] IntPtr pprgEntries);
        /// <summary>
        /// The id it returns is what ScheduleNow takes.
        /// </summary>
        void GetTaskID([In, MarshalAs(UnmanagedType.BStr)] string strTaskPath, out int plTaskID);
        void ScheduleNow([In] int lTaskID);
        void RunSync([In] ref uint lpcbData, [In] IntPtr ppData);
        void RunAsync([In] uint dwInstanceID, [In] ref uint lpcbData, [In] IntPtr ppData);
        void QueueTask([In] ref uint lpcbData, IntPtr ppData);
        void DoSysTaskEx([In] uint dwSysTaskCmd, [In] ref uint lpcbData, IntPtr ppData);
        /// <summary>
        /// A stream goes in numbered packets carrying the same total each time; for example 100000
        /// bytes sent in 32768-byte packets take four calls, the last with cbPacketData 1696.
        /// </summary>
        void StreamDataPacket([In] IWSTREAMTYPE StreamType, [In] uint dwPacketNo, [In] uint cbTotalDataSize, [In] uint cbPacketData, [In] ref byte pPacketData);
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C002"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComConversionLoss]
    public interface ITSLicensing
    {
        /// <summary>
        /// License keys pass as BSTR text; GetLicenseDetails fills the 20-byte _LPLICENSEDETAILS
        /// for one key.
        /// </summary>
        void UpgradeMainKey([In, MarshalAs(UnmanagedType.BStr)] string bstrKey);
        void AddProductKey([In, MarshalAs(UnmanagedType.BStr)] string bstrKey);
        void DelProductKey([In, MarshalAs(UnmanagedType.BStr)] string bstrKey);
        void EnumProductLicenseEntries(out uint lpdwEntries, [Out] IntPtr pprgLicenses);
        void GetLicenseDetails([In, MarshalAs(UnmanagedType.BStr)] string bstrKey, out _LPLICENSEDETAILS pLicDetails);
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C003"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IRSLockingSys
    {
        /// <summary>
        /// bRow is a Win32-style BOOL. Besides the lock on the entry, the call reports its parent's
        /// type and the parent's lock type as outputs.
        /// </summary>
        void RSLock([In] IWENTRYID eidEntry, [In] int bRow, [In, Out] ref RSLS_LOCKTYPE prsLockType, out ENTRYTYPE pParentType, out RSLS_LOCKTYPE prsParentLockType);
        void RSUnLock([In] IWENTRYID eidEntry);
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C004"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IEPARegistrar
    {
        /// <summary>
        /// Returns the new agent's entry id; UnRegisterAgent takes that id and gives back the
        /// instance and computer names, the same pair AGENTINFO carries.
        /// </summary>
        void RegisterAgent([In] Guid guidEvProv, [In, MarshalAs(UnmanagedType.BStr)] string strEPAInstanceName, [In, MarshalAs(UnmanagedType.BStr)] string strComputerName, out IWENTRYID lpeidAgent, [MarshalAs(UnmanagedType.BStr)] out string pbstrUsername, [MarshalAs(UnmanagedType.BStr)] out string pbstrPassword);
        void UnRegisterAgent([In] IWENTRYID eidAgent, [MarshalAs(UnmanagedType.BStr)] out string pbstrEPAInstanceName, [MarshalAs(UnmanagedType.BStr)] out string pbstrComputerName);
    }

    /// <summary>
    /// The host's callback given to IAPConfig.Init, IEVPConfig.Init and IAPConfigServices.Init; the
    /// tool uses it to reach the client connector, the task's names and parameters, and the host's
    /// window state.
    /// </summary>
    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C005"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComConversionLoss]
    public interface IAPConfigCallback
    {
        void GetClientConnector([MarshalAs(UnmanagedType.Interface)] out IClientConnector ppClientConnector);
        void GetUserEntryID(out IWENTRYID peidUser);
        void GetTaskID(out uint pdwID);
        void GetTaskName([MarshalAs(UnmanagedType.BStr)] out string pbstr);
        void GetFolderName([MarshalAs(UnmanagedType.BStr)] out string pbstr);
        void GetServerName([MarshalAs(UnmanagedType.BStr)] out string pbstr);
        void GetActionName([In] IWENTRYID eidAction, [MarshalAs(UnmanagedType.BStr)] out string pbstrActionName);
        /// <summary>
        /// The name is passed by ref, so the host can return an altered name together with
        /// lpbValid.
        /// </summary>
        void ValidateNameUI([In] uint ulWnd, [In] IWENTRYID eidAction, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string strActionName, out int lpbValid);
        void GetStandardActionProps([In, MarshalAs(UnmanagedType.BStr)] string bstrActionName, [In] IWENTRYID eidAction, [In] uint dwStartCustomPropCount, [In] uint dwEndCustomPropCount, out uint lpdwNumPropEntries, [Out] IntPtr ppParam, out uint lpdwNumStandardProps);
        void GetActionPropIcon([In] ushort vt, out uint lpdwhIcon);
        void GetActionMethodIconResource([In] uint dwResId, out uint pdwhIcon);
        void GetTaskParameters(out uint pdwCount, [Out] IntPtr pprgParams);
        void GetTaskVariables(out uint pdwCount, [Out] IntPtr pprgParams);
        void GetParamInfo(out uint lpdwCount, [Out] IntPtr ppParamInfo);
        void GetGlobalOptionsData(out uint pcbData, [Out] IntPtr ppbData);
        void GetOEMString([In, MarshalAs(UnmanagedType.BStr)] string bstrType, [MarshalAs(UnmanagedType.BStr)] out string pbstrVal);
        void GetRepositoryStore([MarshalAs(UnmanagedType.Interface)] out IStoreMain ppReposStore);
        void GetAPDRoot([In] Guid guidGlobal, out IWENTRYID lpeid, [In] IntPtr lpcbData, [In] IntPtr lppData);
        void GetProviderUnk([In] IWENTRYID eidEntry, [In] Guid iid, [In] IntPtr ppUnk);
        void RequestServerTime([In] uint dwReserved1, [In] IntPtr pSystemTime, [In] IntPtr pLocalTime, [In] IntPtr pTzi);
        void EnableMainWnd([In] int bEnable, [In] uint dwFlags);
        void GetActiveDialoghWnd(out uint pulhWndDialog);
        /// <summary>
        /// Returns the previous dialog handle, which a caller can pass back later to restore it.
        /// </summary>
        void SetActiveDialoghWnd([In] uint ulhWndDialog, out uint pulhWndDialogPrevious);
        void OnDismissDialog([In] IWENTRYID eidEntry, [In] DISMISS_DLG_FLAGS DlgFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrDisplayName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription);
    }

    /// <summary>
    /// Repeats the 24 base members in order for the same vtable reason as IClientConnector2, which
    /// puts CreateThisStepMethodObjects at slot 27 and GetObjectSelectorObject at 28.
    /// </summary>
    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C006"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComConversionLoss]
    public interface IAPConfigCallback2 : IAPConfigCallback
    {
        new void GetClientConnector([MarshalAs(UnmanagedType.Interface)] out IClientConnector ppClientConnector);
        new void GetUserEntryID(out IWENTRYID peidUser);
        new void GetTaskID(out uint pdwID);
        new void GetTaskName([MarshalAs(UnmanagedType.BStr)] out string pbstr);
        new void GetFolderName([MarshalAs(UnmanagedType.BStr)] out string pbstr);
        new void GetServerName([MarshalAs(UnmanagedType.BStr)] out string pbstr);
        new void GetActionName([In] IWENTRYID eidAction, [MarshalAs(UnmanagedType.BStr)] out string pbstrActionName);
        new void ValidateNameUI([In] uint ulWnd, [In] IWENTRYID eidAction, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string strActionName, out int lpbValid);
        new void GetStandardActionProps([In, MarshalAs(UnmanagedType.BStr)] string bstrActionName, [In] IWENTRYID eidAction, [In] uint dwStartCustomPropCount, [In] uint dwEndCustomPropCount, out uint lpdwNumPropEntries, [Out] IntPtr ppParam, out uint lpdwNumStandardProps);
        new void GetActionPropIcon([In] ushort vt, out uint lpdwhIcon);
        new void GetActionMethodIconResource([In] uint dwResId, out uint pdwhIcon);
        new void GetTaskParameters(out uint pdwCount, [Out] IntPtr pprgParams);
        new void GetTaskVariables(out uint pdwCount, [Out] IntPtr pprgParams);
        new void GetParamInfo(out uint lpdwCount, [Out] IntPtr ppParamInfo);
        new void GetGlobalOptionsData(out uint pcbData, [Out] IntPtr ppbData);
        new void GetOEMString([In, MarshalAs(UnmanagedType.BStr)] string bstrType, [MarshalAs(UnmanagedType.BStr)] out string pbstrVal);
        new void GetRepositoryStore([MarshalAs(UnmanagedType.Interface)] out IStoreMain ppReposStore);
        new void GetAPDRoot([In] Guid guidGlobal, out IWENTRYID lpeid, [In] IntPtr lpcbData, [In] IntPtr lppData);
        new void GetProviderUnk([In] IWENTRYID eidEntry, [In] Guid iid, [In] IntPtr ppUnk);
        new void RequestServerTime([In] uint dwReserved1, [In] IntPtr pSystemTime, [In] IntPtr pLocalTime, [In] IntPtr pTzi);
        new void EnableMainWnd([In] int bEnable, [In] uint dwFlags);
        new void GetActiveDialoghWnd(out uint pulhWndDialog);
        new void SetActiveDialoghWnd([In] uint ulhWndDialog, out uint pulhWndDialogPrevious);
        new void OnDismissDialog([In] IWENTRYID eidEntry, [In] DISMISS_DLG_FLAGS DlgFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrDisplayName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription);
        void CreateThisStepMethodObjects(out uint pdwObjectCount, [In] IntPtr prgpMethodNodes);
        /// <summary>
        /// Hands out the IObjectSelector2 the tool can Init with its own IObjectSelectorHost.
        /// </summary>
        void GetObjectSelectorObject([MarshalAs(UnmanagedType.Interface)] out IObjectSelector2 pObjectSelector);
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C007"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComConversionLoss]
    public interface IAPImportExportCallback
    {
        /// <summary>
        /// Maps an entry id from exported data to the id it receives in the target store;
        /// GetImpExpData receives this callback for that purpose.
        /// </summary>
        void GetNewEntryID([In] IWENTRYID eidOld, out IWENTRYID peidNew);
        void GetAPDRoot([In] Guid guidGlobal, out IWENTRYID lpeid, [In] IntPtr lpcbData, [In] IntPtr lppData);
    }

    /// <summary>
    /// Set-up and action data of a step's configuration object.
    /// </summary>
    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C008"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAPConfigServices
    {
        /// <summary>
        /// Arrays in COM interface methods without MarshalAs travel as SAFEARRAYs, so rgbReserved,
        /// and rgbData in the next calls, cross as SAFEARRAYs of bytes rather than raw pointers.
        /// </summary>
        void Init([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pConfigStore, [In, MarshalAs(UnmanagedType.Interface)] IStoreMain pLogStore, [In, MarshalAs(UnmanagedType.Interface)] IAPConfigCallback pCallback, [In] IWENTRYID eidAPDRoot, [In] int bNewAction, [In] byte[] rgbReserved);
        void SetActionData([In] IWENTRYID eidTask, [In] IWENTRYID eidAction, [In] byte[] rgbData);
        /// <summary>
        /// Both ids are passed in and may be replaced on return; the data comes back as a new
        /// managed byte array.
        /// </summary>
        byte[] GetActionData([In, Out] ref IWENTRYID peidTask, [In, Out] ref IWENTRYID peidAction);
        /// <summary>
        /// varReserved crosses as a VARIANT.
        /// </summary>
        void UpdateActionAttributes([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In] object varReserved);
        /// <summary>Whether the step configured by the last SetActionData has output parameters.</summary>
        bool HasOutput();
        /// <summary>The step's selected input parameters, as packed ParameterMap records.</summary>
        byte[] GetSelectedInParams();
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C009"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAPImportExportServices
    {
        /// <summary>
        /// The operation picks export or import; the bytes go in and the converted bytes come out,
        /// with the callback mapping entry ids.
        /// </summary>
        byte[] GetImpExpData([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pConfigStore, [In] IMPEXP_OPERATION operation, [In] byte[] rgbData, [In, MarshalAs(UnmanagedType.Interface)] IAPImportExportCallback pCallback);
    }

    /// <summary>
    /// Declares no members, so nothing can be called through it; it only identifies a provider, as
    /// in AddRootProvider, AddNewNodeBranch and UpdateNode.
    /// </summary>
    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C00A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IObjectSelectorProvider
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C00B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IObjectSelectorHost
    {
        /// <summary>
        /// The point goes by reference in both directions, so the host may change it before the
        /// call returns.
        /// </summary>
        void OnDrag([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
        void OnDrop([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C00C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComConversionLoss]
    public interface IObjectSelector2
    {
        /// <summary>
        /// Init ties the selector to a host and a parent window; the display calls act on the
        /// window set up here.
        /// </summary>
        void Init([In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorHost pHost, [In] uint ulhWndParent);
        void Show();
        void Hide();
        void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string bstrTitle);
        void Enable();
        void Disable();
        void ShowDragIcon([In] int bShow);
        /// <summary>
        /// The id returned here is the one RemoveRootProvider takes.
        /// </summary>
        void AddRootProvider([In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorProvider pProvider, out uint lpdwID);
        void RemoveRootProvider([In] uint dwID);
        void Refresh([In] uint dwReserved1);
        void SetPosition([In] uint dwx, [In] uint dwy, [In] uint dwcx, [In] uint dwcy, [In] uint dwFlags);
        void GetHWND(out uint phWnd);
        void AlignWithWindow([In] uint ulhWnd);
        void UnloadObjSel();
        void SetStyle([In] _OBJSELSTYLE style);
        void AddNewNodeBranch([In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorProvider pParentProvider, [In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorProvider pProvider);
        void RemoveNodeBranch([In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorProvider pProvider);
        void UpdateNode([In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorProvider pProvider, [In] int bRebuildChildren);
        void DeleteNode([In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorProvider pProvider);
        void SetUIStateBit([In] _UISTATEMASK uisUiState, [In] int bSet);
        void GetUIStateBit([In] _UISTATEMASK uisUiState, out int pbIsSet);
        void GetCurrentActiveWindow([In, Out] ref uint lpdwWnd);
        void SetTaskEditorHWND([In] uint ulhWnd);
        void SetToolboxHWND([In] uint ulhWnd);
        void GetPinState(out int pbPinned);
        void GetCollapseState(out int pbCollapse);
        void SetCollapseState([In] int bCollapse);
        void RegisterHWND([In] uint ulhWnd);
        void UnregisterHWND([In] uint ulhWnd);
        /// <summary>
        /// The IntPtr is passed by value, so the caller supplies the location the count of handles
        /// is written into and reads it afterwards.
        /// </summary>
        void GetRegisteredHWNDs(out uint pdwCount, [In] IntPtr pprghWnd);
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C00D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IObjectSelectorVisibilityMonitor
    {
        /// <summary>
        /// The previous host comes back as a raw interface pointer; Marshal.GetObjectForIUnknown
        /// turns it into a callable object.
        /// </summary>
        void ChangeHost([In, MarshalAs(UnmanagedType.Interface)] IObjectSelectorHost pHost, [In, Out] ref IntPtr ppHostPrevious);
    }

    /// <summary>
    /// These interfaces declare no members: they serve only as typed references and QueryInterface
    /// targets.
    /// </summary>
    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C00E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IActionLog
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C00F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IV3RepositryServices
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C010"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IVSLinkColumnDragHost
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C011"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface ITaskMapUIHost
    {
    }

    /// <summary>
    /// FDual with FDispatchable marks a dual interface, reachable both through its vtable and
    /// through IDispatch by scripts; it declares no members of its own.
    /// </summary>
    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C012"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface ITask
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C013"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface ITCVariables
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C014"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface ITCFormulas
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C015"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface Actions
    {
    }

    [Guid("6C1F7B0E-1D2A-4B6E-9C40-2E57B1A0C016"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface Columns : IColumns
    {
    }
}
