/*
 * Registers licensing types in two phases. The policy-aware overload adds key, QSL file, format,
 * importer and exception-factory types; all of these except LicenseKey are single shared
 * instances. The ContainerBuilder overload, whose parameter name marks it for use after a session
 * is created, adds the native language service and maps ITSLicensing to the resolved client
 * connector.
 */
using Autofac;
using ITSLicensing = FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives.ITSLicensing;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration.Scopes
{
    internal class LicensingScopeRegistrar : IAutoScopeRegistrar, IScopeRegistrar
    {
        /// <inheritdoc />
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<LicenseKey>().AsImplementedInterfaces();
            registrar.RegisterType<LicenseKeys>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<QslFile>().AsImplementedInterfaces().SingleInstance();

            registrar.RegisterType<QslFormat>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<SingleKeyImporter>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<LicensingExceptionFactory>().AsImplementedInterfaces().SingleInstance();

            // Bound only to ITSLicensingWithErrorHandling, unlike the other registrations here,
            // which expose all implemented interfaces.
            registrar.RegisterType<TSLicensingWithErrorHandling>().As<ITSLicensingWithErrorHandling>().SingleInstance();
        }

        /// <inheritdoc />
        public void Register(ContainerBuilder builderAfterSessionCreated)
        {
            builderAfterSessionCreated.RegisterType<NativeLanguageService>().AsSelf().SingleInstance();
            // ITSLicensing is obtained by casting the resolved IClientConnector, so the cast runs
            // on each resolution under Autofac's default lifetime. It throws InvalidCastException
            // if the connector object does not implement ITSLicensing.
            builderAfterSessionCreated.Register<ITSLicensing>(c => {
                var ciClass = c.Resolve<IClientConnector>();
                return (ITSLicensing) ciClass;
            });
        }
    }
}
