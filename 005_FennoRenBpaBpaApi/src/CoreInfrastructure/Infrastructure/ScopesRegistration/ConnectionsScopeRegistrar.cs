/*
 * Registers the connection components with the dependency container through the policy-aware
 * registrar, so consumers resolve them by service type rather than by constructing them. Most
 * types are exposed under every interface they implement; a few are exposed under one named
 * interface only, and some under their concrete type. Types marked SingleInstance are built once
 * and shared by all consumers of that container. The remaining registrations carry no lifetime
 * call here, so they take whatever default the registrar applies.
 */
using Autofac;

using FennoRen.Bpa.BpaApi.Scopes.Connections;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.ConnectionXmls.ConnectionXmlRepositories.ManagedItsdknBased.StandardRepositories;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    internal class ConnectionsScopeRegistrar : IAutoScopeRegistrar
    {
        /// <summary>
        /// Each call adds one independent registration, so adding a type means adding one line with
        /// the right exposure and lifetime.
        /// </summary>
        public void Register(TypeRegistrarWithPolicy registrar)
        {
            registrar.RegisterType<ConnectionCollection>().AsImplementedInterfaces();

            registrar.RegisterType<ToolConnectionEnvelope>().AsImplementedInterfaces();
            registrar.RegisterType<ToolBuiltInGlobalConnectionRepositoryWrapper>().AsImplementedInterfaces();
            // The factory is shared as one instance, while the envelope and wrapper above carry no
            // lifetime call and so take the registrar's default.
            registrar.RegisterType<GlobalConnectionRepositoryFactory>().AsImplementedInterfaces().SingleInstance();
            // Exposed only as IGlobalConnectionRepositoryScopeGuard, so resolving the concrete
            // type or any other interface it implements fails unless registered elsewhere.
            registrar.RegisterType<GlobalConnectionRepositoryScopeGuard>().As<IGlobalConnectionRepositoryScopeGuard>();

            registrar.RegisterType<ConnectionDataConverter>().AsImplementedInterfaces();
            registrar.RegisterType<RalvanoToolConnectionEntity>().AsImplementedInterfaces();
            registrar.RegisterType<RalvanoToolConnectionId>().AsImplementedInterfaces();
            registrar.RegisterType<RalvanoToolConnectionHeader>().AsImplementedInterfaces();
            registrar.RegisterType<RalvanoToolConnectionDetails>().AsImplementedInterfaces();
            // Unlike its neighbours, RuntimeToolConnection is reachable only as
            // IRuntimeConnectionHeader, not under its other interfaces.
            registrar.RegisterType<RuntimeToolConnection>().As<IRuntimeConnectionHeader>();
            registrar.RegisterType<GlobalConnectionMatch>().AsImplementedInterfaces();
            registrar.RegisterType<ToolConnection>().AsImplementedInterfaces();
            registrar.RegisterType<ToolConnectionDataId>().AsImplementedInterfaces();
            registrar.RegisterType<ToolConnectionDataHeader>().AsImplementedInterfaces();

            registrar.RegisterType<RalvanoConnectionObjectFactory>().AsImplementedInterfaces();
            registrar.RegisterType<ToolConnectionObjectFactory>().AsImplementedInterfaces();

            registrar.RegisterType<RepositoryEnumerator>().AsImplementedInterfaces();
            registrar.RegisterType<RepositoryEnumerable>().AsImplementedInterfaces();

            registrar.RegisterType<DefaultGlobalItsdkBasedConnectionRepository>().AsImplementedInterfaces();

            registrar.RegisterType<StepConnectionRepositoryFactory>().AsImplementedInterfaces();
            // A single instance, so any state it keeps is shared by every step repository factory
            // that uses it.
            registrar.RegisterType<SpecializedRalvanoToolConnectionHeaderFactory>().AsImplementedInterfaces().SingleInstance();
            // Exposed only as IStepConnectionRepositoryScopeGuard, matching how the global guard
            // is registered.
            registrar.RegisterType<StepConnectionRepositoryScopeGuard>().As<IStepConnectionRepositoryScopeGuard>();
            registrar.RegisterType<ItsdkBasedStepConnectionRepository>().AsImplementedInterfaces();
            registrar.RegisterType<ManagedStepConnectionRepository>().AsImplementedInterfaces();
            registrar.RegisterType<NativeStepConnectionRepository>().AsImplementedInterfaces();
            registrar.RegisterType<RalvanoManagedEntryChunksSet>().AsImplementedInterfaces();
            // From here to the memory-based repositories, every registration is a single instance,
            // so one object serves all callers for the container's life.
            registrar.RegisterType<EmptyStepConnectionRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<MemoryConnectionRepositoryFactory>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<EmptyMemoryConnectionRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<ItsdkBasedMemoryConnectionRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<MemdChunkBasedConnectionRepository>().AsImplementedInterfaces().SingleInstance();



            registrar.RegisterType<ToolObjectFactoryProvider>().AsImplementedInterfaces();
            registrar.RegisterType<ProviderTypeDetector>().AsImplementedInterfaces().SingleInstance();

            registrar.RegisterType<MemoryProviders>().AsImplementedInterfaces();
            registrar.RegisterType<GlobalConnectionXmls>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<ConnectionXmlCollection>().AsImplementedInterfaces();
            registrar.RegisterType<ConnectionsEncrypter>().AsImplementedInterfaces().SingleInstance();
            // SingleInstance applies to the whole registration, so resolving by an interface or by
            // ConnectionsXmlSettings itself yields the same object.
            registrar.RegisterType<ConnectionsXmlSettings>().AsImplementedInterfaces().SingleInstance().AsSelf();
            // The two argument types are registered only as themselves, so consumers must ask for
            // the concrete class.
            registrar.RegisterType<ConnectionXmlRepositoryBaseArgs>().AsSelf().SingleInstance();
            registrar.RegisterType<ItsdknBasedRepositoryBaseArgs>().AsSelf().SingleInstance();
            // The typed repositories are each shared single instances exposed by all their
            // interfaces; where several implement the same interface, asking for a collection of
            // that interface returns every one of them.
            registrar.RegisterType<OleDbRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<SmsRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<SmtpRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<FileManagementRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<CallTaskRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<ApplicationPlatformsRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<MsrsRepositoryRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<AmazonRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<RollbaseRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<InforCrmRepository>().AsImplementedInterfaces().SingleInstance();
            registrar.RegisterType<SapBusinessOneXmlToRecordsetRepository>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
