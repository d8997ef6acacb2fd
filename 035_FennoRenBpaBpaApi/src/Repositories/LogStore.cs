/*
 * Native store for log data that only forwards its dependencies to NativeStore, passing the chunk
 * set factory before the entry id factory.
 */
namespace FennoRen.Bpa.BpaApi.Repositories
{
    internal class LogStore : NativeStore
    {
        public LogStore(IStoreMainDomain store, IEntryIdFactory entryFactory, EntryChunksSetFactory chunksSetFactory, ICancellationService cancellationService, IEntryIdComparer entryIdComparer) : base(store, chunksSetFactory, entryFactory, cancellationService, entryIdComparer)
        {
        }
    }
}
