/*
 * Assembles a function's parameter collection and body from injected factories and exposes both.
 * The body factory receives the same collection instance along with the owner's name and full-text
 * delegates, so body and parameter list work on one shared collection.
 */
using System;
using System.Diagnostics.PerformanceData;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class FunctionCommon : IFunctionCommon
    {
        private readonly IFunctionParameterCollectionManager _parameterCollection;
        private readonly IFunctionBody _functionBody;

        public FunctionCommon(
            ParameterCollectionFactory parameterCollectionFactory, 
            FunctionBodyFactory functionBodyFactory,
            Func<string> getName, 
            Func<string> getFullBody, 
            Action<string> setFullBody,
            Func<IFunctionParameters> paramatersProvider
            )
        {
            // Must be created first, because the body factory on the next line takes this
            // collection.
            _parameterCollection = parameterCollectionFactory(paramatersProvider);
            _functionBody = functionBodyFactory(getName, getFullBody, setFullBody, _parameterCollection);
        }

        public IFunctionParameterCollection Parameters => _parameterCollection;

        public IFunctionBody Body => _functionBody;
    }

}
