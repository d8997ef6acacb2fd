/*
 * Creates new shortcuts under a group, either only in memory or also written to the store at once.
 * Both paths share one builder. It takes default data with the name and timestamps, a fresh id
 * from the id sequence, the icon index and the target, and then runs a caller-supplied job.
 * Finally it builds a Shortcut from an edge of the new id and the group id.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal class ShortcutCreationService : IShortcutCreationService
    {
        private readonly IShortcutDataRepository _dataRepository;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly INewShortcutDefaultDataFactory _shortcutDefaultDataFactory;
        private readonly IEntryIdSequence _entryIdSequence;
        private readonly CreateShortcutFactory _shortcutFactory;

        public ShortcutCreationService(IShortcutDataRepository dataRepository, StoreEdgeFactory storeEdgeFactory, INewShortcutDefaultDataFactory shortcutDefaultDataFactory, IEntryIdSequence entryIdSequence, CreateShortcutFactory shortcutFactory)
        {
            _dataRepository = dataRepository;
            _storeEdgeFactory = storeEdgeFactory;
            _shortcutDefaultDataFactory = shortcutDefaultDataFactory;
            _entryIdSequence = entryIdSequence;
            _shortcutFactory = shortcutFactory;
        }

        public IShortcut CreateNewInMemory(IEntryId shortcutGroupId, string name, IEntryId targetEntryId, int iconIndex)
        {
            // The no-op job leaves the store untouched; the entry is stored only once Save is
            // called on the returned shortcut.
            return CreateNewInMemory(shortcutGroupId, name, targetEntryId, iconIndex, (_, __) => { });
        }

        public IShortcut CreateNewOnStore(IEntryId shortcutGroupId, string name, IEntryId targetEntryId, int iconIndex)
        {
            return CreateNewInMemory(shortcutGroupId, name, targetEntryId, iconIndex, (newShortcutEntryId, newShortcutChunksSet) =>
            {
                // This saves under the same new id and group as the edge built afterwards, so the
                // stored entry and the returned object refer to the same place.
                _dataRepository.Save(_storeEdgeFactory(newShortcutEntryId, shortcutGroupId), newShortcutChunksSet);
            });
        }

        public IShortcut CreateNewInMemory(IEntryId shortcutGroupId, string name, IEntryId targetEntryId, int iconIndex, Action<IEntryId, IShortcutChunksSet> postConstructionJob)
        {
            var tchset = _shortcutDefaultDataFactory.NewShortcutChunksSet(name);
            var newId = _entryIdSequence.NextShortcutId();
            tchset.IconIndex = iconIndex;
            tchset.TargetEntryId = targetEntryId;
            // The job runs after IconIndex and TargetEntryId are set, so a saving job writes them
            // too; moving it earlier would store a set without them.
            postConstructionJob(newId, tchset);

            var shortcutEdgeId = _storeEdgeFactory(newId, shortcutGroupId);

            var result = _shortcutFactory(shortcutEdgeId, tchset);

            return result;
        }
    }
}
