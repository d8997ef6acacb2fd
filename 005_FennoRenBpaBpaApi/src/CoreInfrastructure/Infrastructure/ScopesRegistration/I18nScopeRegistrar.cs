/*
 * Registers DynamicLanguageProvider on the Autofac ContainerBuilder as one shared instance,
 * resolvable through every interface it implements.
 */
using Autofac;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    class I18nScopeRegistrar : IScopeRegistrar
    {
        public void Register(ContainerBuilder registrar)
        {
            registrar.RegisterType<DynamicLanguageProvider>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
        }
    }
}
