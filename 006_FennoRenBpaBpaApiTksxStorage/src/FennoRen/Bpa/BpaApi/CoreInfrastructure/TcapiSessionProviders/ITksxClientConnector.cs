using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITksxClientConnector : global::FennoRen.Bpa.BpaApi.IUnknown, global::FennoRen.Bpa.BpaApi.ISystemVariableAccessor
    {
        void GetStore(_STORETYPE_DOMAIN StoreType, out IStoreMainDomain ppStore);
        void SetVariable(string bstrContext, string bstrVarName, object varValue);
        void GetVariable(string bstrContext, string bstrVarName, out object pVarVal);
        void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName);
        void RemoveVariable(string bstrContext, string bstrVarName);
        void RemoveAllVariables(string bstrContext);
    }
}
