using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Copies an entry with everything below it, from one store (origin) into another or the same
    /// one. Every copied entry gets a new id of the same scope and type; the whole tree is read and
    /// mapped first, so afterLoad can look up the new id of any entry of the tree, then each entry
    /// is passed through afterLoad and beforeSave and saved below the copy of its parent.
    /// </summary>
    internal class EntriesCopying : IEntriesCopying
    {
        private readonly IConfigStoreEntryOrigin _defaultTargetOrigin;

        public EntriesCopying(IConfigStoreEntryOrigin defaultTargetOrigin)
        {
            _defaultTargetOrigin = defaultTargetOrigin;
        }

        public IEntryId CopyTree(IEntryId targetParentId, IEntryOrigin sourceOrigin, IEntryId sourceEntryId, BeforeSavingEntryDelegate beforeSave, AfterLoadingEntryDelegate afterLoad = null)
        {
            return CopyTree(_defaultTargetOrigin, targetParentId, sourceOrigin, sourceEntryId, beforeSave, afterLoad);
        }

        public IEntryId CopyTree(IEntryOrigin targetOrigin, IEntryId targetParentId, IEntryOrigin sourceOrigin, IEntryId sourceEntryId, BeforeSavingEntryDelegate beforeSave, AfterLoadingEntryDelegate afterLoad = null)
        {
            var sourceStore = sourceOrigin.ConfigStore;
            var targetStore = targetOrigin.ConfigStore;
            var mapper = targetOrigin.NewDataMapper();

            // Pass 1: read the tree, parents before children, and give every entry its new id.
            var copies = new List<(IEntryId sourceId, IEntryId targetId, IEntryId targetParentId, IEntryChunksSet data)>();
            var pending = new Queue<(IEntryId sourceId, IEntryId targetParentId, IEntryChunksSet data)>();
            pending.Enqueue((sourceEntryId, targetParentId, sourceStore.OpenEntry(sourceEntryId)));
            while (pending.Count > 0)
            {
                var (sourceId, parentId, data) = pending.Dequeue();
                var targetId = targetStore.CreateEntry(sourceId);
                data = mapper.MapEntryData(targetId, sourceId, data, targetStore);
                copies.Add((sourceId, targetId, parentId, data));

                foreach (var child in sourceStore.ListItemsByParent(sourceId, EntryScopeEnum.Undefined, System.Guid.Empty))
                {
                    pending.Enqueue((child.Id, targetId, child.Data));
                }
            }

            // Pass 2: let the callers change the data, then save each entry below its new parent.
            foreach (var copy in copies)
            {
                var data = copy.data;
                if (afterLoad != null)
                {
                    data = afterLoad(copy.targetId, copy.targetParentId, data, copy.sourceId, mapper);
                }
                data = beforeSave(copy.targetId, data, copy.sourceId);
                targetStore.SaveEntry(copy.targetId, copy.targetParentId, 0, data);
            }

            return copies.First().targetId;
        }
    }

    /// <summary>
    /// The global variables, formulas and functions are kept below the globals root entry.
    /// </summary>
    internal class GlobalsConfigRootLocator : IGlobalsConfigRootLocator
    {
        private readonly IEntryIdFactory _entryIdFactory;

        public GlobalsConfigRootLocator(IEntryIdFactory entryIdFactory)
        {
            _entryIdFactory = entryIdFactory;
        }

        public IEntryId GetRoot() => _entryIdFactory.CreateEntryId(EntryScopeEnum.ET_GLOBALROOT, EntryType.ETGUID_GLOBALROOT, 0);
    }

    internal class CurrentTime : ICurrentTime
    {
        public System.DateTime Now => System.DateTime.Now;

        public System.DateTime UtcNow => System.DateTime.UtcNow;
    }

    internal class GuidGenerator : IGuidGenerator
    {
        public System.Guid NewGuid() => System.Guid.NewGuid();
    }
}

namespace FennoRen.Bpa.BpaApi.Domain.Repositories.ScopedConfigStore
{
    /// <summary>
    /// The entries of the configuration store directly below one scope entry.
    /// </summary>
    internal class ScopedConfigStore : IScopedConfigStore
    {
        private readonly IEntryId _scope;
        private readonly IConfigStore _configStore;

        public ScopedConfigStore(IEntryId scopeEntryId, IConfigStore configStore)
        {
            _scope = scopeEntryId;
            _configStore = configStore;
        }

        public System.Collections.Generic.IEnumerable<IEntryChunksSetWithId> ListItems(EntryScopeEnum type, System.Guid guidEntryType)
        {
            return _configStore.ListItemsByParent(_scope, type, guidEntryType);
        }
    }
}
