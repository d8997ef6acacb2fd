/*
 * Marshalable tool category record: a name stored inline as 256 characters, followed by a
 * priority, two icon indices and a tool priority.
 */
using System.Runtime.InteropServices;

namespace BPAClientServices.Model
{
    // structure of the API ToolCategory
    public struct TOOLCATEGORYINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;
        public uint dwPriority;
        public int dwIcon16;
        public int dwIcon32;
        public uint dwToolPriority;
    }
}
