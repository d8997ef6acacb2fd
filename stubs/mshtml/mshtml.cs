// Stand-in for the Microsoft.mshtml interop assembly (not served as a package): the point and
// rectangle structs that interop signatures in 014 and 033 pass.
namespace mshtml
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagPOINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}

// The HTML document and element members the admin client's help tab (032 Browser) uses to
// adjust the loaded help page: late-bound (IDispatch) interfaces, called by name.
namespace mshtml
{
    using System.Collections;
    using System.Runtime.InteropServices;

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        string innerHTML { get; set; }
        string outerHTML { get; set; }
    }

    [ComImport, Guid("3050F502-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DispHTMLAnchorElement
    {
        string outerHTML { get; set; }
    }

    [ComImport, Guid("3050F485-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocumentClass
    {
        IEnumerable getElementsByTagName(string v);
    }
}
