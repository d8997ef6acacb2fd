/*
 * COM interface, bound by its GUID and called through IUnknown, that sets, reads, renames and
 * removes named variables grouped by a context string, and clears all variables of one context.
 */
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    [Guid("C7029C30-2607-40f6-84A2-340AC516E0E2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISVAccessor
    {
        void SetVariable(string bstrContext, string bstrVarName, object varValue);
        void GetVariable(string bstrContext, string bstrVarName, out object pVarVal);
        void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName);
        void RemoveVariable(string bstrContext, string bstrVarName);
        void RemoveAllVariables(string bstrContext);
    }
}
