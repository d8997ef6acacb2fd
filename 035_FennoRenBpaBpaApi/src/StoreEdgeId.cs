/*
 * Pairs an entry id with its parent id. When the parent is not supplied, it is resolved from the
 * config store on the first read of ParentId.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    class StoreEdgeId : IStoreEdgeId
    {
        private readonly IEntryId _entryId;
        private readonly Lazy<IEntryId> _parentId;
        private readonly IConfigStore _configStore;

        /// <summary>
        /// Used when the parent is unknown, so reading ParentId triggers a store lookup.
        /// </summary>
        public StoreEdgeId(IEntryId entryId, IConfigStore configStore) : this(entryId, null, configStore)
        {
        }

        public StoreEdgeId(IEntryId entryId, IEntryId parentId, IConfigStore configStore)
        {
            _entryId = entryId;
            // The lambda reads _configStore only when it runs, so setting it on the next line is
            // enough; the first ParentId read calls OpenParent once, and Lazy caches the result.
            _parentId = new Lazy<IEntryId>(parentId != null ? () => parentId : (Func<IEntryId>)(() =>
            {
                // Resolve our parent
                var theParentId = _configStore.OpenParent(_entryId).Item1;
                return theParentId;
            }));
            _configStore = configStore;
        }

        public IEntryId EntryId => _entryId;
        public IEntryId ParentId => _parentId.Value;
    }
}
