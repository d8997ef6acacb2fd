/*
 * Loads, lists, saves and deletes global variables in a config store. Each variable is a
 * server-scope configuration entry under the globals root, and its value lives in a child value
 * entry. When listing or loading, the value lookup is wrapped in a Lazy, so the store is queried
 * for it only when the Lazy's Value is first read. If no value entry exists, a default chunk set
 * is used. Save checks that the name is unique among the entry's siblings, writes the
 * configuration entry, and then writes or updates the single value entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FennoRen.Bpa.BpaApi.NativeStructures.ConfigStore;
using FennoRen.Bpa.BpaApi.NativeStructures.Files;

[assembly: InternalsVisibleTo("FennoRen.Bpa.BpaApi.Domain.Tests")]

namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalVariableDataRepository : IGlobalVariableDataRepository
    {
        private readonly IConfigStore _configStore;
        private readonly IGlobalsConfigRootLocator _rootLocator;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly IEntryIdComparer _entryIdComparer;
        private readonly GlobalVariableChunksSetFactory _chunksSetFactory;
        private readonly Func<IEntryChunksSet> _defaultChunksSetFactory;
        private readonly IEntryIdSequence _entryIdSequence;

        public GlobalVariableDataRepository(IConfigStore configStore, IGlobalsConfigRootLocator rootLocator,
            StoreEdgeFactory storeEdgeFactory, IEntryIdComparer entryIdComparer,
            Func<IEntryChunksSet> defaultChunksSetFactory, GlobalVariableChunksSetFactory chunksSetFactory,
            IEntryIdSequence entryIdSequence)
        {
            _rootLocator = rootLocator;
            _configStore = configStore;
            _storeEdgeFactory = storeEdgeFactory;
            _entryIdComparer = entryIdComparer;
            _chunksSetFactory = chunksSetFactory;
            _defaultChunksSetFactory = defaultChunksSetFactory;
            _entryIdSequence = entryIdSequence;
        }

        public void Delete(IEntryId entryId)
        {
            _configStore.RecursiveDelete(entryId);
        }

        public IEnumerable<Tuple<IStoreEdgeId, IGlobalVariableChunksSet>> ListItems()
        {
            // The root id becomes the parent in every store edge built below.
            var rootId = _rootLocator.GetRoot();
            var items = _configStore.ListItemsByParent(_rootLocator.GetRoot(), Scope, Type, (_, __) => true);

            var processedItems = items
                .Select<IEntryChunksSetWithId, Tuple<IStoreEdgeId, IGlobalVariableChunksSet>>(i =>
                {
                    // getNext returns true on its first call and then replaces itself with a
                    // function returning false, so the filter handed to the store admits only the
                    // first value entry it is asked about for this item.
                    Func<bool> getNext = null;
                    getNext = () =>
                    {
                        getNext = () => false;
                        return true;
                    };
                    var valueChunkSet = new Lazy<IEntryChunksSet>(() =>
                    {
                        //Chunksetの値をセット
                        var result = _configStore
                            .ListItemsByParent(i.Id, EntryScopeEnum.EntryScopeServer, EntryType.ETGUID_GLOBALVARVALUE,
                                (eid, s) => getNext())
                            .FirstOrDefault();
                        // With no value entry, a default chunk set from _defaultChunksSetFactory
                        // is used, so every variable has a value set to work with.
                        return result == null ? _defaultChunksSetFactory() : result.Data;
                    });
                    return new Tuple<IStoreEdgeId, IGlobalVariableChunksSet>(_storeEdgeFactory(i.Id, rootId),
                        _chunksSetFactory(i.Data, valueChunkSet));
                });

            // The Select projection runs only when the result is enumerated, and again on each
            // enumeration.
            return processedItems;
        }

        public IGlobalVariableChunksSet Load(IEntryId entryId)
        {
            var configChunksSet = _configStore.OpenEntry(entryId);
            var valueChunkSet = new Lazy<IEntryChunksSet>(() =>
            {
                // A null filter is passed here, and FirstOrDefault takes the first value entry
                // listed under this variable.
                var result = _configStore
                    .ListItemsByParent(entryId, EntryScopeEnum.EntryScopeServer, EntryType.ETGUID_GLOBALVARVALUE, null)
                    .FirstOrDefault();
                return result == null ? _defaultChunksSetFactory() : result.Data;
            });
            return _chunksSetFactory(configChunksSet, valueChunkSet);
        }

        public IStoreEdgeId Save(IStoreEdgeId edgeId, IGlobalVariableChunksSet data)
        {
            // A name is taken if any sibling with the same parent, scope and type, other than this
            // entry itself by _entryIdComparer, has a stored name equal to data.Name. Example:
            // saving a variable under its own current name passes, because the only match is the
            // entry itself.
            var nameCheck = _configStore.ListItemsByParent(edgeId.ParentId, edgeId.EntryId.Scope, edgeId.EntryId.Type, null)
                .Any(e => !_entryIdComparer.Equals(e.Id, edgeId.EntryId) && e.Data.GetName() == data.Name);
            if (nameCheck)
            {
                throw new ArgumentOutOfRangeException("Name already exists: " + data.Name);
            }

            // The configuration entry is written first, and the value entry below is saved with
            // this entry's id as its parent.
            _configStore.SaveEntry(edgeId.EntryId, edgeId.ParentId, 0, data.InnerConfigChunksSet);
            // A null value set, as left by GlobalVariable.Save when it detaches one, or a set with
            // no chunks writes no value entry and leaves any existing one untouched.
            if (data.InnerValueChunksSet != null && data.InnerValueChunksSet.GetChunkNames().Count() > 0)
            {
                var existingItem = _configStore
                    .ListItemsByParent(edgeId.EntryId, EntryScopeEnum.EntryScopeServer, EntryType.ETGUID_GLOBALVARVALUE, null)
                    .FirstOrDefault();
                IEntryId valueEntry = null;
                // An existing value entry keeps its id, so a variable keeps a single value entry;
                // a new id is drawn from the sequence only when none exists.
                if (existingItem == null)
                {
                    valueEntry = _entryIdSequence.NextId(EntryScopeEnum.EntryScopeServer,
                        EntryType.ETGUID_GLOBALVARVALUE);
                }
                else
                {
                    valueEntry = existingItem.Id;
                }

                _configStore.SaveEntry(valueEntry, edgeId.EntryId, 0, data.InnerValueChunksSet);
            }

            return edgeId;
        }

        private EntryScopeEnum Scope => EntryScopeEnum.EntryScopeServer;

        private Guid Type => EntryType.ETGUID_GLOBALVARCFG;
    }
}
