/*
 * Registers server and OEM metadata in two phases. ServerMeta goes through the policy-aware
 * registrar. Once a session exists, the internal server metadata, OEM information and native OEM
 * service are added as shared single instances.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Oem;
using FennoRen.Bpa.BpaApi.Domain;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    internal class OemScopeRegistrar : IAutoScopeRegistrar, IScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<ServerMeta>().AsImplementedInterfaces().SingleInstance();
        }

        /// <inheritdoc />
        public void Register(ContainerBuilder builderAfterSessionCreated)
        {
            builderAfterSessionCreated.RegisterType<InternalServerMeta>().AsImplementedInterfaces().SingleInstance();
            builderAfterSessionCreated.RegisterType<OemInformation>().AsImplementedInterfaces().SingleInstance();
            builderAfterSessionCreated.RegisterType<OemServiceNative>().AsSelf().SingleInstance();

            // There is no SingleInstance call, so Autofac builds a new ServerLicenseMeta on each
            // resolution.
            builderAfterSessionCreated.RegisterType<Domain.ServerLicenseMeta>().AsImplementedInterfaces();
        }
    }
}
