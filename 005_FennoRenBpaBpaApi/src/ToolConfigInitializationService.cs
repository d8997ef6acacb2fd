using System;

using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Prepares a step tool's COM config object against the in-process stores, then runs the
    /// caller's job on it while it is initialized.
    /// </summary>
    internal class ToolConfigInitializationService : IToolConfigInitializer
    {
        private readonly Func<IStoreMain> _getStoreMain;
        private readonly Func<IStoreMain> _getStoreLog;
        private readonly Func<IAPConfigCallback> _getAPConfigCallback;

        public ToolConfigInitializationService(
            Lazy<IInProcessComConfigStoreProvider> inProcessStoreProvider,
            Lazy<IInProcessComLogStoreProvider> inProcessLogStoreProvider,
            Func<IAPConfigCallback> getAPConfigCallback)
        {
            // The providers are created and read on each call, not when this service is made, so
            // every job sees the store current at that time and a .tksx session without a
            // background full product session opens until a tool configuration is needed.
            _getStoreMain = () => inProcessStoreProvider.Value.Store;
            _getStoreLog = () => inProcessLogStoreProvider.Value.Store;
            _getAPConfigCallback = getAPConfigCallback;
        }

        public void DoInitializedConfigJob(IToolConfigWrapper stepConfigObject, Action<IToolConfigWrapper> configJob)
        {
            IWENTRYID eId = new IWENTRYID
            {
                dwSeqID = 0,
                etEntryType = ENTRYTYPE.ET_NS_OBJECT,
                guidEntryType = Guid.Empty
            };

            IAPConfigCallback callback = _getAPConfigCallback();
            IStoreMain storeMain = _getStoreMain();
            IStoreMain storeLog = _getStoreLog();

            // A threaded wrapper is swapped for its inner object for this thread, so Init receives
            // the COM object it expects rather than the managed wrapper.
            if (storeMain is CoreInfrastructure.Threaded.StoreMainThreaded threadedStore)
            {
                storeMain = threadedStore.InnerForThread;
            }

            if (storeLog is CoreInfrastructure.Threaded.StoreMainThreaded threadedStoreLog)
            {
                storeLog = threadedStoreLog.InnerForThread;
            }

            ((IAPConfigServices)stepConfigObject).Init(storeMain, storeLog, callback, eId, 1, new byte[] { });
            
            // The job only runs after Init, so it always sees an initialized config object.
            configJob(stepConfigObject);
        }
    }
}
