/*
 * Represents one stored shortcut group and the shortcuts beneath it. The group's name lives in a
 * group chunk set that the group repository persists through Load, Save and Delete, as for a
 * single shortcut. Shortcuts are created through the creation service with this group's entry id
 * as parent, after the naming policy has checked the name. They are listed by asking the shortcut
 * repository for the items under this group and wrapping each in a Shortcut whose edge points back
 * here.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    internal class ShortcutGroup : IShortcutGroup
    {
        /// <summary>
        /// Load replaces this set, so edits to Name are lost unless Save runs first.
        /// </summary>
        private IShortcutGroupChunksSet _chunksSet;
        private readonly IStoreEdgeId _shortcutGroupEdgeId;
        private readonly Func<IEntryChunksSet, IShortcutChunksSet> _shortcutChunksSetFactory;
        private readonly CreateShortcutFactory _shortcutFactory;
        private readonly IShortcutDataRepository _shortcutDataRepository;
        private readonly IShortcutNamingPolicy _namingPolicy;
        private readonly IShortcutCreationService _shortcutCreationService;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly IShortcutGroupDataRepository _shortcutGroupDataRepository;

        public ShortcutGroup(IStoreEdgeId shortcutGroupEdgeId, IShortcutGroupChunksSet chunksSet,
            IShortcutDataRepository shortcutDataRepository, Func<IEntryChunksSet, IShortcutChunksSet> shortcutChunksSetFactory, 
            CreateShortcutFactory shortcutFactory, IShortcutCreationService shortcutCreationService, IShortcutNamingPolicy namingPolicy,
            StoreEdgeFactory storeEdgeFactory, IShortcutGroupDataRepository shortcutGroupDataRepository)
        {
            _chunksSet = chunksSet;
            _shortcutGroupEdgeId = shortcutGroupEdgeId;
            _shortcutChunksSetFactory = shortcutChunksSetFactory;
            _shortcutFactory = shortcutFactory;
            _shortcutDataRepository = shortcutDataRepository;
            _namingPolicy = namingPolicy;
            _shortcutCreationService = shortcutCreationService;
            _storeEdgeFactory = storeEdgeFactory;
            _shortcutGroupDataRepository = shortcutGroupDataRepository;
        }

        public IEntryId EntryId => _shortcutGroupEdgeId.EntryId;

        public string Name
        {
            get => _chunksSet.Name;
            set => _chunksSet.Name = value;
        }

        public IShortcut NewShortcut(string name, IEntryId targetEntryId, int iconIndex)
        {
            _namingPolicy.ValidateName(name);
            // This only builds the shortcut; it reaches the store when Save is called on it.
            return _shortcutCreationService.CreateNewInMemory(_shortcutGroupEdgeId.EntryId, name, targetEntryId, iconIndex);
        }

        public IShortcut CreateShortcut(string name, IEntryId targetEntryId, int iconIndex)
        {
            _namingPolicy.ValidateName(name);
            // Unlike NewShortcut, this writes the entry before it returns.
            return _shortcutCreationService.CreateNewOnStore(_shortcutGroupEdgeId.EntryId, name, targetEntryId, iconIndex);
        }

        public IEnumerator<IShortcut> GetEnumerator()
        {
            // The query is evaluated lazily: the repository is asked when enumeration starts, and
            // every pass builds new Shortcut objects from what it returns.
            IEnumerable<IShortcut> result =
                from e in _shortcutDataRepository.ListItems(this)
                let shortcutEdgeId =
                    _storeEdgeFactory(e.Item1, this.EntryId)
                select _shortcutFactory(shortcutEdgeId, e.Item2);

            return result.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Delete()
        {
            _shortcutGroupDataRepository.Delete(_shortcutGroupEdgeId.EntryId);
        }

        public void Load()
        {
            _chunksSet = _shortcutGroupDataRepository.Load(_shortcutGroupEdgeId.EntryId);
        }

        public void Save()
        {
            _shortcutGroupDataRepository.Save(_shortcutGroupEdgeId, _chunksSet);
        }
    }
}
