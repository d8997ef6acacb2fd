/*
 * Assembles the Autofac container for one BPA session in a 32-bit process that hosts the COM
 * session objects itself. Build takes a fresh ContainerBuilder from the injected factory and adds,
 * in order, the common domain types, this process's COM bridges and stores, the scope registrars
 * found in this assembly, the session type and any override service types, then builds it.
 * COM-facing services are reached by resolving the domain session object, unwrapping its inner
 * interop object and casting it down to connector and accessor interfaces. Stores reach their
 * domain wrappers as tokens from the inner-process object tracker, and each store is keyed by
 * name: repository, log or config.
 */
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Reflection;
    using System.Threading;

    using Autofac;
    using Autofac.Core;
    using Autofac.Features.Indexed;

    using FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration;
    using FennoRen.Bpa.BpaApi.CoreInfrastructure.InfrastructureServices;
    using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
    using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
    using FennoRen.Bpa.BpaApi.Data;
    using FennoRen.Bpa.BpaApi.Domain;
    using FennoRen.Bpa.BpaApi.NativeServices;
    using FennoRen.Bpa.BpaApi.SystemRegistry;
    using FennoRen.Bpa.BpaApi.TksxStorage;

    using IWCLTCPLib;
    using IWTYPESLib;

    internal class InProcess32BitBpaContainerBuilder
    {
        /// <summary>
        /// Called once per Build, because an Autofac ContainerBuilder can be built only once, so
        /// each session starts from a fresh builder.
        /// </summary>
        private readonly Func<ContainerBuilder> _containerBuilderFactory;

        public InProcess32BitBpaContainerBuilder(Func<ContainerBuilder> containerBuilderFactory)
        {
            this._containerBuilderFactory = containerBuilderFactory;
        }

        /// <summary>
        /// Builds the container of one session: the common types, this process's COM types, the
        /// scopes, the session type (resolved as IBpaSession) and the services types given.
        /// </summary>
        public IContainer Build(ITcapiSessionProviderInfo sessionProviderInfo, Type sessionType, CancellationToken cancellationToken, Type[] servicesTypeOverride)
        {
            // One tracer is shared by the common registrations and the scope registrars, and it
            // also reports the end of the build.
            var tracer = new BpaApiTracer();
            var builder = _containerBuilderFactory();
            new Common.Infrastructure.DomainContainerBuilder().RegisterCoreCommonTypes(builder, sessionProviderInfo, cancellationToken, tracer);
            RegisterInProces32BitTypes(builder, cancellationToken, sessionProviderInfo);
            // Order matters here: Autofac makes the last registration of a service its default.
            // Scope registrars therefore run after the process types and can replace them, and the
            // session type and override types come later still and replace both.
            RegisterScopes(tracer, builder);
            // One session per container: the first resolve (given the container) makes it, and the
            // objects that take IBpaSession get that same session.
            builder.RegisterType(sessionType).As<IBpaSession>().SingleInstance();
            // A null override array is treated as empty. Each override type is registered after
            // everything else, so it becomes the default for every interface it implements.
            foreach (var servicesType in servicesTypeOverride ?? new Type[0])
            {
                builder.RegisterType(servicesType).AsImplementedInterfaces();
            }
            var container = builder.Build();
            tracer.TraceVerbose("Building container finished");
            return container;
        }

        /// <summary>
        /// Finds scope registrars by building a throwaway container over the types of this
        /// assembly. It resolves all IScopeRegistrar and then all IAutoScopeRegistrar, and each one
        /// adds registrations to the session builder. The throwaway container holds none of the
        /// session registrations, so a registrar whose constructor needs one cannot be resolved.
        /// The container is disposed once registration ends.
        /// </summary>
        private void RegisterScopes(IBpaApiTracer tracer, ContainerBuilder builderAfterSessionCreated)
        {
            // it makes sense to pass scope registrars class instances
            // about (registered services) only through method parameters
            // 
            // as additional only service implementation types are registered
            // as they do not depend on session related instances
            var scoperRegistrarRegistrationBuilder = new ContainerBuilder();
            scoperRegistrarRegistrationBuilder.RegisterAssemblyTypes(Assembly.GetExecutingAssembly())
                .AsImplementedInterfaces();
            using (var scopeRegistrarsContainer = scoperRegistrarRegistrationBuilder.Build())
            {
                var registrars = scopeRegistrarsContainer.Resolve<IEnumerable<IScopeRegistrar>>();
                foreach (var scopeRegistrar in registrars)
                {
                    tracer.TraceVerbose($"Registering scope: {scopeRegistrar}");
                    scopeRegistrar.Register(builderAfterSessionCreated);
                }

                // The policy wrapper sits over the same session builder, so auto-scope
                // registrations land in the same container as the plain ones above, after them.
                var policy = new TypeRegistrarWithPolicy(builderAfterSessionCreated);
                var autoScopeRegistrars = scopeRegistrarsContainer.Resolve<IEnumerable<IAutoScopeRegistrar>>();
                foreach (var scopeRegistrar in autoScopeRegistrars)
                {
                    tracer.TraceVerbose($"Registering scope(autoscope): {scopeRegistrar}");
                    scopeRegistrar.Register(policy);
                }
            }
        }

        private void RegisterInProces32BitTypes(
            ContainerBuilder containerBuilder,
            CancellationToken cancellationToken,
            ITcapiSessionProviderInfo sessionProviderInfo)
        {
            // core
            containerBuilder.RegisterType<InterProcessObjectTracker>().AsImplementedInterfaces().SingleInstance();
            containerBuilder.RegisterType<InnerProcessObjectTracker>().AsImplementedInterfaces().SingleInstance();
            // This is not a single instance, so each resolve repeats the lookup through the domain
            // session object.
            containerBuilder.Register<ITCAPISession>(ctx =>
            {
                var tcapiSessionDomainCore = ctx.Resolve<ITCAPISessionDomain>();
                
                // trying to use ITCAPISessionDomain interface for InnerInteropObject property fails
                // in the entry assembly
                // returned value is converted to undefined/mixed 'mscorlib' and 'FennoRen.Bpa.BpaApi.Interfaces' assembly types
                // probably it is related to the fact the proxy class and the proxified type are both within the same internal assembly
                var coreObjectContainer = (IObjectDirectContainer<ITCAPISession>)tcapiSessionDomainCore;
                var objectFromDomainViaCore = coreObjectContainer.InnerInteropObject;
                return objectFromDomainViaCore;
            }).As<ITCAPISession>();
            
            // The cast requires the ITCAPISession object to be a TCAPISessionThreaded. Any other
            // implementation makes this resolve throw InvalidCastException.
            containerBuilder.Register(ctx =>
                {
                    var tcapiSession = ctx.Resolve<ITCAPISession>();
                    var connector = ((TCAPISessionThreaded)tcapiSession).GetClientConnector();
                    return connector;
                }).As<IClientConnector>();

            // The client connector object also serves as the system variable accessor, and the
            // cast throws if it does not implement ISVAccessor.
            containerBuilder.Register(ctx => (ISVAccessor)ctx.Resolve<IClientConnector>()).As<ISVAccessor>();
            containerBuilder.Register(ctx => new DomainClientConnector(ctx.Resolve<IClientConnector>())).AsImplementedInterfaces();
            // A .tksx session registers its own variable accessor beforehand; that one stays the default.
            containerBuilder.Register(ctx => new DomainSystemVariableAccessor(ctx.Resolve<ISVAccessor>())).AsImplementedInterfaces().PreserveExistingDefaults();

            // A .tksx logon reuses the configuration store that already exists in the background
            // instead of asking the COM session for one. Only the config key and the default
            // IStoreMain are set in this branch.
            if (sessionProviderInfo.Provider == typeof(SessionFromTksxLogon))
            {
                containerBuilder.Register(ctx =>
                {
                    var cps = ctx.Resolve<IFullProductConfigStoreProvider>();
                    var fullProductConfigurationStore =
                        cps.FullProductConfigStore ??
                        throw new ApplicationException("Background full product Configuration Store is not set");
                    // The token is the decimal text of the tracker handle, so "1234" becomes an
                    // IntPtr of 1234 for the lookup. A non-numeric or out-of-range token makes
                    // int.Parse throw.
                    var key = ((IStoreMainDomainCore)fullProductConfigurationStore).InnerObjectToken;
                    var tracker = ctx.Resolve<IInnerProcessObjectTracker>();

                    var realConfigStore = (IStoreMain)tracker.GetObject(new IntPtr(int.Parse(key)));
                    return realConfigStore;
                })
                    .SingleInstance()
                    .As<IStoreMain>()
                    .Keyed<IStoreMain>("config");
            }
            else
            {
                // RegisterStoreKeyed is a local function declared below, and each call adds a
                // keyed store and its domain wrapper. Every call also registers an unkeyed
                // IStoreMainDomain, so the last call, config, supplies the default
                // IStoreMainDomain.
                RegisterStoreKeyed(_STORETYPE.STORETYPE_REPOSITORY, "repository");
                RegisterStoreKeyed(_STORETYPE.STORETYPE_LOGFILE, "log");
                RegisterStoreKeyed(_STORETYPE.STORETYPE_CONFIG, "config");
            }

            // Each store provider gets the IStoreMain of its own key instead of the default one.
            // The constructor parameter is matched by its type.
            containerBuilder.RegisterType<InProcessComConfigStoreProvider>()
                .AsImplementedInterfaces()
                .WithParameter(new ResolvedParameter(
                    (p, ctx) => p.ParameterType == typeof(IStoreMain),
                    (p, ctx) => ctx.ResolveKeyed<IStoreMain>("config")));

            containerBuilder.RegisterType<LogStoreProvider>()
                .AsImplementedInterfaces()
                .WithParameter(new ResolvedParameter(
                    (p, ctx) => p.ParameterType == typeof(IStoreMain),
                    (p, ctx) => ctx.ResolveKeyed<IStoreMain>("log")));

            containerBuilder.RegisterType<RepositoryStoreProvider>()
                .AsImplementedInterfaces()
                .WithParameter(new ResolvedParameter(
                    (p, ctx) => p.ParameterType == typeof(IStoreMain),
                    (p, ctx) => ctx.ResolveKeyed<IStoreMain>("repository")));

            // This later "log" registration is made in both branches. It is the one
            // ResolveKeyed<IStoreMain>("log") returns, because Autofac keeps the last registration
            // for a key. It is a single instance fetched straight from the COM session and is not
            // passed to the tracker.
            containerBuilder.Register(ctx => ctx.Resolve<TCAPIExtendedAccessService>().GetStoreFormTcapiSession(_STORETYPE.STORETYPE_LOGFILE))
                .SingleInstance()
                .Keyed<IStoreMain>("log");

            void RegisterStoreKeyed(_STORETYPE type, string storeKey)
            {
                containerBuilder
                    .Register(ctx =>
                    {
                        // The store is put in the tracker when it is first made, so the wrapper
                        // below can get a token for it. Because it is a single instance, it is
                        // added to the tracker once.
                        var tracker = ctx.Resolve<IInnerProcessObjectTracker>();
                        var store = ctx.Resolve<TCAPIExtendedAccessService>().GetStoreFormTcapiSession(type);
                        tracker.RegisterObject(store);
                        return store;
                    })
                    .SingleInstance()
                    .Keyed<IStoreMain>(storeKey);

                containerBuilder
                    .Register(ctx =>
                        {
                            var tracker = ctx.Resolve<IInnerProcessObjectTracker>();
                            var storeMain = ctx.ResolveKeyed<IStoreMain>(storeKey);
                            var token = tracker.GetToken(storeMain);
                            // The token is passed as the string constructor argument of
                            // StoreMainDomainCore. Because this registration is a single instance,
                            // each key gets one wrapper.
                            var store = ctx.Resolve<StoreMainDomainCore>(new TypedParameter(typeof(string), token.ToString()));
                            return store;
                        })
                    .As<IStoreMainDomain>()
                    .Keyed<IStoreMainDomain>(storeKey)
                    .SingleInstance();
            }

            // Registered per dependency, so each keyed wrapper above builds its own instance with
            // its own token.
            containerBuilder.RegisterType<StoreMainDomainCore>().AsSelf();
            // A .tksx session registers its own current user beforehand; that one stays the default.
            containerBuilder.RegisterType<CurrentUserService>().AsImplementedInterfaces().SingleInstance().PreserveExistingDefaults();
            containerBuilder.RegisterType<CurrentNativeUserService>().AsImplementedInterfaces().SingleInstance();
            containerBuilder.RegisterType<SpecializedNativeUserFactory>().AsImplementedInterfaces().SingleInstance();
            containerBuilder.RegisterType<ComThreadScheduler>().AsSelf().SingleInstance();
            containerBuilder.RegisterType<ComThreadRunner>().AsSelf().SingleInstance();
            containerBuilder.RegisterType<TCAPIClassThreaded>().AsImplementedInterfaces().EnableHighLevelErrorHandlingInterceptor();
            // A new access service is made per resolve. The store registrations call it only when
            // their single instances are first made.
            containerBuilder.RegisterType<TCAPIExtendedAccessService>().AsSelf();
            containerBuilder.RegisterType<SystemRegistry32Service>().AsImplementedInterfaces();
            containerBuilder.RegisterType<ProductSystemRegistryRootKey>().AsImplementedInterfaces();
            containerBuilder.RegisterType<ProductInstallationPaths>().AsImplementedInterfaces();

            // The access service is resolved once, when the delegate itself is resolved. Every
            // call of the returned delegate reuses it to send the chunk data as server options.
            containerBuilder.Register<UpdateServerOptionsDelegate>(c =>
            {
                var tcapiAccessService = c.Resolve<TCAPIExtendedAccessService>();
                return chunks => { tcapiAccessService.SetServerOptions(chunks.GetChunkData()); };
            });

            containerBuilder.Register<CreateTimeGridDelegate>(c =>
            {
                // Autofac builds this Func itself, creating an ITimeGrid whose constructor
                // receives the _TIMEGRID_DOMAIN value. The delegate only forwards to it.
                var factory = c.Resolve<Func<_TIMEGRID_DOMAIN, ITimeGrid>>();

                return timegrid => factory(timegrid);
            });

            containerBuilder.RegisterType<SpecializedStoreEntryFactory>().AsImplementedInterfaces().SingleInstance();
            containerBuilder.RegisterType<StoreEntry>().AsSelf().AsImplementedInterfaces();
            
            // registrations depend on passed instances only
            containerBuilder.RegisterInstance(new TokenBasedCancellationService(cancellationToken))
                .AsImplementedInterfaces();
            // The cancellation service above is one instance made now. Unlike it, a new pump is
            // made on every resolve, and all pumps watch the same token.
            containerBuilder.Register(c => new WindowMessagePump(cancellationToken))
                .AsImplementedInterfaces();
            containerBuilder.RegisterType<CurrentTime>().AsImplementedInterfaces().SingleInstance();
            containerBuilder.RegisterType<GuidGenerator>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
