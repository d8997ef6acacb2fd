/*
 * Gives internal callers the client connector, the config, repository and log stores, and a
 * Windows account validator, each resolved lazily at most once per instance. The stores come from
 * GetStoreMainThread on the connector, so the container must resolve IClientConnector to a
 * ClientConnectorThreaded, or the first access throws InvalidCastException. The chunk-set factory
 * and the exporter are resolved again on every use rather than cached.
 */
using System;
using Autofac;
using FennoRen.Bpa.BpaApi.Internal;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class InternalServicesImpl : IInternalServices
    {
        private readonly IContainer _container;
        private readonly Lazy<object> _configStore;
        private readonly Lazy<object> _logStore;
        private readonly Lazy<object> _repoStore;
        private readonly Lazy<object> _clientConnector;
        private readonly Lazy<IInternalWindowsAccountValidator> _windowsAccountValidator;

        public InternalServicesImpl(IContainer container)
        {
            _container = container;
            // Lazy uses its default thread-safe mode here, so concurrent first reads create only
            // one value.
            _clientConnector = new Lazy<object>(
                () => (ClientConnectorThreaded)_container.Resolve<IWTYPESLib.IClientConnector>());
            // The three store initializers differ only in the store type they ask the connector
            // for.
            _configStore = new Lazy<object>(
                () =>
                {
                    ((ClientConnectorThreaded)_container.Resolve<IWTYPESLib.IClientConnector>()).GetStoreMainThread(
                            IWTYPESLib._STORETYPE.StoreTypeConfig, out IWTYPESLib.IStoreMain cfgStore);
                    return cfgStore;
                });
            _repoStore = new Lazy<object>(
                () =>
                {
                    ((ClientConnectorThreaded)_container.Resolve<IWTYPESLib.IClientConnector>()).GetStoreMainThread(
                            IWTYPESLib._STORETYPE.StoreTypeRepository, out IWTYPESLib.IStoreMain cfgStore);
                    return cfgStore;
                });
            _logStore = new Lazy<object>(
                () =>
                {
                    ((ClientConnectorThreaded)_container.Resolve<IWTYPESLib.IClientConnector>()).GetStoreMainThread(
                            IWTYPESLib._STORETYPE.StoreTypeLog, out IWTYPESLib.IStoreMain cfgStore);
                    return cfgStore;
                });
            _windowsAccountValidator = new Lazy<IInternalWindowsAccountValidator>(
                () => _container.Resolve<IInternalWindowsAccountValidator>());
        }

        public IEntryChunksSet CreateChunksSetFromBytes(byte[] bytes)
        {
            // The factory delegate is resolved on each call and applied to the given bytes.
            return _container.Resolve<CreateChunksSetFactoryDelegate>().Invoke(bytes);
        }

        /// <summary>
        /// Not cached, so each read may return a different instance, depending on how the container
        /// registers it.
        /// </summary>
        public IChunksSetExporter ChunksSetExporter => _container.Resolve<IChunksSetExporter>();

        public object ClientConnector => _clientConnector.Value;

        public object ConfigStore => _configStore.Value;

        public object RepositoryStore => _repoStore.Value;

        public object LogStore => _logStore.Value;

        public IInternalWindowsAccountValidator WindowsAccountValidator => _windowsAccountValidator.Value;
    }
}
