/*
 * Interface for a component that adds its registrations to a supplied Autofac ContainerBuilder.
 */
using Autofac;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    internal interface IScopeRegistrar
    {
        void Register(ContainerBuilder builderAfterSessionCreated);
   }
}
