/*
 * COM-imported interface matched by GUID and, through TypeIdentifier, treated as equivalent to
 * matching declarations; its one method takes a string and key and returns the encrypted string,
 * all as BSTRs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ORBCRUTLLib
{
    // IDataCrypt3 Interface
    [ComImport]
    [Guid("1EA2DB92-37B6-4371-A75E-EF26C7995020")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IDataCrypt3
    {
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EncryptString3DES([In][MarshalAs(UnmanagedType.BStr)] string bstrString, [In][MarshalAs(UnmanagedType.BStr)] string bstrKey, [MarshalAs(UnmanagedType.BStr)] out string pbstrEncryptedString);
    }
}
