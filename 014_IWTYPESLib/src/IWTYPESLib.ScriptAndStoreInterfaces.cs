/*
 * Declares the COM interfaces that managed code uses to drive native script-editing components,
 * store access, licensing and service control. Each interface is ComImport and IUnknown-based, so
 * casting a COM object to one of them issues QueryInterface with that interface's Guid, and every
 * call binds to a vtable slot in declaration order. Strings cross as BSTRs, which the interop
 * marshaller allocates and frees. Void methods surface a failing HRESULT as an exception. Methods
 * with a return value take that value from the native method's final out parameter.
 */
namespace IWTYPESLib
{
    using mshtml;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("4EE8ECE5-3AB1-4BF9-9252-0A8416A4E946"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScriptAssist
    {
        void Init([In] uint hWndParent, [In] uint hWndScript, [In] uint dwTop, [In] uint dwLeft);
        void Show();
        void GetHWND(out uint phWnd);
    }

    /// <summary>
    /// Members must keep their order. Reordering, inserting or removing a method shifts every later
    /// vtable slot, so calls reach the wrong native function without any error at bind time.
    /// </summary>
    [Guid("078A71EB-ED35-4611-9D6D-F627BFEF9B3B"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScriptEditControl
    {
        /// <summary>
        /// Passing a managed implementation of IScriptEditControlHost here gives the native control
        /// a COM callable wrapper, through which it can call StatusChanged back into managed code.
        /// </summary>
        void Init([In, MarshalAs(UnmanagedType.Interface)] IScriptEditControlHost pHost, [In] uint dwFlags);
        /// <summary>
        /// The rectangle goes by reference, so native code receives a pointer to the caller's
        /// tagRECT. The handle of the window it creates comes back through pulhWnd.
        /// </summary>
        void ShowUI([In] uint ulhWndParent, [In] ref tagRECT prcPosition, out uint pulhWnd);
        void SetScript([In, MarshalAs(UnmanagedType.BStr)] string strScript);
        /// <summary>
        /// The BSTR that native code returns is copied into a managed string and released by the
        /// marshaller, so the caller has nothing to free.
        /// </summary>
        void GetScript([MarshalAs(UnmanagedType.BStr)] out string pstrScript);
        void LoadFile([In, MarshalAs(UnmanagedType.BStr)] string strFileName);
        void SaveFile([In, MarshalAs(UnmanagedType.BStr)] string strFileName);
        void Cut();
        void Copy();
        void Paste();
        void Undo();
        void Redo();
        void Validate();
        /// <summary>
        /// The line index, character index and text mode all come back through out parameters, so
        /// one call gives a consistent snapshot of the three values.
        /// </summary>
        void GetStatus(out int plLineIndex, out int plCharIndex, out uint pdwTextMode);
        void GetRichEditHWND(out uint pulhWnd);
        void GetDirtyStatus(out int pbDirty);
        void Clean();
        void Dirty();
        void SetReadOnly([In] int bReadOnly);
        void SetMaxTextLen([In] int lMaxTextLen);
        /// <summary>
        /// The validation text, the line and pdwhResult come back as plain data. A failure reported
        /// in pdwhResult does not raise an exception; only a failing HRESULT from the call itself
        /// does.
        /// </summary>
        void ValidateEx([In] uint dwFlags, [MarshalAs(UnmanagedType.BStr)] out string strValidationStatus, out uint pulLine, out uint pdwhResult);
    }

    [Guid("41CB0944-F28C-4B5E-A3E5-08CADCBE24E6"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScriptEditControlHost
    {
        void StatusChanged();
    }

    [Guid("ABDF1203-032B-451F-A75C-A5823AF674F9"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScriptEditProtection
    {
        void EnableProtection(int bProtection);
        void RemoveProtection();
        void ProtectWholeLineFromTop(int lLine);
        void ProtectWholeLineFromBottom(int lLine);
    }

    [Guid("0947646D-424B-4A9D-A344-A26A17FBE2B4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IScriptEditorDlg
    {
        /// <summary>
        /// The callback is marshaled as an interface pointer, so passing null reaches native code
        /// as a null pointer rather than failing on the managed side.
        /// </summary>
        void Init([In] _SCRIPTEDITORDLGMODE sem, [In, MarshalAs(UnmanagedType.Interface)] IAPConfigCallback pAPCallback);
        void ShowUI([In] uint ulhWndParent, [In] uint dwDragSrcMask);
        void SetScript([In, MarshalAs(UnmanagedType.BStr)] string strScript);
        void GetScript([MarshalAs(UnmanagedType.BStr)] out string pstrScript);
    }

    /// <summary>
    /// Each keyword group, symbol, quote and comment category has its own Add method and Set*Style
    /// method. A style is given as a colour value plus a bold flag passed as int.
    /// </summary>
    [Guid("2A6FE21C-865F-49C3-8001-0F8762EE3075"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScriptEditorSyntaxConfig
    {
        void AddGroup1Keyword([In, MarshalAs(UnmanagedType.BStr)] string bstrKeyword);
        void AddGroup2Keyword([In, MarshalAs(UnmanagedType.BStr)] string bstrKeyword);
        void AddGroup3Keyword([In, MarshalAs(UnmanagedType.BStr)] string bstrKeyword);
        void AddGroup4Keyword([In, MarshalAs(UnmanagedType.BStr)] string bstrKeyword);
        void AddSymbol([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol);
        void AddQuotes([In, MarshalAs(UnmanagedType.BStr)] string bstrQuotes);
        void AddComments([In, MarshalAs(UnmanagedType.BStr)] string bstrComments);
        void SetGroup1Style([In] uint dwColorRef, [In] int bBold);
        void SetGroup2Style([In] uint dwColorRef, [In] int bBold);
        void SetGroup3Style([In] uint dwColorRef, [In] int bBold);
        void SetGroup4Style([In] uint dwColorRef, [In] int bBold);
        void SetSymbolStyle([In] uint dwColorRef, [In] int bBold);
        void SetQuotesStyle([In] uint dwColorRef, [In] int bBold);
        void SetCommentsStyle([In] uint dwColorRef, [In] int bBold);
        void SetNumericStyle([In] uint dwColorRef, [In] int bBold);
        void SetCaseSensitive([In] int bCaseSensitive);
        void SetFixCase([In] int bFixCase);
    }

    [Guid("DB44247C-C1B5-46EF-859A-33D363E8DAA5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IScriptEngineNotify
    {
        /// <summary>
        /// The engine arrives as a bare IUnknown mapped to object. Casting it to a specific COM
        /// interface performs a QueryInterface, which throws InvalidCastException if the engine
        /// does not support that interface.
        /// </summary>
        void NotifyScriptSystemInitComplete([In, MarshalAs(UnmanagedType.IUnknown)] object pScriptEngine);
    }

    /// <summary>
    /// Most setters here hand back the previous setting through an out parameter, so a caller can
    /// save the old value and restore it once its scoped work is done.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, Guid("0DE612FF-7828-429E-A0DF-5AA1C5E0FE36")]
    public interface IScriptSiteContext
    {
        void SetActionLogObj([In, MarshalAs(UnmanagedType.Interface)] IActionLog pActionLog, [MarshalAs(UnmanagedType.Interface)] out IActionLog ppOldActionLog);
        void RevertActionLogObj([In, MarshalAs(UnmanagedType.Interface)] IActionLog pActionLog);
        void SetExprLogDetails([In, MarshalAs(UnmanagedType.BStr)] string bstrLogDetails, [MarshalAs(UnmanagedType.BStr)] out string pbstrLogDetails);
        void SetFailLoggingMode([In] int bLogErrorAsWarning, out int lpbPrevSetting);
        void SetTaskFailOnError([In] int bTaskFailOnError, out int lpbFailOnError);
        void SetErrorHandlingMode([In] SCRIPTERRORHANDLINGMODE SCRIPTERRORHANDLINGMODE);
        void SetActionEntryID([In] IWENTRYID eidAction, out IWENTRYID peidOldAction);
        void SetScriptContext([In] SCRIPTCONTEXT ScriptCtx, out SCRIPTCONTEXT pPrevCtx);
    }

    [ComImport, Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISequentialStream
    {
        void RemoteRead(out byte pv, [In] uint cb, out uint pcbRead);
        void RemoteWrite([In] ref byte pv, [In] uint cb, out uint pcbWritten);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("C7029C30-2607-40F6-84A2-340AC516E0E4")]
    public interface IServerServiceControl
    {
        void InitSystem([In] uint dwFlags);
        void ShutdownSystem([In] uint dwReserved);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("588C612C-7BEE-4B96-9209-85ABF6048505"), TypeLibType(TypeLibTypeFlags.FDual)]
    public interface ISetCallback
    {
        /// <summary>
        /// The DispId only identifies the member for IDispatch calls. Because the interface is
        /// declared IUnknown-based, managed calls still bind by vtable slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x60010000)]
        void SetCallback([In, MarshalAs(UnmanagedType.IUnknown)] object pCallback);
    }

    [ComImport, Guid("4CDE7B0B-9487-41C5-93CE-0CC9F24E0099"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISetClientConnector
    {
        void SetClientConnector([In, MarshalAs(UnmanagedType.Interface)] IClientConnector pCliConn);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("A7EDB42F-A011-412D-A307-E3F90CE3B65D")]
    public interface ISetLicInfo
    {
        void SetLicenseKey([In, MarshalAs(UnmanagedType.BStr)] string strLicenseKey);
    }

    [ComImport, Guid("4FBE427A-6DA5-4C2D-9949-E926C6741FB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISetLicenseEntries
    {
        void SetLicenseEntries([In] uint dwEntries, [In] ref _LICENSEENTRY prgLicenses);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("83046087-11E9-4DEE-8C47-7D0F27B2736D")]
    public interface ISetVSLinkColumnDragHost
    {
        void SetVSLinkColumnDragHost([In, MarshalAs(UnmanagedType.Interface)] IVSLinkColumnDragHost pHost);
    }

    [ComImport, Guid("8BF97232-090A-44AC-AD61-2B8FA99BBB6A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStoreDBUtil
    {
        void InitStoreExcl(_STORETYPE StoreType);
        void PackStore();
    }

    [Guid("90589CD9-7E7B-4625-9156-058E891E3176"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStoreDirect
    {
        /// <summary>
        /// The type Guid is passed by value as a 16-byte struct, and the identifier of the newly
        /// created entry is returned through peid.
        /// </summary>
        void DirectCreateEntry([In] ENTRYTYPE et, [In] Guid guidType, out IWENTRYID peid);
        void DirectSaveEntry([In] IWENTRYID eid, [In] IWENTRYID eidParent, [In] uint dwUserData, [In] uint cbData, [In] ref byte pData);
        void DirectDeleteEntry([In] IWENTRYID eid);
        void DirectRecursiveDeleteEntry([In] IWENTRYID eid);
    }

    [ComImport, Guid("A4A81D7F-3638-444C-B7CB-BF240D3CB00C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStoreDisabler
    {
        void DisableStoreAccess(int bDisable);
    }

    /// <summary>
    /// Typed chunks are addressed by a numeric chunk ID. Each value kind has a matching Get and Set
    /// pair that takes the same ID.
    /// </summary>
    [Guid("E0735813-E988-45EF-B047-D5A6EE53FAC0"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStoreEntry : IDataAccessor
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTextChunk([In] uint dwChunkID);
        void SetTextChunk([In] uint dwChunkID, [In, MarshalAs(UnmanagedType.BStr)] string bstrText);
        IWENTRYID GetEntryIDChunk([In] uint dwChunkID);
        void SetEntryIDChunk([In] uint dwChunkID, [In] IWENTRYID eidEntryID);
        int GetBoolChunk([In] uint dwChunkID);
        void SetBoolChunk([In] uint dwChunkID, [In] int bBooleanValue);
        /// <summary>
        /// DateTime values are marshaled as OLE Automation dates, so the precision and range that
        /// survive the call follow that format.
        /// </summary>
        DateTime GetDateTimeChunk([In] uint dwChunkID);
        void SetDateTimeChunk([In] uint dwChunkID, [In] DateTime pDate);
        uint GetDWORDChunk([In] uint dwChunkID);
        void SetDWORDChunk([In] uint dwChunkID, [In] uint lpdwValue);
        Guid GetCLSIDChunk([In] uint dwChunkID);
        void SetCLSIDChunk([In] uint dwChunkID, [In] Guid clsid);
        IWENTRYID GetParent();
        uint GetUserData();
    }
}
