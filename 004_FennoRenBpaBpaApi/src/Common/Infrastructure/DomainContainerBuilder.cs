/*
 * Fills a caller-supplied Autofac ContainerBuilder with the core domain registrations; it only
 * records them, so the caller must run it before Build, and no object is created here until
 * something is later resolved. Exception contracts, entry-id services, data and chunk types, the
 * session provider, the config stores and the variable accessors are each mapped to a concrete
 * type, some shared as singletons and the others created anew for every resolve. The
 * session-provider info both adds registrations of its own and supplies the provider from which
 * the shared domain session is later obtained.
 */
using Autofac;
using Autofac.Core;
using Autofac.Extras.DynamicProxy;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using FennoRen.Bpa.BpaApi.Data;
using FennoRen.Bpa.BpaApi.Domain.Configuration.Main.Store;
using FennoRen.Bpa.BpaApi.Domain.Repositories.Entries;
using FennoRen.Bpa.BpaApi.Domain.Repositories.Entries.Data;
using FennoRen.Bpa.BpaApi.Domain.Repositories.ScopedConfigStore;
using FennoRen.Bpa.BpaApi.Domain.Variables;
using FennoRen.Bpa.BpaApi.EntryIds;
using FennoRen.Bpa.BpaApi.Error.Interceptors;
using FennoRen.Bpa.BpaApi.Error.InterProcess;
using FennoRen.Bpa.BpaApi.Exceptions;
using FennoRen.Bpa.BpaApi.Exceptions.Impl;
using FennoRen.Bpa.BpaApi.Repositories;
using FennoRen.Bpa.BpaApi.Repositories.GlobalsConfig;
using FennoRen.Bpa.BpaApi.Scopes.Data;
using FennoRen.Bpa.BpaApi.Scopes.Steps.InternalRepositoryFactory;
using TCAPILib150;
using FennoRen.Bpa.BpaApi.MetaData;


namespace FennoRen.Bpa.BpaApi.Common.Infrastructure
{
    public class DomainContainerBuilder
    {
        internal void RegisterCoreCommonTypes(ContainerBuilder cb, ITcapiSessionProviderInfo sessionProviderInfo,
            System.Threading.CancellationToken cancellationToken, IBpaApiTracer tracer)
        {
            // The existing tracer object is shared through every interface it implements, and that
            // same object traces the start of the build straight away.
            cb.RegisterInstance(tracer).AsImplementedInterfaces();
            tracer.TraceVerbose("Building container started");
            
            // Registered under its interface because the SecuredConfigStore proxy below names this
            // interface type as its interceptor service; without this line, resolving that store
            // would fail.
            cb.RegisterType<GenericErrorTranslationInterceptor>().As<IGenericErrorTranslationInterceptor>();

            // Each abstract exception type maps to its concrete implementation with the default
            // per-dependency lifetime, so every resolve of, say, EntryNotFoundException yields a
            // fresh exception object.
            cb.RegisterType<DecisionWithoutAnyBranchExceptionImpl>().As<DecisionWithoutAnyBranchException>();
            cb.RegisterType<NameBlankExceptionImpl>().As<NameBlankException>();
            cb.RegisterType<NameNotUniqueExceptionImpl>().As<NameNotUniqueException>();
            cb.RegisterType<IdNotUniqueExceptionImpl>().As<IdNotUniqueException>();
            cb.RegisterType<NameTooLongExceptionImpl>().As<NameTooLongException>();
            cb.RegisterType<StepTypeNotFoundExceptionImp>().As<StepTypeNotFoundException>();
            cb.RegisterType<OrphanStepExceptionImpl>().As<OrphanStepException>();
            cb.RegisterType<DecisionOnlyTaskExceptionImpl>().As<DecisionOnlyTaskException>();
            cb.RegisterType<NoStepsExceptionImpl>().As<NoStepsException>();
            cb.RegisterType<EntryNotFoundExceptionImpl>().As<EntryNotFoundException>();
            cb.RegisterType<AccessDeniedExceptionImpl>().As<AccessDeniedException>();
            cb.RegisterType<EntryLockedExceptionImpl>().As<EntryLockedException>();
            cb.RegisterType<PublicOperationExceptionImpl>().As<PublicOperationException>();
            cb.RegisterType<AcquireCurrentUserExceptionImpl>().As<AcquireCurrentUserException>();
            cb.RegisterType<ChunkSetMergeFailedExceptionImpl>().As<ChunkSetMergeFailedException>();
            cb.RegisterType<ConnectionDataManagerNotImplementedExceptionImpl>().As<ConnectionDataManagerNotImplementedException>();
            cb.RegisterType<InvalidEncyptionKeyExceptionImpl>().As<InvalidEncyptionKeyException>();
            cb.RegisterType<TaskRunExceptionImpl>().As<TaskRunException>();
            cb.RegisterType<LogonExceptionImpl>().As<LogonException>();
            cb.RegisterType<ServerOutOfLicensesExceptionImpl>().As<ServerOutOfLicensesException>();
            
            cb.RegisterType<CallWithErrorPolicy>().AsImplementedInterfaces();
            cb.RegisterType<WellKnownHResults>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<ErrorContext>().AsImplementedInterfaces();
            cb.RegisterType<ExceptionFactory>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<EntryIdComparer>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<NativeEntryIdComparer>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<EntryIdFromTcEntryId>().As<IEntryIdFromTcEntryId>();
            cb.RegisterType<EntryIdSetExplicitly>().As<IEntryIdSetExplicitly>();
	        cb.RegisterType<SpecializedEntryIdPrettyToStringFactory>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<EntryIdPrettyToString>().As<IEntryIdPrettyToString>();
            cb.RegisterType<EntryIdFactory>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<EntryIdSequence>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<EntryIdPrettyFormatter>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<StoreEdgeId>().AsImplementedInterfaces();
            cb.RegisterType<TimeGrid>().AsImplementedInterfaces();
            cb.RegisterType<SidMax>().AsImplementedInterfaces();
            // These four are also registered as their concrete types, so they can be resolved by
            // class as well as by interface; the ManagedCData.Factory lookup below depends on
            // ManagedCData being resolvable as itself.
            cb.RegisterType<ManagedCData>().AsSelf().AsImplementedInterfaces();
            cb.RegisterType<ChunksSetWithId>().AsSelf().AsImplementedInterfaces();
            cb.RegisterType<ManagedEntryData>().AsSelf().AsImplementedInterfaces();
            cb.RegisterType<TCBinder>().AsSelf().AsImplementedInterfaces();
            cb.RegisterType<EntryData>().As<IEntryData>();
            cb.RegisterType<ObjectStringification>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<Data.FileTimeServices>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<SpecializedEntryDataFactory>().AsImplementedInterfaces();
            cb.RegisterType<ChunksSetExporter>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<ExportedChunksSetPackage>().AsImplementedInterfaces();
            cb.RegisterType<GlobalsConfigRootLocator>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<EntriesCopying>().AsImplementedInterfaces().SingleInstance();
			cb.RegisterType<ConfigStoreEntryOrigin>().SingleInstance().As<IConfigStoreEntryOrigin>();
            // Adapts the ManagedCData.Factory delegate that Autofac generates to
            // CreateChunksSetFactoryDelegate: the factory is resolved each time this delegate is
            // resolved, and each call with a byte array then builds a new ManagedCData from those
            // bytes.
            cb.Register<CreateChunksSetFactoryDelegate>( c =>
            {
                var factory = c.Resolve<ManagedCData.Factory>();
                return bytes => factory(bytes);
            });

            cb.RegisterType<ByteConvertionService>().AsImplementedInterfaces().SingleInstance();
            // The info object is exposed as its own type, as the extra service type it names in
            // RegisterAs, and through its interfaces; the provider type it names is then
            // registered as a singleton.
            cb.RegisterInstance(sessionProviderInfo).AsSelf().As(sessionProviderInfo.RegisterAs).AsImplementedInterfaces();
            cb.RegisterType(sessionProviderInfo.Provider).AsImplementedInterfaces().SingleInstance();
            // Lets the info add its own registrations; because Autofac takes the last registration
            // as the default for a service, these can override earlier entries for the same
            // service and are in turn overridden by later ones, so moving this call changes which
            // implementation wins.
            sessionProviderInfo.RegisterTypes(cb);

            cb.RegisterType<IncommingEntryDataMapper>().AsImplementedInterfaces();
            
            cb.RegisterType<FullProductConfigStoreProvider>().AsImplementedInterfaces().SingleInstance();

            cb.RegisterType<ReadOnlyStoreMain>().As<IReadOnlyStoreMain>();

            // The domain session comes from whatever ITcapiSessionProvider resolves to and is cast
            // to IDomainSession; as a singleton, GetSession runs only on the first resolve, and a
            // session that does not implement IDomainSession throws InvalidCastException at that
            // point.
            cb.Register(
                    ctx =>
                    {
                        var sessionProviderFactory = ctx.Resolve<ITcapiSessionProvider>();
                        var session = (IDomainSession) sessionProviderFactory.GetSession();
                        return session;
                    }).AsImplementedInterfaces().SingleInstance();

            // The ResolvedParameter replaces the IStoreMainDomain constructor argument with the
            // service keyed "config", and RepositoryStore below gets the one keyed "repository";
            // without these parameters both stores would ask for an unkeyed IStoreMainDomain.
            cb.RegisterType<UnsecuredConfigStore>().SingleInstance().As<IUnsecuredConfigStore>().
                WithParameter( new ResolvedParameter( (p, ctx) => p.ParameterType == typeof( IStoreMainDomain ),
                    ( p, ctx ) => ctx.ResolveKeyed<IStoreMainDomain>( "config" ) ) );
            cb.RegisterType<RepositoryStore>().SingleInstance().As<IRepositoryStore>().
                WithParameter( new ResolvedParameter( (p, ctx) => p.ParameterType == typeof( IStoreMainDomain ),
                    ( p, ctx ) => ctx.ResolveKeyed<IStoreMainDomain>( "repository" ) ) );
            cb.RegisterType<InternalRepositoryFactory>().AsImplementedInterfaces().SingleInstance();
            // Exposed as IConfigStore and its other interfaces behind a Castle DynamicProxy, so
            // calls made through those interfaces pass through the error-translation interceptor;
            // calls on the concrete class itself bypass it.
            cb.RegisterType<SecuredConfigStore>().SingleInstance()
                .As<IConfigStore>().AsImplementedInterfaces()
                .EnableInterfaceInterceptors()
                .InterceptedBy(typeof(IGenericErrorTranslationInterceptor));

            // Created anew for each resolve, unlike the singleton config stores above it.
            cb.RegisterType<ScopedConfigStore>().AsImplementedInterfaces();

			cb.RegisterType<GlobalVariablesAccessor>().AsImplementedInterfaces().SingleInstance();
			cb.RegisterType<TaskVariablesAccessor>().AsImplementedInterfaces();
            // Registered only as its concrete type, so consumers must ask for VariableContext by
            // class rather than through an interface, and they all share one instance.
            cb.RegisterType<VariableContext>().AsSelf().SingleInstance();
            cb.RegisterType<Data.BpaDataCrypt>().AsImplementedInterfaces().SingleInstance();
            cb.RegisterType<TimeZones>().AsImplementedInterfaces().SingleInstance();
            
            cb.RegisterType<WellKnownStepTypeGuids>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
