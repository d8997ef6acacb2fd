/*
 * Presents a repository stored as a chunk set: its properties read and write four-character-tagged
 * chunks of that entry's data. Entry queries go through the repository store, listing items either
 * by parent or by this repository's Guid used as the type. Child and all-entry enumerations keep
 * only items whose LKP4 chunk parses as a Guid and wrap them with the entry factory. The count
 * methods use the same listings without that filter, so a count can exceed the number of entries
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeServices.Enums;
using IWTYPESLib;

// ReSharper disable RedundantNameQualifier

namespace FennoRen.Bpa.BpaApi
{
    internal class Repository : IRepository
    {
        private readonly IEntryChunksSetWithId _entryChunksSetWithId;
        private readonly IUsers _users;
        private readonly IRepositoryStore _repositoryStore;
        private readonly RepositoryEntryFactory _repositoryEntryFactory;

        public Repository(
            IEntryChunksSetWithId entryChunksSetWithId,
            IUsers users,
            RepositorySchemasFactory repositorySchemasFactory,
            RepositoryEntryFactory repositoryEntryFactory,
            IRepositoryStore repositoryStore)
        {
            _repositoryStore = repositoryStore;
            _entryChunksSetWithId = entryChunksSetWithId;
            _users = users;
            _repositoryEntryFactory = repositoryEntryFactory;
            // The fields are assigned before the schemas factory is called, because that factory
            // receives this instance.
            Schemas = repositorySchemasFactory.Invoke(this, _entryChunksSetWithId.Id);
        }

        public IEntryId EntryId => _entryChunksSetWithId.Id;

        public IRepositorySchemas Schemas { get; }

        public string Name
        {
            get => _entryChunksSetWithId.Data.GetTextChunk("RPNM");
            // Both RPNM and LKP1 are written, so the two chunks stay equal, matching how Create
            // initialises them.
            set
            {
                _entryChunksSetWithId.Data.AddTextChunk("RPNM", value);
                _entryChunksSetWithId.Data.AddTextChunk("LKP1", value);
            }
        }

        public Guid Guid => _entryChunksSetWithId.Data.GetGuidChunk("RPGD");

        public string Description
        {
            // Returns an empty string when the RPDS chunk is absent.
            get => _entryChunksSetWithId.Data.GetTextChunk("RPDS", "");
            set => _entryChunksSetWithId.Data.AddTextChunk("RPDS", value);
        }

        public IUser Creator
        {
            get
            {
                var entryId = _entryChunksSetWithId.Data.GetEntryIdChunk("RPCR");
                // The user is matched on the sequence id of the stored RPCR entry id.
                var user = _users.GetSingle(u => u.UserId.Id == entryId.dwSeqID);
                return user;
            }
        }

        public DateTime CreatedAt => _entryChunksSetWithId.Data.GetLocalFileTimeChunk("RPCT");

        public IUser ModifiedBy
        {
            get
            {
                var entryId = _entryChunksSetWithId.Data.GetEntryIdChunk("RPMU");
                var user = _users.GetSingle(u => u.UserId.Id == entryId.dwSeqID);
                return user;
            }
        }

        public DateTime ModifiedAt => _entryChunksSetWithId.Data.GetLocalFileTimeChunk("RPMD");
        public DateTime ResetAt => _entryChunksSetWithId.Data.GetLocalFileTimeChunk("RPRS");

        public IEnumerable<IRepositoryEntry> GetChildEntries()
        {
            // Casting to INativeStore throws InvalidCastException if the store does not implement
            // it. The listing asks for entry-scope children whose type is this repository's Guid.
            var items = ((INativeStore)_repositoryStore).ListItemsByParent(_entryChunksSetWithId.Id, EntryScopeEnum.ESCP_RR_ENTRY, Guid);

            foreach (var item in items)
            {
                // A RepositoryEntry parses LKP4 as its schema Guid in its constructor. Skipping
                // items without a valid Guid keeps that parse from throwing.
                if (Guid.TryParse(item.Data.GetTextChunk("LKP4"), out _))
                {
                    var itemAsRepoEntry = _repositoryEntryFactory.Invoke(this, item);
                    yield return itemAsRepoEntry;
                }
            }
        }

        /// <summary>
        /// Because this is an iterator, the store is queried only on the first MoveNext, not when
        /// the method is called.
        /// </summary>
        public IEnumerable<IRepositoryEntry> GetAllEntries()
        {
            var items = ((INativeStore)_repositoryStore).ListItemsByType(Guid);

            foreach (var item in items)
            {
                // Listing by type returns items of every scope, so only entry-scope items are
                // kept.
                if (item.Id.Scope == EntryScopeEnum.ESCP_RR_ENTRY && Guid.TryParse(item.Data.GetTextChunk("LKP4"), out _))
                {
                    var itemAsRepoEntry = _repositoryEntryFactory.Invoke(this, item);
                    yield return itemAsRepoEntry;
                }
            }
        }

        public int CountChildEntries()
        {
            // Unlike GetChildEntries, this count does not filter on LKP4.
            var items = ((INativeStore)_repositoryStore).ListItemsByParent(_entryChunksSetWithId.Id, EntryScopeEnum.ESCP_RR_ENTRY, Guid);
            var count = items.Count();
            return count;

        }

        public int CountAllEntries()
        {
            var items = ((INativeStore)_repositoryStore).ListItemsByType(Guid);
            var count = items
                .Where(e => e.Id.Scope == EntryScopeEnum.ESCP_RR_ENTRY)
                .Count();
            return count;
        }
    }
}
