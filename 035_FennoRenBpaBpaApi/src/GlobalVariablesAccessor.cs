/*
 * Fixes the context of VariablesAccessorBase to "Global", so every get, set, rename or remove
 * targets that one context.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalVariablesAccessor : VariablesAccessorBase, IGlobalVariablesAccessor
    {
        const string CONTEXT = "Global";
        public GlobalVariablesAccessor(ISystemVariableAccessor isvAccessor) 
            :base(CONTEXT, isvAccessor)
        { }
    }
}
