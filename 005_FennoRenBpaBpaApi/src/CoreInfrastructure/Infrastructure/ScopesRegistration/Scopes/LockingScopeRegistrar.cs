/*
 * Registers locking types. EntryLocks is a single instance, so all consumers share one object,
 * while LockInfo follows the registrar's default lifetime.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.Scopes.Locking;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    internal class LockingScopeRegistrar : IAutoScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<EntryLocks>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<LockInfo>().AsImplementedInterfaces();
        }
    }
}
