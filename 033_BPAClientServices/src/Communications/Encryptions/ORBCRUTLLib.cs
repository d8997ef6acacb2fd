// Interop declarations of the product's data encryption COM object (CLSID
// C0E5BCA4-FE20-45D3-96A8-D7A3DFBA4147) as the client calls it, embedded like the BPA API's copy
// of IDataCrypt3 (which lacks the decrypt call). The type library is not available: IDataCrypt's
// interface id is a local one, and the members are those the client calls, in that order.
namespace ORBCRUTLLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("7D2E8C1F-2E3B-4C7F-8D51-3F68C2B1D100")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IDataCrypt
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        string EncryptStringHex([In][MarshalAs(UnmanagedType.BStr)] string bstrString, [In][MarshalAs(UnmanagedType.BStr)] string bstrKey);
    }

    [ComImport]
    [Guid("1EA2DB92-37B6-4371-A75E-EF26C7995020")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IDataCrypt3
    {
        void EncryptString3DES([In][MarshalAs(UnmanagedType.BStr)] string bstrString, [In][MarshalAs(UnmanagedType.BStr)] string bstrKey, [MarshalAs(UnmanagedType.BStr)] out string pbstrEncryptedString);

        void DecryptString3DES([In][MarshalAs(UnmanagedType.BStr)] string bstrString, [In][MarshalAs(UnmanagedType.BStr)] string bstrKey, [MarshalAs(UnmanagedType.BStr)] out string pbstrDecryptedString);
    }
}
