using System.Runtime.InteropServices;

namespace ORBCRUTLLib
{
    /// <summary>
    /// The product's data encryption COM object (CLSID C0E5BCA4-FE20-45D3-96A8-D7A3DFBA4147, the
    /// one the admin client creates), reached through IDataCrypt3.
    /// </summary>
    [ComImport]
    [Guid("1EA2DB92-37B6-4371-A75E-EF26C7995020")]
    [CoClass(typeof(DataCrypt3Class))]
    public interface DataCrypt3 : IDataCrypt3
    {
    }

    [ComImport]
    [Guid("C0E5BCA4-FE20-45D3-96A8-D7A3DFBA4147")]
    public class DataCrypt3Class
    {
    }
}
