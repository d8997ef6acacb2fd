/*
 * Registers NamingPolicy on the Autofac ContainerBuilder as one shared INamingPolicy instance;
 * none of its other interfaces are exposed.
 */
using Autofac;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    class PolicyScopeRegistrar : IScopeRegistrar
    {
        public void Register(ContainerBuilder builderAfterSessionCreated)
        {
            builderAfterSessionCreated.RegisterType<NamingPolicy>()
                                      .As<INamingPolicy>()
                                      .SingleInstance();
        }
    }
}
