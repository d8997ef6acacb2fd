/*
 * Defines a single lookup that reads a named variable within a given context and returns its value
 * through an out parameter.
 */
using FennoRen.Bpa.BpaApi.EventProviders;
using FennoRen.Bpa.BpaApi.Providers.SessionProvider;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    interface ITksxVariableRepository
    {
        void GetVariable(string bstrContext, string bstrVarName, out object pVarVal);
    }
}
