/*
 * Base for a session object that serves each session facet from an Autofac container it owns. Each
 * facet property resolves from the container on every read, so whether a caller gets the same
 * instance twice depends on how that service was registered. The token manager is the exception:
 * it is built lazily and kept in a field. Closing or disposing the session disposes the container,
 * after which the facets can no longer be resolved.
 */
using System;
using Autofac;
using FennoRen.Bpa.BpaApi.Scopes.Agents;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    abstract internal class BpaSessionBase : IBpaSession
    {
        protected readonly IContainer _container;

        public BpaSessionBase(IContainer container)
        {
            _container = container ?? throw new ArgumentException(nameof(container));
        }

        public ISteps Steps => Resolve<ISteps>();

        public IAllTasks Tasks => Resolve<IAllTasks>();

        public IToolConnectionCollection ToolConnections => Resolve<IToolConnectionCollection>();

        public IGlobalConnectionXmls ToolConnectionXmls => Resolve<IGlobalConnectionXmls>();

        public IServerOptions Options => Resolve<IServerOptions>();

        /// <summary>
        /// Resolves the concrete RootFolder type and calls LoadFolder on every read, so each access
        /// loads the folder again.
        /// </summary>
        public IFolder RootFolder => Resolve<RootFolder>().LoadFolder();

        public IUsers Users => Resolve<IUsers>();

        public IUser CurrentUser => Resolve<ICurrentUserProvider>().GetCurrentUser();

        public IProvidersRoot Providers => Resolve<IProvidersRoot>();

        public IShortcutGroups ShortcutGroups => Resolve<IShortcutGroups>();

        public IGlobalFormulas Formulas => Resolve<IGlobalFormulas>();

        public IGlobalFunctions Functions => Resolve<IGlobalFunctions>();

        public IGlobalVariables Variables => Resolve<IGlobalVariables>();

        public IServerStatus ServerStatus => Resolve<IServerStatus>();

        public IEventLog EventLog => Resolve<IEventLog>();

        public IEntryLocks Locks => Resolve<IEntryLocks>();

        public ILicenseKeys LicenseKeys => Resolve<ILicenseKeys>();

        public IRepositories Repositories => Resolve<IRepositories>();

        public IOemInformation OemInformation => Resolve<IOemInformation>();

        public IServerMeta ServerMeta => Resolve<IServerMeta>();

        private ITokenManager _tokenManager;

        /// <summary>
        /// Built on first read and kept for the session's life; it does not come from the
        /// container.
        /// </summary>
        public ITokenManager TokenManager => _tokenManager ?? (_tokenManager = new SessionTokenManager());

        public IMaintenance Maintenance => Resolve<IMaintenance>();

        public IAgents Agents => Resolve<IAgents>();

        public IRecycleBin RecycleBin => Resolve<IRecycleBin>();

        public IImportExport ImportExport => Resolve<IImportExport>();

        public virtual void Close()
        {
            _container.Dispose();
        }

        public virtual void Flush()
        {
        }

        /// <summary>
        /// Dispose and Close share one path, so subclasses add their own teardown by overriding
        /// Close.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The right is the boolean property of that name on the current user's native user.
        /// </summary>
        public bool CheckSecurity(string guardPropertyName)
        {
            // guardPropertyName must name a public bool property on the native user's runtime
            // type. Any other name makes GetProperty return null and the call throw, and a
            // non-bool value fails the cast.
            var nativeUser = CurrentUser.NativeUser;
            return (bool)nativeUser.GetType().GetProperty(guardPropertyName).GetValue(nativeUser);
        }

        protected T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        protected T ResolveKeyed<T>(string key)
        {
            return _container.ResolveKeyed<T>(key);
        }
    }
}
