/*
 * Registers Maintenance as one shared instance under all its interfaces. The type is
 * namespace-qualified because a bare "Maintenance" here binds to the enclosing
 * CoreInfrastructure.Maintenance namespace.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Maintenance;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    internal class MaintenanceScopeRegistrar : IAutoScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<Maintenance.Maintenance>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
