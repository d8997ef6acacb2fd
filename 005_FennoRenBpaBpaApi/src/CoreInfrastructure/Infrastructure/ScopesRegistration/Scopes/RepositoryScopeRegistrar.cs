/*
 * Registers repository types through the policy-aware registrar. RepositoryCollection and the
 * property-to-column-info converter are held as single instances. The other types take the
 * registrar's default lifetime.
 */
using Autofac;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    internal class RepositoryScopeRegistrar : IAutoScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<RepositoryCollection>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<RepositoryEntryId>().AsImplementedInterfaces();
            registrar.RegisterType<Repository>().AsImplementedInterfaces();
            registrar.RegisterType<RepositorySchemas>().AsImplementedInterfaces();
            registrar.RegisterType<RepositorySchema>().AsImplementedInterfaces();
            registrar.RegisterType<RepositoryManualDataRow>().AsImplementedInterfaces();
            registrar.RegisterType<RepositoryProperties>().AsImplementedInterfaces();
            registrar.RegisterType<RepositoryProperty>().AsImplementedInterfaces();
            registrar.RegisterType<RepositoryEntry>().AsImplementedInterfaces();
            // Exposed only as its concrete type, so consumers must depend on the class itself
            // rather than on an interface. It is shared as one instance.
            registrar.RegisterType<RepositoryPropertyVsColumnInfoConverter>().AsSelf().SingleInstance();
            // Also registered only as itself, but with no lifetime call, so it takes the
            // registrar's default.
            registrar.RegisterType<NativeRepositoryServicesManagedWrapper>().AsSelf();
        }
    }
}
