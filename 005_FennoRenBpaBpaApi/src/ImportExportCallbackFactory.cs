/*
 * Declares a delegate that builds import/export callbacks from an entry id mapper and a config
 * store.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IAPImportExportCallback ImportExportCallbackFactory(
        EntryIdMapperDelegate entryIdMapper,
        IConfigStore configStore);
}
