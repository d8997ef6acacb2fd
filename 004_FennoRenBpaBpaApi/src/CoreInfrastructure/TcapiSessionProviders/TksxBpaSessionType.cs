/*
 * Sets up a session that works over a TKSX file instead of a live server. TksxLogonData carries
 * the file path, names SessionFromTksxLogon as the provider, and registers the file-backed stores,
 * services and user types into a container builder. GetSessionType then picks TksxBpaSession as
 * the session class. The provider's TCAPI session factory is set after the provider is built,
 * which the registration does on activation. After that, each GetSession call builds a new TCAPI
 * session and wraps it as a domain session.
 */
using System;
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal class SessionFromTksxLogon : ITksxSettings, ITcapiSessionProvider
    {
        /// <summary>
        /// Until SetTksxTCAPISessionFactory runs, GetSession throws InvalidOperationException with
        /// a clear message instead of failing on a null delegate.
        /// </summary>
        private TksxTCAPISessionFactory _tcapiSessionfactory = 
            () => throw new InvalidOperationException("SetTksxTCAPISessionFactory has not been called");

        public SessionFromTksxLogon(TksxLogonData logonData)
        {
            TksxPath = logonData.TksxPath;
        }

        public ITCAPISessionDomain GetSession()
        {
            // A new TCAPI session is created on every call; nothing is cached here.
            return new TksxDomainSession(_tcapiSessionfactory());
        }

        public string TksxPath { get; }

        public void SetTksxTCAPISessionFactory(TksxTCAPISessionFactory tcapiSessionfactory)
        {
            _tcapiSessionfactory = tcapiSessionfactory;
        }
    }

    internal class TksxLogonData : ITcapiSessionProviderInfo
    {
        public TksxLogonData(string tksxPath)
        {
            TksxPath = tksxPath;
        }
        public string TksxPath { get; }

        public Type Provider => typeof(SessionFromTksxLogon);

        /// <summary>
        /// Uses the runtime type, so a subclass registers under its own type.
        /// </summary>
        public Type RegisterAs => GetType();

        public bool IsTksxSession => true;

        public void RegisterTypes(ContainerBuilder builderWithoutTcapiSession)
        {
            // Registrations without SingleInstance use Autofac's default of a new instance per
            // resolve. That applies here to the security, TCAPI session, queue, connector and
            // variable repository types.
            builderWithoutTcapiSession.RegisterType<TksxStoreSecurity>().As<IStoreSecurity>();

            builderWithoutTcapiSession.RegisterType<TksxTCAPISession>().As<ITksxTCAPISession>();

            builderWithoutTcapiSession
                .RegisterType<TksxStoreMain>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // The provider hands out sessions over the file; its session factory is set when the
            // provider is created.
            builderWithoutTcapiSession
                .RegisterType<SessionFromTksxLogon>()
                .AsImplementedInterfaces()
                .SingleInstance()
                .OnActivated(e => e.Instance.SetTksxTCAPISessionFactory(e.Context.Resolve<TksxTCAPISessionFactory>()));

            // The file is the session's configuration store: the "config" store the domain
            // stores are built on comes from the file's client connector (initialised once).
            builderWithoutTcapiSession
                .Register(c =>
                {
                    // SingleInstance below means this lambda runs once per container, using a
                    // connector instance resolved just for this fetch.
                    c.Resolve<ITksxClientConnector>().GetStore(_STORETYPE_DOMAIN.STYP_CONFIG, out var store);
                    return store;
                })
                .Keyed<IStoreMainDomain>("config")
                .SingleInstance();

            builderWithoutTcapiSession
                .RegisterType<EntryDataService>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builderWithoutTcapiSession
                .RegisterType<EntriesQueue>()
                .AsImplementedInterfaces();

            // One registration serves both interfaces, and because it is not SingleInstance, each
            // resolve of either interface gets its own connector.
            builderWithoutTcapiSession.RegisterType<TksxClientConnector>().As<ITksxClientConnector>().As<ISystemVariableAccessor>();

            builderWithoutTcapiSession
                .RegisterType<TksxVariableRepository>()
                .AsImplementedInterfaces();

            builderWithoutTcapiSession
                .RegisterType<BackgroundFullProductSession>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // Registered by name and not by type, so it can only be reached by resolving
            // IBpaSession with that name.
            builderWithoutTcapiSession.RegisterType<TksxBpaSessionFilteredByServerRole>().Named<IBpaSession>("bpaSessionFilteredByServerRole").SingleInstance();

            builderWithoutTcapiSession
                .RegisterType<TksxCurrentUserService>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builderWithoutTcapiSession
                .RegisterType<TksxUser>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builderWithoutTcapiSession
                .RegisterType<TksxNativeUser>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        public Type GetSessionType(bool isInternal)
        {
            if (isInternal)
            {
                // Only non-internal TKSX sessions are supported; asking for an internal one throws
                // ApplicationException.
                throw new ApplicationException("TKSX session cannot be internal");
            }
            return typeof(TksxBpaSession);
        }
    }
}
