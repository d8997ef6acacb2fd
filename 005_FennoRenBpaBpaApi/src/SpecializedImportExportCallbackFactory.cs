/*
 * Builds import/export callbacks from a mapping delegate. One method uses the configuration store
 * captured when this factory was constructed, and the other uses a store supplied by the caller.
 * Both forward to the same factory delegate.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class SpecializedImportExportCallbackFactory : ISpecializedImportExportCallbackFactory
    {
        private readonly ImportExportCallbackFactory _importExportCallbackFactory;
        private readonly IConfigStore _configStore;

        public SpecializedImportExportCallbackFactory(ImportExportCallbackFactory importExportCallbackFactory, IConfigStore configStore)
        {
            _importExportCallbackFactory = importExportCallbackFactory;
            _configStore = configStore;
        }

        public IWTYPESLib.IAPImportExportCallback NewCallbacksWithDefaultStore(EntryIdMapperDelegate entryIdMapper)
        {
            return _importExportCallbackFactory(entryIdMapper, _configStore);
        }

        public IWTYPESLib.IAPImportExportCallback NewCallbacksWithCustomStore(EntryIdMapperDelegate entryIdMapper, IConfigStore store)
        {
            return _importExportCallbackFactory(entryIdMapper, store);
        }
    }
}
