/*
 * Declares a factory delegate that builds a writing service from headers and an entry content
 * store.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxFileWritingService TksxFileSaveServiceFactory(
        ITksxHeaders tksxHeaders,
        IEntryContentStore entryContentStore);
}
