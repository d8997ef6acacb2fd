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
