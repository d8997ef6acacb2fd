/*
 * Serves stores and global variables to the session layer. Each GetStore call builds a new store
 * for the requested type and initialises it with that same type before returning it. GetVariable
 * reads through a variable repository that is created only when first needed.
 */
using FennoRen.Bpa.BpaApi.TksxStorage;
using System;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal class TksxClientConnector : ITksxClientConnector
    {
        private readonly TksxStoreMainFactory _tksxStoreMainFactory;
        private readonly Lazy<ITksxVariableRepository> _variableRepository;

        public TksxClientConnector(TksxStoreMainFactory tksxStoreMainFactory, Lazy<ITksxVariableRepository> variableRepository)
        {
            _tksxStoreMainFactory = tksxStoreMainFactory;
            _variableRepository = variableRepository;
        }

        public void GetStore(_STORETYPE_DOMAIN StoreType, out IStoreMainDomain ppStore)
        {
            // InitStore runs with the same StoreType before the store is assigned to ppStore, so
            // the caller receives the store only after initialisation.
            var store = _tksxStoreMainFactory.Invoke(StoreType);
            store.InitStore(StoreType);
            ppStore = store;
        }

        public void SetVariable(string bstrContext, string bstrVarName, object varValue)
        {
        }

        public void GetVariable(string bstrContext, string bstrVarName, out object pVarVal)
        {
            // Reading Value creates the repository on the first variable read, and later reads
            // reuse that instance.
            _variableRepository.Value.GetVariable(bstrContext, bstrVarName, out pVarVal);
        }

        public void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName)
        {
        }

        public void RemoveVariable(string bstrContext, string bstrVarName)
        {
        }

        public void RemoveAllVariables(string bstrContext)
        {
        }
    }
}
