// Object selector host extensions the admin client's object browser (032 Browser) calls when a
// node is dragged into or dropped on a legacy tool's dialog. As in IWTYPESLib.ObjectSelectorAndToolConfig.cs the type
// library is not available, so the interface GUIDs are local ones; each interface repeats its
// base's members first (COM vtable order).
using System.Runtime.InteropServices;

namespace IWTYPESLib
{
    /// <summary>Drops with the kind of the dragged node, and a pre-drag query.</summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D101"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IObjectSelectorHost2 : IObjectSelectorHost
    {
        new void OnDrag([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDrop([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
        void OnDragText([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, Out] ref mshtml.tagPOINT ppt);
        void OnDropText([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, Out] ref mshtml.tagPOINT ppt);
        void OnDropObject([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In] uint dwObjectData, [In, Out] ref mshtml.tagPOINT ppt);
        void PreDragQuery([In] _OBJECTSELECTORDRAGSOURCETYPE type, out int pAllowDrag);
    }

    /// <summary>Drops of a node's text together with its short form.</summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D102"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IObjectSelectorHost3 : IObjectSelectorHost2
    {
        new void OnDrag([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDrop([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDragText([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDropText([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDropObject([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In] uint dwObjectData, [In, Out] ref mshtml.tagPOINT ppt);
        new void PreDragQuery([In] _OBJECTSELECTORDRAGSOURCETYPE type, out int pAllowDrag);
        void OnDropTextEx([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, MarshalAs(UnmanagedType.BStr)] string bstrShortText, [In, Out] ref mshtml.tagPOINT ppt);
    }

    /// <summary>The kind of drag (virtual or OLE) the host wants.</summary>
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D103"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IObjectSelectorHost4 : IObjectSelectorHost3
    {
        new void OnDrag([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDrop([In, MarshalAs(UnmanagedType.BStr)] string bstrItemData, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDragText([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDropText([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, Out] ref mshtml.tagPOINT ppt);
        new void OnDropObject([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In] uint dwObjectData, [In, Out] ref mshtml.tagPOINT ppt);
        new void PreDragQuery([In] _OBJECTSELECTORDRAGSOURCETYPE type, out int pAllowDrag);
        new void OnDropTextEx([In] _OBJECTSELECTORDRAGSOURCETYPE type, [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In, MarshalAs(UnmanagedType.BStr)] string bstrShortText, [In, Out] ref mshtml.tagPOINT ppt);
        void QueryDragType(out _OBJECTSELECTORDRAGTYPE pDragType);
    }
}
