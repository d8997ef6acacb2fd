/*
 * Lists the methods the current step offers in the object selector and turns such a list into an
 * unmanaged array of COM provider interface pointers. Each element becomes a
 * GenericSelectorProvider with the same flags, exposed through the IObjectSelectorProvider_Client
 * interface. The caller owns the returned buffer and the references it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using IWTYPESLib;
using BPAClientServices.Interfaces.CompatibilityLayer;

#nullable enable

namespace BPAClientServices.Model.Containers.Script
{
    /// <summary>
    /// Extensions for <see cref="ThisStepMethod"/>
    /// </summary>
    public static class ThisStepMethodsExtensions
    {
        /// <summary>
        /// Returns an interface pointer holding one reference for the caller: QueryInterface adds
        /// it, and the following Release balances the reference taken by GetIUnknownForObject.
        /// </summary>
        private static IntPtr CreateObjSelProv(string name, _OBJECTSELECTORDRAGSOURCETYPE type)
        {
            // Passed unchanged to every provider and returned by its GetFlags.
            const uint flags = 195;

            Guid oGuidType = typeof(IObjectSelectorProvider_Client).GUID;

            // Get the IUnknown of a new provider
            IntPtr pUnkProvider = Marshal.GetIUnknownForObject(new GenericSelectorProvider(name, flags, type));

            // Get the interface type we need
            Marshal.QueryInterface(pUnkProvider, ref oGuidType,
            out IntPtr pIntProvider);

            // Release the initial IUnknown returned from GetIUnknownForObject().
            Marshal.Release(pUnkProvider);

            // Return the desired IObjectSelectorProvider_Client interface instance
            return pIntProvider;
        }
        
        /// <summary>
        /// Allocates IntPtr.Size bytes per method with CoTaskMem; for example, four methods in a
        /// 64-bit process need 32 bytes, and every element must be non-null.
        /// </summary>
        public static IntPtr Allocate(this IReadOnlyCollection<ThisStepMethod?> methods)
        {
            IntPtr pArray = Marshal.AllocCoTaskMem(IntPtr.Size * methods.Count);

            try
            {
                IntPtr curr = pArray;

                foreach (var thisStepMethod in methods)
                {
                    Marshal.WriteIntPtr(curr, CreateObjSelProv(thisStepMethod!.Name, thisStepMethod.Type));
                    // Moves to the next pointer slot so the entries are stored in the order the
                    // collection enumerates them.
                    curr += IntPtr.Size;
                }

                return pArray;
            }
            catch
            {
                // Frees only the array buffer before rethrowing.
                Marshal.FreeCoTaskMem(pArray);
                throw;
            }
        }
    }
    
    /// <summary>
    /// Name and drag-source type of one selector entry.
    /// </summary>
    public class ThisStepMethod
    {
        public readonly string Name;
        public readonly _OBJECTSELECTORDRAGSOURCETYPE Type;

        public ThisStepMethod(string name, _OBJECTSELECTORDRAGSOURCETYPE type)
        {
            Name = name;
            Type = type;
        }
    }

    /// <summary>
    /// Run is offered as a method node and the three log calls as token nodes.
    /// </summary>
    public static class ThisStep
    {
        /// <summary>
        /// All supported methods of This Step instance
        /// </summary>
        public static IReadOnlyCollection<ThisStepMethod?> Methods =
            new[]
            {
                new ThisStepMethod("Run", _OBJECTSELECTORDRAGSOURCETYPE.HK_OBJECTSELECTORTYPE_METHODNODE),
                new ThisStepMethod("LogInfo", _OBJECTSELECTORDRAGSOURCETYPE.HK_OBJECTSELECTORTYPE_TOKENNODE),
                new ThisStepMethod("LogWarning", _OBJECTSELECTORDRAGSOURCETYPE.HK_OBJECTSELECTORTYPE_TOKENNODE),
                new ThisStepMethod("LogError", _OBJECTSELECTORDRAGSOURCETYPE.HK_OBJECTSELECTORTYPE_TOKENNODE)
            };
    }
}
