/*
 * COM interface, bound by its GUID and based on IUnknown, whose one method returns an IStoreMain
 * for an integer store type.
 */
using IWTYPESLib;
using System.Runtime.InteropServices;

namespace BPAClientServices.Model.Containers
{
    [ComImport,
     Guid("A82786FC-C4BB-4a44-9364-3303A6A58006"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISystemStoreAccessor
    {
        void GetStore(int storetype, out IStoreMain store);
    }
}
