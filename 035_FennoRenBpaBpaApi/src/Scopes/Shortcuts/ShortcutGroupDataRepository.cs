/*
 * Stores shortcut group entries in the config store under the group entry-type GUID, each beneath
 * a user's entry in the user-settings scope. Both listing overloads go through ListDataItems and
 * wrap each raw chunk set in a typed group chunk set. One overload takes the user object and uses
 * its native user's entry id, and the other takes that id directly. The Save overloads and the
 * explicit Load unwrap and wrap the typed set around the base repository's raw chunk set.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    using FennoRen.Bpa.BpaApi.Repositories;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ShortcutGroupDataRepository : GenericDataRepository, IShortcutGroupDataRepository
    {
        public static readonly Guid ETGUID_GROUP = new Guid("{FC39ACCF-5638-4eb2-9E06-7B0FED98FC90}");
        private readonly IConfigStore _configStore;
        private readonly Func<IEntryChunksSet, IShortcutGroupChunksSet> _shortcutGroupChunksSetFactory;

        public ShortcutGroupDataRepository(IConfigStore configStore, Func<IEntryChunksSet, IShortcutGroupChunksSet> shortcutGroupChunksSetFactory, StoreEdgeFactory storeEdgeFactory)
            : base(configStore, ETGUID_GROUP, storeEdgeFactory)
        {
            _configStore = configStore;
            _shortcutGroupChunksSetFactory = shortcutGroupChunksSetFactory;
        }

        public override IEnumerable<IEntryChunksSetWithId> ListItems(Func<IEntryId, IEntryChunksSet, bool> onEntryJob)
        {
            // Listing without a user is refused; callers use an overload that names the user.
            throw new NotSupportedException("See ListItems with the forUser argument");
        }

        public IEnumerable<Tuple<IEntryId, IShortcutGroupChunksSet>> ListItems(IUser forUser)
        {
            var result = ListDataItems(forUser.NativeUser.EntryId)
                .Select(e => new Tuple<IEntryId, IShortcutGroupChunksSet>(
                    e.Item1, _shortcutGroupChunksSetFactory(e.Item2)));
            return result;
        }

        public IEnumerable<Tuple<IEntryId, IShortcutGroupChunksSet>> ListItems(IEntryId userEntryId)
        {
            var result = ListDataItems(userEntryId)
                .Select(e => new Tuple<IEntryId, IShortcutGroupChunksSet>(
                    e.Item1, _shortcutGroupChunksSetFactory(e.Item2)));
            return result;
        }

        public new IStoreEdgeId Save(IStoreEdgeId edgeId, IShortcutGroupChunksSet data)
        {
            return base.Save(edgeId, data.ChunksSet);
        }

        /// <summary>
        /// This overload saves by entry id alone, with no parent edge. ShortcutGroupCreationService
        /// uses it to rewrite existing groups when it renumbers them.
        /// </summary>
        public new void Save(IEntryId entryId, IShortcutGroupChunksSet data)
        {
            base.Save(entryId, data.ChunksSet);
        }

        IShortcutGroupChunksSet IShortcutGroupDataRepository.Load(IEntryId entryId)
        {
            var chunksSet = Load(entryId);
            return _shortcutGroupChunksSetFactory(chunksSet);
        }

        private IEnumerable<Tuple<IEntryId, IEntryChunksSet>> ListDataItems(IEntryId entryId)
        {
            // The store is called here, but the Select is deferred, so the wrapping happens again
            // on each enumeration.
            var result = _configStore.ListItemsByParent(entryId, EntryScopeEnum.etUserSettings, ETGUID_GROUP)
                .Select(e => new Tuple<IEntryId, IEntryChunksSet>(e.Id, e.Data));
            return result;
        }
    }
}
