/*
 * Declares a factory delegate that creates a main store for a store type; the store extends the
 * store domain with Close and Flush.
 */
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxStoreMain TksxStoreMainFactory(_STORETYPE_DOMAIN StoreType);

    internal interface ITksxStoreMain : IStoreMainDomain
    {
        void Close();

        void Flush();
    }
}
