/*
 * Abstraction for creating COM objects by CLSID or by Type, and for getting an IntPtr for one.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IComObjectFactory
    {
        object CreateObject(Guid clsid);

        object CreateObject(Type type);

        IntPtr CreatePtrForCOMObject<T>(object comObject);
    }
}
