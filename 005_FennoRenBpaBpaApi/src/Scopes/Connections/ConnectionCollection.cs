/*
 * Resolves tool connection repositories by provider GUID, and builds, validates and enumerates
 * tool connections from them. Each provider lookup goes through a newly created action-providers
 * enumerator, and the provider's Global GUID selects the repository. A new connection keeps its
 * key and display name inside its configuration object. Delegates reach those values, and each
 * delegate call opens and disposes a repository. Per-provider listings are deferred until they are
 * enumerated, while the cross-provider listing is built eagerly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Data;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal class ConnectionCollection : IToolConnectionCollection
    {
        /// <summary>
        /// Invoked once per lookup, so every method works against a newly created provider
        /// enumerator rather than a cached one.
        /// </summary>
        private readonly CreateActionProvidersEnumeratorDelegate _createActionProvidersEnumeratorDelegate;
        private readonly CreateConnectionDelegate _createConnectionDelegate;
        private readonly IToolConnectionObjectFactory _toolConnectionDataFactory;
        private readonly IToolConnectionRepositoryProvider _toolConnectionRepositoryProvider;
        private readonly RepositoryEnumerableFactory _repositoryEnumerableFactory;

        public ConnectionCollection(CreateActionProvidersEnumeratorDelegate createActionProvidersEnumeratorDelegate,
            CreateConnectionDelegate createConnectionDelegate, IToolConnectionObjectFactory toolConnectionDataFactory,
            IToolConnectionRepositoryProvider toolConnectionRepositoryProvider, RepositoryEnumerableFactory repositoryEnumerableFactory) {
            _createActionProvidersEnumeratorDelegate = createActionProvidersEnumeratorDelegate;
            _createConnectionDelegate = createConnectionDelegate;
            _toolConnectionDataFactory = toolConnectionDataFactory;
            _toolConnectionRepositoryProvider = toolConnectionRepositoryProvider;
            _repositoryEnumerableFactory = repositoryEnumerableFactory;
        }

        private IEnumerable<IRegistryProviderInfo> GetAvailableProviders()
        {
            var providerEnum = _createActionProvidersEnumeratorDelegate();
            return providerEnum.GetProviders();
        }

        private IGlobalConnectionRepository GetToolConnectionStore(IRegistryProviderInfo toolInfo)
        {

            // guid will be empty for action factory providers -they should not have connection stores
            return _toolConnectionRepositoryProvider.GetConnectionRepository(toolInfo.Global);
        }

        /// <summary>
        /// Looks up the provider by GUID and maps its Global GUID to a repository; the shown
        /// callers wrap the result in using, so each call yields a repository that the caller
        /// disposes.
        /// </summary>
        public IGlobalConnectionRepository GetGlobalConnectionRepositoryForTool(Guid providerGuid) {
            var actionProvidersEnumerator = _createActionProvidersEnumeratorDelegate();
       
            var providerInfo = actionProvidersEnumerator.GetProvider(providerGuid);
            
            return _toolConnectionRepositoryProvider.GetConnectionRepository(providerInfo.Global);
        }

        /// <summary>
        /// Asks the provider's repository for a default settings object and disposes it, then hands
        /// the settings to the validating overload below, so the repository is opened once here and
        /// again there.
        /// </summary>
        public IToolConnection NewConnection(Guid toolGuid)
        {
            // The repository is resolved through the same provider lookup as GetGlobalConnectionRepositoryForTool.
            object settings;
            using (var connectionStore = GetGlobalConnectionRepositoryForTool(toolGuid)) {
                settings = connectionStore.NewSettingsInstance();
            }

            return NewConnection(toolGuid, settings);
        }

        /// <summary>
        /// Throws ArgumentException before anything is built when the repository's IsConfiguration
        /// check rejects the configuration object.
        /// </summary>
        public IToolConnection NewConnection(Guid toolGuid, object configuration)
        {

            using (var toolRepo = GetGlobalConnectionRepositoryForTool(toolGuid)) {
                if (!toolRepo.IsConfiguration(configuration)) {
                    throw new ArgumentException($"The passed configuration object is not valid for the provider {toolGuid}");
                }
            }

            // The header holds no key or name of its own: its getters and setters read and write
            // them inside the configuration object, each call opening a repository for toolGuid
            // and disposing it right after, so edits made through the header change the
            // configuration the connection stores.
            var connectionHeader = _toolConnectionDataFactory.CreateHeader(toolGuid, () => {
                using (var toolRepo = GetGlobalConnectionRepositoryForTool(toolGuid)) { 
                    return toolRepo.GetKeyFromConfiguration(configuration);
                }
            }, newKey => {
                using (var toolRepo = GetGlobalConnectionRepositoryForTool(toolGuid)) {
                    toolRepo.SetKeyInConfiguration(configuration, newKey);
                }
                
            }, () => {
                using (var toolRepo = GetGlobalConnectionRepositoryForTool(toolGuid)) {
                    return toolRepo.GetDisplayNameFromConfiguration(configuration);
                }
            }, displayName =>
            {
                using (var toolRepo = GetGlobalConnectionRepositoryForTool(toolGuid)) { 
                    toolRepo.SetDisplayNameInConfiguration(configuration, displayName);
                }
            });
            
            // The connection receives a repository factory rather than an open repository, so each
            // of its store operations opens its own repository.
            var connection = _toolConnectionDataFactory.CreateConnection(connectionHeader, configuration,
                () => GetGlobalConnectionRepositoryForTool(toolGuid));

            return connection;
        }

        /// <summary>
        /// Returns a deferred sequence: nothing is read until enumeration, when the enumerable
        /// factory obtains the repository and runs the query; ToList builds every envelope while
        /// that repository is still open, and the display name passed is string.Empty, unlike in
        /// GetAllConnections.
        /// </summary>
        public IEnumerable<IToolConnectionEnvelope> GetConnectionsForProvider(Guid providerAnyGuid)
        {
            return _repositoryEnumerableFactory.Invoke(
                () => GetGlobalConnectionRepositoryForTool(providerAnyGuid),
                (connectionRepository) => connectionRepository
                    .GetAll()
                    .Select(c => _createConnectionDelegate(providerAnyGuid, string.Empty, c, connectionRepository)).ToList()
            );
        }

        /// <summary>
        /// Walks every available provider eagerly, skips any provider whose repository comes back
        /// null, and tags each envelope with that provider's own GUID and display name.
        /// </summary>
        public IEnumerable<IToolConnectionEnvelope> GetAllConnections()
        {
            var result = new List<IToolConnectionEnvelope>();
            var providers = GetAvailableProviders();

            foreach (var provider in providers)
            {
                // connection store for the provider
                var connectionRepository = GetToolConnectionStore(provider);
                if (connectionRepository != null)
                {
                    result.AddRange(connectionRepository.GetAll().Select(c => _createConnectionDelegate(provider.ProviderGuid, provider.DisplayName, c, connectionRepository)));
                }
            }

            return result;
        }


    }

}
