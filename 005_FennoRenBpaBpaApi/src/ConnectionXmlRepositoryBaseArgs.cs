/*
 * Bundles the configuration stores and the entry-id factory that a connection repository needs.
 */
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi
{
    class ConnectionXmlRepositoryBaseArgs
    {
        public ConnectionXmlRepositoryBaseArgs(
            IConfigStore storeMain, IEntryIdFactory entryIdFactory, IInProcessComConfigStoreProvider nativeStore)
        {
            StoreMain = storeMain;
            // The root entry id is created once here, so every user of this instance shares the
            // same RootId.
            RootId = entryIdFactory.CreateRootEntryId();
            EntryIdFactory = entryIdFactory;

            NativeStoreMain = nativeStore;
        }
        public IConfigStore StoreMain { get; }
        public IEntryId RootId { get; }
        public IEntryIdFactory EntryIdFactory;
        public  IInProcessComConfigStoreProvider NativeStoreMain { get; }
    }
}
