/*
 * Hands a native IStoreMain to its consumers. The config, log and repository providers add no
 * behaviour and differ only in the interface they implement, so each store role can be requested
 * separately while all share the same Store property.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class InProcessComConfigStoreProvider : InProcessComStoreProvider, IInProcessComConfigStoreProvider
    {
        public InProcessComConfigStoreProvider(IStoreMain store) : base(store) { }
    }

    internal class InProcessComStoreProvider: IInProcessComProcessComStoreProvider
    {
        public InProcessComStoreProvider(IStoreMain store) {
            Store = store;
        }

        /// <summary>
        /// Set once in the constructor; StoreEntry and SpecializedStoreEntryFactory read it when
        /// they are built.
        /// </summary>
        public IStoreMain Store { get; }
    }

    internal class LogStoreProvider : InProcessComStoreProvider, IInProcessComLogStoreProvider
    {
        public LogStoreProvider(IStoreMain store) : base(store)
        {
        }
    }

    internal class RepositoryStoreProvider : InProcessComStoreProvider, IInProcessComRepositoryStoreProvider
    {
        public RepositoryStoreProvider(IStoreMain store) : base(store)
        {
        }
    }

}
