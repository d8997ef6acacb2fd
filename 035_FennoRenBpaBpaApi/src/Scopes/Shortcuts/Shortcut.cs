/*
 * Wraps one stored shortcut: its edge id, made of an entry id plus a parent, and a chunk set
 * holding its fields. Every property reads or writes that chunk set directly, so changes stay in
 * memory until Save hands the set and the edge to the repository. Load swaps in a fresh set read
 * from the repository by entry id, dropping unsaved edits. Delete removes the entry by the same
 * id.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal class Shortcut : IShortcut
    {
        /// <summary>
        /// This field is not readonly because Load replaces it with the set read from the store.
        /// </summary>
        private IShortcutChunksSet _chunksSet;
        private readonly IStoreEdgeId _shortcutEdgeId;
        private readonly IShortcutDataRepository _shortcutDataRepository;

        public Shortcut(IStoreEdgeId shortcutEdgeId, IShortcutChunksSet chunksSet, IShortcutDataRepository shortcutDataRepository)
        {
            _chunksSet = chunksSet;
            _shortcutEdgeId = shortcutEdgeId;
            _shortcutDataRepository = shortcutDataRepository;
        }

        public IEntryId EntryId => _shortcutEdgeId.EntryId;

        public IEntryId TargetItemId
        {
            get => _chunksSet.TargetEntryId;
            set => _chunksSet.TargetEntryId = value;
        }

        public int Index
        {
            get => _chunksSet.Index;
            set => _chunksSet.Index = value;
        }

        public int IconIndex
        {
            get => _chunksSet.IconIndex;
            set => _chunksSet.IconIndex = value;
        }

        public Guid IconGuid
        {
            get => _chunksSet.IconGuid;
            set => _chunksSet.IconGuid = value;
        }

        public Guid ToolCategoryIconGuid
        {
            get => _chunksSet.ToolCategoryIconGuid;
            set => _chunksSet.ToolCategoryIconGuid = value;
        }

        public string ToolCategoryName
        {
            get => _chunksSet.ToolCategoryName;
            set => _chunksSet.ToolCategoryName = value;
        }

        public string Name
        {
            get => _chunksSet.Name;
            set => _chunksSet.Name = value;
        }

        public void Delete()
        {
            _shortcutDataRepository.Delete(_shortcutEdgeId.EntryId);
        }

        public void Load()
        {
            _chunksSet = _shortcutDataRepository.Load(_shortcutEdgeId.EntryId);
        }

        public void Save()
        {
            // The edge id, not just the entry id, is passed so the repository gets the parent
            // group together with the entry.
            _shortcutDataRepository.Save(_shortcutEdgeId, _chunksSet);
        }
    }
}
