/*
 * Declares a factory delegate that builds an entry load service over a content store and headers.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    delegate IEntryDataLoadService EntryDataLoadServiceFactory(IEntryContentStore entryContentStore, ITksxHeaders tksxHeaders);
}
