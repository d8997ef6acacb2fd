/*
 * Registers the server status, notification, time and active-user types through the policy-aware
 * registrar, each through all its implemented interfaces. Three of them, ServerStatus,
 * ConnectionSink and ServerNotifications, are SingleInstance; the other seven carry no lifetime
 * call.
 */
using Autofac;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    /// <summary>
    /// Implements only IAutoScopeRegistrar, so it has no ContainerBuilder overload.
    /// </summary>
    class ServerStatusScopeRegistrar : IAutoScopeRegistrar
    {
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<ServerStatus>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<ConnectionSink>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            registrar.RegisterType<ServerNotifications>()
                     .AsImplementedInterfaces()
                     .SingleInstance();
            // From here down no lifetime is set, so these types follow the registrar's default
            // rather than sharing one instance.
            registrar.RegisterType<ActionStatusInfo>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<ServerNotifyInfo>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<TaskStatusInfo>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<ServerTimeSource>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<ServerTime>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<ActiveUsers>()
                     .AsImplementedInterfaces();
            registrar.RegisterType<ActiveUser>()
                     .AsImplementedInterfaces();
        }
    }
}
