/*
 * Base repository that reads, writes, deletes and lists config store entries of one entry type
 * guid. The methods taking a bare IEntryId check that type and throw ArgumentException otherwise,
 * while the edge overload of Save does not check it. Both Save overloads call the virtual
 * ValidateEntryData before writing, so a subclass can stop a write by throwing.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Repositories
{
    internal class GenericDataRepository
    {
        private readonly IConfigStore _configStore;
        private readonly Guid _entryType;
        private readonly StoreEdgeFactory _storeEdgeFactory;

        public GenericDataRepository(IConfigStore configStore, Guid entryType, StoreEdgeFactory storeEdgeFactory)
        {
            _configStore = configStore;
            _entryType = entryType;
            _storeEdgeFactory = storeEdgeFactory;
        }

        public void Save(IEntryId entryId, IEntryChunksSet data)
        {
            ValidateEntry(entryId);
            // With no parent known, validation gets an edge whose parent is null, and the entry is
            // saved without a parent.
            ValidateEntryData(_storeEdgeFactory(entryId, null), data);
            _configStore.SaveEntry(entryId, 0, data);
        }

        public IStoreEdgeId Save(IStoreEdgeId edgeId, IEntryChunksSet data)
        {
            ValidateEntryData(edgeId, data);
            _configStore.SaveEntry(edgeId.EntryId, edgeId.ParentId, 0, data);
            return edgeId;
        }


        public void Delete(IEntryId entryId)
        {
            ValidateEntry(entryId);
            _configStore.RecursiveDelete(entryId);
        }

        public IEntryChunksSet Load(IEntryId entryId)
        {
            ValidateEntry(entryId);
            return _configStore.OpenEntry(entryId);
        }

        public virtual IEnumerable<IEntryChunksSetWithId> ListItems(Func<IEntryId, IEntryChunksSet, bool> onEntryJob)
        {
            return _configStore.ListItemsByType(_entryType, (eid, data) => onEntryJob(eid, data));
        }

        protected virtual void ValidateEntryData(IStoreEdgeId edgeId, IEntryChunksSet data)
        {

        }
        private void ValidateEntry(IEntryId entryId)
        {
            if (entryId.Type != _entryType)
                throw new ArgumentException($"{entryId}");
        }
    }
}
