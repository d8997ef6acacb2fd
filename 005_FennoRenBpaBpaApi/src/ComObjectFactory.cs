/*
 * Creates COM objects by class ID or by type through Activator, and turns an object into a raw
 * interface pointer for interface T; that pointer carries its own COM reference, which the caller
 * must release.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class ComObjectFactory : IComObjectFactory
    {
        public object CreateObject(Guid clsid)
        {
            var obj = Activator.CreateInstance(Type.GetTypeFromCLSID(clsid));

            return obj;
        }

        public object CreateObject(Type type)
        {
            return Activator.CreateInstance(type);
        }

        public IntPtr CreatePtrForCOMObject<T>(object comObject)
        {
            return Marshal.GetComInterfaceForObject(comObject, typeof(T));
        }
    }
}
