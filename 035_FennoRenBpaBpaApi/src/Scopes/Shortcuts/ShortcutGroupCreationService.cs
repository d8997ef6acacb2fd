/*
 * Creates shortcut groups for a user, either in memory only or written to the store. The shared
 * builder takes default data from the group data factory and a fresh id from the id sequence, then
 * runs a caller-supplied job. It wraps the result in a group whose edge points to the user. The
 * store path also renumbers all of the user's groups so their indexes run 0, 1, 2 in their current
 * order.
 */
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal class ShortcutGroupCreationService : IShortcutGroupCreationService
    {
        private readonly INewShortcutGroupDefaultDataFactory _shortcutGrupDefaultDataFactory;
        private readonly IEntryIdSequence _entryIdSequence;
        private readonly IShortcutGroupDataRepository _dataRepository;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly CreateShortcutGroupFactory _shortcutGroupFactory;

        public ShortcutGroupCreationService(INewShortcutGroupDefaultDataFactory shortcutGrupDefaultDataFactory, IEntryIdSequence entryIdSequence, StoreEdgeFactory storeEdgeFactory, IShortcutGroupDataRepository dataRepository, CreateShortcutGroupFactory shortcutGroupFactory)
        {
            _shortcutGrupDefaultDataFactory = shortcutGrupDefaultDataFactory;
            _entryIdSequence = entryIdSequence;
            _storeEdgeFactory = storeEdgeFactory;
            _dataRepository = dataRepository;
            _shortcutGroupFactory = shortcutGroupFactory;
        }

        public IShortcutGroup CreateNewOnStore(IEntryId userId, string name)
        {
            var result = CreateNewInMemory(userId, name, (newTaskEntryId, newTaskChunksSet) =>
            {
                _dataRepository.Save(_storeEdgeFactory(newTaskEntryId, userId), newTaskChunksSet);
            });
            // The list is read after the save above, so it includes the new group; ToList fixes
            // the set before the loop writes entries back.
            var shortcutGroupsInScope = _dataRepository.ListItems(userId).ToList();
            int i = 0;
            // OrderBy is stable, so groups with equal indexes keep the store's order. For example,
            // existing indexes 0 and 1 plus the new group's 9999 become 0, 1 and 2, and gaps such
            // as 3 and 7 close up to 0 and 1.
            foreach (var g in shortcutGroupsInScope.OrderBy(g => g.Item2.Index))
            {
                g.Item2.Index = i;
                i++;
                _dataRepository.Save(g.Item1,g.Item2);
            }
            return result;
        }

        public IShortcutGroup CreateNewInMemory(IEntryId userId, string name)
        {
            return CreateNewInMemory(userId, name, (_, __) => { });
        }

        public IShortcutGroup CreateNewInMemory(IEntryId userId, string name, Action<IEntryId, IShortcutGroupChunksSet> postConstructionJob)
        {
            var shortcutGroupChunkSet = _shortcutGrupDefaultDataFactory.NewShortcutGroupChunksSet(name);
            var shortcutGroupEntryId = _entryIdSequence.NextShortcutGroupId();
            postConstructionJob(shortcutGroupEntryId, shortcutGroupChunkSet);

            var shortcutEdgeId = _storeEdgeFactory(shortcutGroupEntryId, userId);

            var result = _shortcutGroupFactory(shortcutEdgeId, shortcutGroupChunkSet);

            return result;
        }
    }
}
