// Interop declarations of the server's type library that the admin client (033) calls and that
// were missing here, written from the client's calls and implementations. As in IWTYPESLib.StoreTypesAndServices.cs
// the type library is not available, so the interface GUIDs are local ones and the member lists
// hold what the callers use.
namespace IWTYPESLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Node flags an object selector provider reports.
    /// </summary>
    [Flags]
    public enum _OBJECTSELECTORNODEFLAG
    {
        OSNF_NONE = 0,
        OSNF_SIFTABLE = 0x1,
        OSNF_DRAGGABLE = 0x2,
    }

    /// <summary>
    /// How the text of a dragged selector item is built.
    /// </summary>
    [Flags]
    public enum _OBJECTSELECTORITEMFLAG
    {
        OSI_NONE = 0,
        OSI_SIMPLEPREFIX = 0x1,
        OSI_NODEMETHODNAME = 0x2,
        OSI_METHODAPPEND = 0x4,
        OSI_CUSTOMNODETEXT = 0x8,
        OSI_DISCARDTHISROOTFORDRAG = 0x10,
        OSI_SUPPRESSNODEFORSELECTION = 0x20,
    }

    public enum _OBJECTSELECTORDRAGTYPE
    {
        OSDT_NONE = 0,
    }

    /// <summary>
    /// Flags of script object members; SOF_ENUM marks a member whose children can be enumerated.
    /// </summary>
    [Flags]
    public enum SDKConstants : uint
    {
        SOF_NONE = 0,
        SOF_ENUM = 0x1,
    }

    /// <summary>
    /// What an object selector node hands over when it is dragged.
    /// </summary>
    public enum _OBJECTSELECTORDRAGSOURCETYPE
    {
        ODST_NONE = 0,
        OSDST_VARIABLE = 1,
        HK_OBJECTSELECTORTYPE_TOKENNODE = 2,
        HK_OBJECTSELECTORTYPE_METHODNODE = 3,
    }

    /// <summary>
    /// One entry of a store as OpenChildrenByParent returns it: the entry id and its data block
    /// (CoTaskMem, freed by the caller).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _STOREENTRY
    {
        public IWENTRYID eidEntry;
        public IWENTRYID eidParent;
        public uint dwUserData;
        public uint cbData;
        public IntPtr pData;
    }

    /// <summary>
    /// An agent (event provider instance) as listed to a tool: its entry, its event provider and
    /// the computer and instance names (ANSI).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct AGENTINFO
    {
        public IWENTRYID eidAgent;
        public Guid guidEvProv;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public sbyte[] szComputerName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public sbyte[] szEPAInstanceName;
    }

    /// <summary>
    /// Tree events the object selector passes to a node provider.
    /// </summary>
    public enum OSNODEEVENT
    {
        OSNE_SELECTED = 0,
        OSNE_EXPANDED = 1,
        OSNE_COLLAPSED = 2,
    }

    /// <summary>
    /// User interface flags a legacy tool reports for its configuration window.
    /// </summary>
    [Flags]
    public enum UIFLAGS
    {
        UIF_NONE = 0,
    }

    /// <summary>
    /// Kind of a step parameter's value (overlays the variant type in the parameter record).
    /// </summary>
    public enum _IIDDEF
    {
        IIDDEF_NONE = 0,
    }

    public enum _TASKVARIABLECATEGORY
    {
        TASKVARIABLECATEGORY_VARIABLE = 0,
        TASKVARIABLECATEGORY_PARAM = 1,
    }

    /// <summary>
    /// Variable type codes as the client keeps them (0 variant, 5 password, 256 data file).
    /// </summary>
    public enum _TASKVARIABLETYPE
    {
        TASKVARIABLETYPE_VARIANT = 0,
        TASKVARIABLETYPE_PASSWORD = 5,
        TASKVARIABLETYPE_DATAFILE = 256,
    }

    /// <summary>
    /// Parameter direction flags: in 1, out 2, both 3.
    /// </summary>
    [Flags]
    public enum _TASKPARAMFLAGS
    {
        TASKPARAMFLAGS_NONE = 0,
        TASKPARAMFLAGS_IN = 1,
        TASKPARAMFLAGS_OUT = 2,
    }

    [Flags]
    public enum _TASKVARIABLEOPTIONS
    {
        TASKVARIABLEOPTIONS_NONE = 0,
    }

    /// <summary>
    /// Optional extras of an object selector node provider: the drag type of the node and its
    /// drag data, and whether it may be renamed in place.
    /// </summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D001"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IObjectSelectorExtendedProvider
    {
        void GetNodeType(out _OBJECTSELECTORDRAGSOURCETYPE pType);
        void GetObjectNodeDragData(out uint pdwObjectData);
        void RequestInPlaceEdit(out int pAllowInPlaceEdit);
    }

    /// <summary>
    /// Configuration of a legacy action (step) tool.
    /// </summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D002"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAPConfig
    {
        void Init([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pCfgStore, [In, MarshalAs(UnmanagedType.Interface)] IStoreMain pLogStore, [In, MarshalAs(UnmanagedType.Interface)] IAPConfigCallback pCallback, [In] IWENTRYID eidCurrentUser, [In] int bNewTask, [In] IntPtr pOEMData, [In] uint cbOEMData);
        void SetParamInfo([In] uint dwParamCount, [In] IntPtr pParamInfo);
    }

    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D003"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAPConfig2
    {
        void GetActionIcon([In] _ICONTYPE itypIconType, [In] IntPtr phIcon);
        void NewAction([In] IWENTRYID eidTask, [In] IWENTRYID eidEntry, [In, MarshalAs(UnmanagedType.BStr)] string bstrDisplayName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In, MarshalAs(UnmanagedType.BStr)] string bstrAPName);
        void SetActionData([In] IWENTRYID eidTask, [In] IWENTRYID eidEntry, [In] uint cbData, [In] IntPtr pData);
        void GetActionData(out IWENTRYID lpeidEntry, out IWENTRYID lpeidParent, out uint pcbData, [In] IntPtr ppData);
        void ShowConfigUI([In] uint ulWndParent, [In] int bNewAction, [In] int nCmdShow, out uint lpulWnd);
        void GetOutParamInfo(out uint lpdwCount, [In] IntPtr ppParamInfo);
        void UpdateActionAttributes([In, MarshalAs(UnmanagedType.BStr)] string bstrDisplayName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In, MarshalAs(UnmanagedType.BStr)] string bstrAPName);
        void NotifyPostSave([In] uint dwFlags);
    }

    /// <summary>
    /// Configuration of a legacy event tool.
    /// </summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D004"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IEVPConfig
    {
        void Init([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pCfgStore, [In, MarshalAs(UnmanagedType.Interface)] IStoreMain pLogStore, [In, MarshalAs(UnmanagedType.Interface)] IAPConfigCallback pCallback, [In] IWENTRYID eidCurrentUser, [In] int bNewTask, [In] IntPtr pOEMData, [In] uint cbOEMData);
        void GetEvProvIcon([In] _ICONTYPE itypIconType, [In] IntPtr phIcon);
        void NewEvent([In] IWENTRYID eidTask, [In] IWENTRYID eidEntry, [In, MarshalAs(UnmanagedType.BStr)] string bstrDisplayName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In, MarshalAs(UnmanagedType.BStr)] string bstrAPName);
        void SetEventData([In] IWENTRYID eidTask, [In] IWENTRYID eidEntry, [In] uint cbData, [In] IntPtr pData);
        void GetEventData(out IWENTRYID lpeidEntry, out IWENTRYID lpeidParent, out uint pcbData, [In] IntPtr ppData);
        void ShowConfigUI([In] uint ulWndParent, [In] int bNewEvent, [In] int nCmdShow, out uint lpulWnd);
        void UpdateEventAttributes([In, MarshalAs(UnmanagedType.BStr)] string bstrDisplayName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In, MarshalAs(UnmanagedType.BStr)] string bstrEVPName);
        void NotifyPostSave([In] uint dwFlags);
    }

    /// <summary>
    /// Global (tool-wide) configuration of an action, event or memory tool.
    /// </summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D005"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAPGlobalConfig
    {
        void Init([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pCfgStore, [In, MarshalAs(UnmanagedType.Interface)] IStoreMain pLogStore, [In] IWENTRYID eidCurrentUser, [In] IWENTRYID eidCreator, [In] IntPtr pOEMData, [In] uint cbOEMData);
        void ConfigUI([In] IWENTRYID eidRoot, [In] uint ulWndParent);
        void GetGlobalIcon([In] _ICONTYPE itypIconType, [In] IntPtr phIcon);
    }

    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D006"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IEVPGlobalConfig
    {
        void Init([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pCfgStore, [In, MarshalAs(UnmanagedType.Interface)] IStoreMain pLogStore, [In] IWENTRYID eidCurrentUser, [In] IWENTRYID eidCreator, [In] IntPtr pOEMData, [In] uint cbOEMData);
        void ConfigUI([In] IWENTRYID eidRoot, [In] uint ulWndParent);
        void GetGlobalIcon([In] _ICONTYPE itypIconType, [In] IntPtr phIcon);
    }

    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D007"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IMPGlobalConfig
    {
        void Init([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pCfgStore, [In, MarshalAs(UnmanagedType.Interface)] IStoreMain pLogStore, [In] IWENTRYID eidCurrentUser, [In] IWENTRYID eidCreator, [In] IntPtr pOEMData, [In] uint cbOEMData);
        void ConfigUI([In] IWENTRYID eidRoot, [In] uint ulWndParent);
        void GetGlobalIcon([In] _ICONTYPE itypIconType, [In] IntPtr phIcon);
    }

    /// <summary>
    /// Version and module file name a tool reports about itself.
    /// </summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D008"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IQueryToolInfo
    {
        void GetToolVersionInfo([In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrVersion);
        void GetToolModuleFilename([In, Out, MarshalAs(UnmanagedType.BStr)] ref string pbstrFilename);
    }

    /// <summary>
    /// Per-user configuration page of a tool; the state tells whether the user changed anything.
    /// </summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D009"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAPUserConfig2
    {
        void ConfigUIEx(out int pState, [In] uint dwRole);
    }

    /// <summary>
    /// Vector (XAML) icons of a managed tool.
    /// </summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D00A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IBPAToolUIConfig
    {
        void GetBPAVectorIcon([In] _ICONTYPE itypIconType, [MarshalAs(UnmanagedType.BStr)] out string pbstrXaml);
    }
}
