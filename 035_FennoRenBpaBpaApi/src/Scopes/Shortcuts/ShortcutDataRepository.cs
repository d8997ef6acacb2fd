/*
 * Stores shortcut entries in the config store under the shortcut entry-type GUID and lists them
 * beneath a parent shortcut group in the user-settings scope. It converts between raw entry chunk
 * sets and typed shortcut chunk sets at its boundary. Save unwraps ChunksSet for the base
 * repository, and the explicit Load wraps whatever the base returns.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    using FennoRen.Bpa.BpaApi.Repositories;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ShortcutDataRepository : GenericDataRepository, IShortcutDataRepository
    {
        public static readonly Guid ETGUID_SHORTCUT = new Guid("{F34859C7-3FFE-4638-8ACE-670AAE6B89AE}");
        private readonly IConfigStore _configStore;
        private readonly Func<IEntryChunksSet, IShortcutChunksSet> _shortcutChunksSetFactory;

        public ShortcutDataRepository(IConfigStore configStore, StoreEdgeFactory storeEdgeFactory, Func<IEntryChunksSet, IShortcutChunksSet> shortcutChunksSetFactory)
          : base(configStore, ETGUID_SHORTCUT, storeEdgeFactory)
        {
            _configStore = configStore;
            _shortcutChunksSetFactory = shortcutChunksSetFactory;
        }

        public override IEnumerable<IEntryChunksSetWithId> ListItems(Func<IEntryId, IEntryChunksSet, bool> onEntryJob)
        {
            // Listing without a parent is not offered; callers use the group-scoped overload
            // below.
            throw new NotImplementedException("use ListItems with forShortcutGroup");
        }

        public IEnumerable<Tuple<IEntryId, IShortcutChunksSet>> ListItems(IShortcutGroup forShortcutGroup)
        {
            // The Select is deferred, so each enumeration of the result wraps the store's items
            // again in new chunk set views.
            var result = _configStore.ListItemsByParent(forShortcutGroup.EntryId, EntryScopeEnum.etUserSettings, ETGUID_SHORTCUT)
                .Select(e => new Tuple<IEntryId, IShortcutChunksSet>(e.Id, _shortcutChunksSetFactory(e.Data)));
            return result;
        }

        public new IStoreEdgeId Save(IStoreEdgeId edgeId, IShortcutChunksSet data)
        {
            return base.Save(edgeId, data.ChunksSet);
        }

        IShortcutChunksSet IShortcutDataRepository.Load(IEntryId entryId)
        {
            var chunksSet = Load(entryId);
            var result = _shortcutChunksSetFactory(chunksSet);
            return result;
        }
    }
}
