/*
 * Exposes system-variable access by forwarding each call unchanged to the wrapped ISVAccessor.
 * Variables are addressed by a context string together with a variable name, and no values are
 * changed or checked on the way through.
 */
using SolutionLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class DomainSystemVariableAccessor : ISystemVariableAccessor
    {
        private readonly ISVAccessor _svAccessor;

        public DomainSystemVariableAccessor(ISVAccessor svAccessor)
        {
            _svAccessor = svAccessor;
        }

        public void GetVariable(string bstrContext, string bstrVarName, out object pVarVal)
        {
            _svAccessor.GetVariable(bstrContext, bstrVarName, out pVarVal);
        }

        /// <summary>
        /// Clears every variable in the given context in a single call.
        /// </summary>
        public void RemoveAllVariables(string bstrContext)
        {
            _svAccessor.RemoveAllVariables(bstrContext);
        }

        public void RemoveVariable(string bstrContext, string bstrVarName)
        {
            _svAccessor.RemoveVariable(bstrContext, bstrVarName);
        }

        public void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName)
        {
            _svAccessor.RenameVariable(bstrContext, bstrVarName, bstrNewVarName);
        }

        /// <summary>
        /// The value is passed as object, so its COM variant conversion happens in the wrapped
        /// accessor.
        /// </summary>
        public void SetVariable(string bstrContext, string bstrVarName, object varValue)
        {
            _svAccessor.SetVariable(bstrContext, bstrVarName, varValue);
        }
    }
}
