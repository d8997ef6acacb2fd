/*
 * Declares a factory delegate that composes a root entry file from headers, a content store,
 * writing and loading services, and a sequence store.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxFileRoot TksxFileRootFactory(
        ITksxHeaders tksxHeaders,
        IEntryContentStore entryContentStore,
        ITksxFileWritingService writingService,
        IEntryDataLoadService entryDataLoadService,
        IEntrySequenceStore entrySequenceStore);
}
