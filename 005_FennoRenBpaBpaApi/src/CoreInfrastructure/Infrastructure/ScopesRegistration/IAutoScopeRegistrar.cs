/*
 * Interface for a component that registers types through a TypeRegistrarWithPolicy it is handed.
 */
using Autofac;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    internal interface IAutoScopeRegistrar
    {
        void Register(TypeRegistrarWithPolicy registrar);
    }
}
