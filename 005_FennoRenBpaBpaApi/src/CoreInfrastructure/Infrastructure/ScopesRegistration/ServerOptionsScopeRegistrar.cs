/*
 * Registers the server-option settings types through the policy-aware registrar and adds two
 * factory-lambda registrations directly on the Autofac ContainerBuilder. Most settings classes are
 * SingleInstance, while ItemCategory, NationalHoliday and GlobalImpersonationSettings have no
 * lifetime call. The ContainerBuilder overload produces IGlobalImpersonationSettings at resolve
 * time from the current server options data.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.InfrastructureServices;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    /// <summary>
    /// Implements both registrar interfaces, so it supplies one Register overload for each builder
    /// type.
    /// </summary>
    class ServerOptionsScopeRegistrar : IScopeRegistrar, IAutoScopeRegistrar
    {
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            // The global:: prefix binds the name to the ServerOptions type in the
            // Scopes.ServerOptions namespace, whose last segment has the same name.
            registrar.RegisterType<global::FennoRen.Bpa.BpaApi.Scopes.ServerOptions.ServerOptions>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<CategoriesSettings>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<ItemCategory>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<EventLogSettings>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<HolidaysSettings>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<NationalHoliday>()
                     .AsImplementedInterfaces();
            // GlobalImpersonationSettings is exposed here only as the internal interface. In this
            // file, the IGlobalImpersonationSettings service comes from the lambda in the
            // ContainerBuilder overload.
            registrar.RegisterType<GlobalImpersonationSettings>()
                     .As<IGlobalImpersonationSettingsInternal>();
            registrar.RegisterType<NotificationsSettings>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<RunTimeAndMaintSettings>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<ServerSettings>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
        }

        public void Register(ContainerBuilder registrar)
        {
            // The registered service type is whatever GetServerOptions returns. With no lifetime
            // call, Autofac runs the lambda, and so GetServerOptions, again on every resolve.
            registrar.Register(ctx => ctx.Resolve<TCAPIExtendedAccessService>().GetServerOptions())
                     .AsSelf();
            // ImpersonationSettingsClassFactory is resolved and called as a delegate with the
            // provider's ServerOptionsData as read at resolve time, and its result is returned.
            // The registration then has the EnableHighLevelErrorHandlingInterceptor extension
            // applied before being exposed as IGlobalImpersonationSettings.
            registrar.Register(c =>
                               {
                                   var factory = c.Resolve<ImpersonationSettingsClassFactory>();
                                   var dataProvider = c.Resolve<ServerOptionsDataProvider>();

                                   var serverOptionsData = dataProvider.ServerOptionsData;
                                   var impersonationSettings = factory(serverOptionsData);

                                   return impersonationSettings;
                               })
                     .EnableHighLevelErrorHandlingInterceptor()
                     .As<IGlobalImpersonationSettings>();
        }
    }
}
