/*
 * Registers five provider types on the Autofac ContainerBuilder, each exposed through all its
 * implemented interfaces and marked SingleInstance, so one instance of each is shared for the
 * container's lifetime.
 */
using Autofac;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    class ProviderScopeRegistrar : IScopeRegistrar
    {
        public void Register(ContainerBuilder builderAfterSessionCreated)
        {
            builderAfterSessionCreated.RegisterType<ProvidersRoot>()
                                      .AsImplementedInterfaces()
                                      .SingleInstance();
            builderAfterSessionCreated.RegisterType<TypeInfoProviderLocator>()
                                      .AsImplementedInterfaces()
                                      .SingleInstance();
            // Suppose the three type-info providers share an interface. Autofac then resolves a
            // single request for it to the last one registered, MemoryTypeInfoProvider, while an
            // IEnumerable of that interface returns all three in this order.
            builderAfterSessionCreated.RegisterType<ActionTypeInfoProvider>()
                                      .AsImplementedInterfaces()
                                      .SingleInstance();
            builderAfterSessionCreated.RegisterType<EventTypeInfoProvider>()
                                      .AsImplementedInterfaces()
                                      .SingleInstance();
            builderAfterSessionCreated.RegisterType<MemoryTypeInfoProvider>()
                                      .AsImplementedInterfaces()
                                      .SingleInstance();
        }
    }
}
