/*
 * Public entry point that turns logon details into session factories and sessions: an existing
 * TCAPI session, explicit or Windows credentials, app config, or a tksx file. Each logon source is
 * wrapped in a provider object and paired with the delegate from GetBpaApiSessionFactory. The
 * Session* methods create a factory and call NewSession once. Constructing the class first
 * attaches the assembly resolution handlers, so dependent assemblies can be found before any
 * session work starts.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using FennoRen.Bpa.BpaApi.Interfaces;
using FennoRen.Bpa.BpaApi.NoExternalDependencies;

namespace FennoRen.Bpa.BpaApi
{
    public class BpaApi
    {
        /// <summary>
        /// The public constructor uses Full resolution and leaves _isInternalMode at its default of
        /// true.
        /// </summary>
        public BpaApi() : this(() => BpaAssemblyResolver.AttachHandlers(BpaApiResolverMode.Full))
        {
        }
        
        /// <summary>
        /// Only the two-argument internal constructor changes this, and it does so after the
        /// chained constructor has already run the resolver job.
        /// </summary>
        private readonly bool _isInternalMode = true;
        internal BpaApi(Action job)
        {
            job?.Invoke();
        }
        
        internal BpaApi(bool isInternalMode, BpaApiResolverMode resolverMode) : this(() => BpaAssemblyResolver.AttachHandlers(resolverMode))
        {
            _isInternalMode = isInternalMode;
        }

        public IBpaSessionFactory SessionFactoryFromTcapiSession(IWCLTCPLib.TCAPISession tcapiSession)
        {
            return new BpaSessionFactory(new SessionFromSessionData(tcapiSession), GetBpaApiSessionFactory());
        }
        
        public IBpaSessionFactory SessionFactoryFromTcLogon(string serverName, string user, string password, bool noAutoReconnectUi = true)
        {
            return new BpaSessionFactory(new TcLogonData(serverName, user, password, noAutoReconnectUi), GetBpaApiSessionFactory());
        }
        
        public IBpaSession SessionFromTcLogon(string serverName, string user, string password, bool noAutoReconnectUi = true)
        {
            return SessionFactoryFromTcLogon(serverName, user, password, noAutoReconnectUi).NewSession();
        }
        
        public IBpaSessionFactory SessionFactoryFromAppConfigLogon()
        {
            return new BpaSessionFactory(new TcLogonDataFromAppConfig(), GetBpaApiSessionFactory());
        }
        
        public IBpaSession SessionFromAppConfigLogon()
        {
            return SessionFactoryFromAppConfigLogon().NewSession();
        }
        
        public IBpaSessionFactory SessionFactoryFromWindowsLogon(string serverName, string user, string password, string domain, bool noAutoReconnectUi = true)
        {
            return new BpaSessionFactory(new WindowsLogonData(serverName, user, password, domain, noAutoReconnectUi), GetBpaApiSessionFactory());
        }
        
        public IBpaSession SessionFromWindowsLogon(string serverName, string user = null, string password = null, string domain = null, bool noAutoReconnectUi = true)
        {
            return SessionFactoryFromWindowsLogon(serverName, user, password, domain, noAutoReconnectUi).NewSession();
        }
        
        public IBpaSessionFactory SessionFactoryFromTksx(string tksxPath)
        {
            return new BpaSessionFactory(new TksxLogonData(tksxPath), GetBpaApiSessionFactory());
        }
        
        public IBpaSession SessionFromTksx(string tksxPath)
        {
            return SessionFactoryFromTksx(tksxPath).NewSession();
        }
        
        public static IWellKnownStepTypesGuids WellKnownStepTypeGuids { get; } = new WellKnownStepTypeGuids();

        /// <summary>
        /// Returns a delegate rather than a session so that one factory can create many sessions.
        /// Every call builds and owns a new Autofac container.
        /// </summary>
        internal Func<ITcapiSessionProviderInfo, CancellationToken, IBpaSession> GetBpaApiSessionFactory(
            Func<ContainerBuilder> containerBuilderFactory = null,
            Action<IContainer> containerCustomization = null
        )
        {
            var isInternalSession = _isInternalMode;
            return (provider, ct) => {
                var type = provider.GetSessionType(_isInternalMode);
                var servicesTypeOverride = isInternalSession ? new[] { typeof(InternalServicesImpl) } : new Type[0];
                // This assigns the captured variable, so later calls of the same delegate keep
                // using the default builder factory.
                containerBuilderFactory = containerBuilderFactory ?? (() => new ContainerBuilder());
                var builder = new InProcess32BitBpaContainerBuilder(containerBuilderFactory);
                var container = builder.Build(provider, type, ct, servicesTypeOverride);
                containerCustomization?.Invoke(container);
                try
                {
                    // The container is passed to the session as a typed parameter, so the session
                    // receives the container it was resolved from.
                    var primary = container.Resolve<IBpaSession>(new TypedParameter(typeof(IContainer), container));
                    return primary;
                }
                catch ( Exception ex )
                {
                    // Walks the inner-exception chain and rethrows the first COMException or
                    // exception from this library's namespace, so callers see the underlying
                    // failure instead of the container's wrapper. If none is found, the original
                    // is rethrown unchanged.
                    for ( var inner = ex; inner != null; inner = inner.InnerException )
                    {
                        if ( inner is COMException || inner.GetType().Namespace.StartsWith("FennoRen.Bpa.BpaApi") )
                        {
                            throw inner;
                        }
                    }
                    throw;
                }
            };
        }
    }
}
