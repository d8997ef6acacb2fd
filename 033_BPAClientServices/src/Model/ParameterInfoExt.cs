using BPAClientServices.Interfaces.CompatibilityLayer;
using System.Runtime.InteropServices;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Explicit layout: the provider reference sits at byte 4, directly after the 4-byte cbStruct.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ParameterInfoExt
    {
        /// <summary>
        /// cbStruct holds the size of the structure, as interop structs usually do.
        /// </summary>
        [FieldOffset(0)]
        public int cbStruct;

        [FieldOffset(4)]
        public IObjectSelectorProvider_Client Provider;
    }
}
