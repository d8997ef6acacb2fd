using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A COM object handed out only as its IUnknown.
    /// </summary>
    [ComImport, Guid("00000000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IUnknown
    {
    }
}
