/*
 * Registers four infrastructure services on the Autofac ContainerBuilder, each through all its
 * implemented interfaces; three of them are SingleInstance.
 */
using Autofac;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    class InfrastructureScopeRegistrar : IScopeRegistrar
    {
        public void Register(ContainerBuilder builderAfterSessionCreated)
        {
            builderAfterSessionCreated.RegisterType<ManagedObjectFactory>()
                                      .AsImplementedInterfaces()
                                      .SingleInstance();
            builderAfterSessionCreated.RegisterType<ComObjectFactory>()
                                      .AsImplementedInterfaces()
                                      .SingleInstance();
            // StaThreadRunner has no lifetime call, so under Autofac's default each resolve or
            // dependent gets a new instance. The two factories and the file system service, by
            // contrast, are shared.
            builderAfterSessionCreated.RegisterType<StaThreadRunner>()
                                      .AsImplementedInterfaces();
            builderAfterSessionCreated.RegisterType<FileSystemService>()
                                       .AsImplementedInterfaces()
                                       .SingleInstance();
        }
    }
}
