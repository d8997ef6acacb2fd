/*
 * Registers the recycle bin types on the ContainerBuilder. Each is bound to exactly one named
 * interface rather than to all it implements, and keeps Autofac's default per-dependency lifetime,
 * so every resolution yields a new object.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.Domain.Scopes.RecycleBin;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    /// <inheritdoc />
    internal class RecycleBinScopeRegistrar : IScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(ContainerBuilder registrar)
        {
            registrar.RegisterType<RecycleBinTaskChunksSet>().As<IRecycleBinTaskChunksSet>();
            registrar.RegisterType<RecycleBinTask>().As<IRecycleBinTask>();
            registrar.RegisterType<RecycleBinRepository>().As<IRecycleBinRepository>();
            registrar.RegisterType<RecycleBin>().As<IRecycleBin>();
        }
    }
}
