/*
 * Interface creating import/export callbacks from an entry id mapper, either with a default store
 * or with a given IConfigStore.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ISpecializedImportExportCallbackFactory
    {
        IAPImportExportCallback NewCallbacksWithDefaultStore(
            EntryIdMapperDelegate entryIdMapper);

        IAPImportExportCallback NewCallbacksWithCustomStore(
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore store);
    }
}
