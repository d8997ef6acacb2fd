/*
 * Pairs an entry id with a deferred open. Each OpenEntry call rereads the entry's chunks from the
 * store and builds a new repository entry through the factory, so every call re-decodes all of its
 * values.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryEntryId : IRepositoryEntryId
    {
        private readonly Func<IRepositoryEntry> _openEntry;

        public RepositoryEntryId(
            IEntryId entryId,
            IRepository repository,
            IRepositoryStore repositoryStore,
            RepositoryEntryFactory repositoryEntryFactory)
        {
            Id = entryId;
            _openEntry = () =>
            {
                var chunkSet = repositoryStore.OpenEntry(entryId);
                return repositoryEntryFactory(repository, new ChunksSetWithId(entryId, chunkSet));
            };
        }
        public IEntryId Id { get; }

        public IRepositoryEntry OpenEntry()
        {
            return _openEntry();
        }
    }
}
