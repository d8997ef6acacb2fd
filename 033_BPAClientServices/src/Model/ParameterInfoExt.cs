using BPAClientServices.Interfaces.CompatibilityLayer;
using System.Runtime.InteropServices;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Sequential layout: the provider reference follows the 4-byte cbStruct at pointer alignment
    /// (byte 4 in a 32-bit process, byte 8 in a 64-bit one).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ParameterInfoExt
    {
        /// <summary>
        /// cbStruct holds the size of the structure, as interop structs usually do.
        /// </summary>
        public int cbStruct;

        public IObjectSelectorProvider_Client Provider;
    }
}
