/*
 * Declares the COM interfaces the editor uses to reach the browser's HTML document, selection,
 * ranges, events and URL security manager. A document gives its body and selection, a selection
 * gives a text or control range, and ranges and elements are read, edited and focused. Window
 * events give the pointer position and drag data. The two interfaces in the second namespace are
 * vtable based, unlike the DOM ones, and let the browser site answer a service query with its own
 * security manager.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

// Declarations of the parts of the Internet Explorer DOM (MSHTML) and URL security interfaces that
// the WYSIWYG editor (WebViewControl, MelvitoWebBrowser) calls. Windows only: the DOM comes from
// the IE WebBrowser control. The DOM interfaces are declared as dispatch interfaces holding only the
// members used, so every call goes through IDispatch and is bound by member name.
namespace MSHTML
{
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
        IHTMLSelectionObject selection { get; }
        /// <summary>
        /// Runs an editing command named by cmdID; queryCommandEnabled reports whether a command of
        /// that name can run now.
        /// </summary>
        bool execCommand(string cmdID, bool showUI, object value);
        bool queryCommandEnabled(string cmdID);
    }

    [ComImport, Guid("3050F485-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
    }

    [ComImport, Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLSelectionObject
    {
        /// <summary>
        /// Returned as a plain dispatch object because it is a text range for a text selection and
        /// a control range for a selected element; type tells which, and the caller casts to
        /// IHTMLTxtRange or IHTMLControlRange.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object createRange();
        string type { get; }
    }

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        string className { get; set; }
        IHTMLElement parentElement { get; }
        string outerHTML { get; set; }
    }

    [ComImport, Guid("3050F434-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement2
    {
        void focus();
    }

    [ComImport, Guid("3050F673-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement3
    {
        string contentEditable { get; set; }
        bool canHaveHTML { get; }
    }

    /// <summary>
    /// Declares no members, so it only serves to test or cast whether an element is a table.
    /// </summary>
    [ComImport, Guid("3050F21E-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLTable
    {
    }

    [ComImport, Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLTxtRange
    {
        string text { get; set; }
        IHTMLElement parentElement();
        void pasteHTML(string html);
        /// <summary>
        /// collapse(true) shrinks the range to its start and false to its end; moveStart and
        /// moveEnd shift the bounds by count units and return how many they moved.
        /// </summary>
        void collapse(bool start);
        int moveStart(string unit, int count);
        int moveEnd(string unit, int count);
        void select();
        bool queryCommandEnabled(string cmdID);
        bool queryCommandState(string cmdID);
    }

    [ComImport, Guid("3050F29C-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLControlRange
    {
        IHTMLElement commonParentElement();
    }

    [ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow2
    {
        IHTMLEventObj @event { get; }
    }

    [ComImport, Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEventObj
    {
        /// <summary>
        /// Setting returnValue to false cancels the browser's default action for the event; screenX
        /// and screenY give the pointer position on screen.
        /// </summary>
        object returnValue { get; set; }
        int screenX { get; }
        int screenY { get; }
    }

    [ComImport, Guid("3050F48B-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEventObj2
    {
        IHTMLDataTransfer dataTransfer { get; }
    }

    [ComImport, Guid("3050F4B3-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDataTransfer
    {
        /// <summary>
        /// Reads the dragged data in a named format, such as Text.
        /// </summary>
        object getData(string format);
    }
}

namespace ElvoRia
{
    /// <summary>The COM IServiceProvider the browser site answers for the security manager.</summary>
    [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface COMIServiceProvider
    {
        /// <summary>
        /// PreserveSig returns the HRESULT as an int instead of raising an exception, so a failure
        /// code can be passed back to the browser.
        /// </summary>
        [PreserveSig]
        int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
    }

    /// <summary>The URL security manager the browser asks before running its actions.</summary>
    [ComImport, Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface COMIInternetSecurityManager
    {
        /// <summary>
        /// Called through the vtable, so the methods must keep their native order with all eight
        /// present, even the unused ones; each returns its HRESULT as an int.
        /// </summary>
        [PreserveSig]
        int SetSecuritySite(IntPtr pSite);
        [PreserveSig]
        int GetSecuritySite(IntPtr pSite);
        [PreserveSig]
        int MapUrlToZone([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, ref uint pdwZone, uint dwFlags);
        [PreserveSig]
        int GetSecurityId([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, [MarshalAs(UnmanagedType.LPArray)] byte[] pbSecurityId, ref uint pcbSecurityId, uint dwReserved);
        /// <summary>
        /// The browser asks this whether an action on a URL is allowed, and the answer is written
        /// into the policy buffer.
        /// </summary>
        [PreserveSig]
        int ProcessUrlAction([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, uint dwAction, IntPtr pPolicy, uint cbPolicy, byte pContext, uint cbContext, uint dwFlags, uint dwReserved);
        [PreserveSig]
        int QueryCustomPolicy([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, ref Guid guidKey, ref byte ppPolicy, ref uint pcbPolicy, ref byte pContext, uint cbContext, uint dwReserved);
        [PreserveSig]
        int SetZoneMapping(uint dwZone, [MarshalAs(UnmanagedType.LPWStr)] string lpszPattern, uint dwFlags);
        [PreserveSig]
        int GetZoneMappings(uint dwZone, out IEnumString ppenumString, uint dwFlags);
    }
}
