/*
 * Declares the native repository store as an INativeStore that is also an IObjectContainer of
 * IStoreMainDomain, and implements it by handing every constructor argument straight to
 * NativeStore.
 */
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.Repositories
{
    /// <summary>
    /// The native "repository" store (repositories, their schemas and rows).
    /// </summary>
    internal interface IRepositoryStore : INativeStore, IObjectContainer<IStoreMainDomain>
    {
    }

    /// <summary>
    /// Adds no behaviour of its own; all store operations come from NativeStore.
    /// </summary>
    internal class RepositoryStore : NativeStore, IRepositoryStore
    {
        public RepositoryStore(IStoreMainDomain store, EntryChunksSetFactory chunksSetFactory, IEntryIdFactory entryIdFactory, ICancellationService cancellationService, IEntryIdComparer entryIdComparer)
            : base(store, chunksSetFactory, entryIdFactory, cancellationService, entryIdComparer)
        {
        }
    }
}
