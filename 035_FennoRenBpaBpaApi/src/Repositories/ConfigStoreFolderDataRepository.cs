/*
 * Persists folder entries in the config store on top of GenericDataRepository. Create allocates a
 * folder entry and saves it under a parent. That save runs ValidateEntryData before writing, which
 * rejects a name already used by another folder or task under the same parent and then defers to
 * the base check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FennoRen.Bpa.BpaApi.Repositories
{
    internal class ConfigStoreFolderDataRepository : GenericDataRepository, IFolderDataRepository
    {
        private readonly IConfigStore _configStore;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly NameNotUniqueExceptionFactory _nameNotUniqueFactory;

        public ConfigStoreFolderDataRepository(
            IConfigStore configStore,
            StoreEdgeFactory storeEdgeFactory, 
            NameNotUniqueExceptionFactory nameNotUniqueFactory)
          : base(configStore, EntryType.ETGUID_FOLDER, storeEdgeFactory)
        {
            _configStore = configStore;
            _storeEdgeFactory = storeEdgeFactory;
            _nameNotUniqueFactory = nameNotUniqueFactory;
        }

        public IEntryId Create(IEntryId parentId, IEntryChunksSet data)
        {
            // The id must exist before the edge to parentId can be built, and it is returned as
            // the new folder's id.
            var result = _configStore.CreateEntry(ENTRYTYPE_DOMAIN.ET_FOLDER, EntryType.ETGUID_FOLDER);
            this.Save(_storeEdgeFactory.Invoke(result, parentId), data);
            return result;
        }


        protected override void ValidateEntryData(IStoreEdgeId edgeId, IEntryChunksSet data)
        {
            var name = data.GetName();
            // Names compare ignoring case under the invariant culture, so Reports clashes with
            // REPORTS; the entry being saved is excluded by its numeric Id alone.
            var newName = _configStore
                .ListItemsByParent(edgeId.ParentId, scope: EntryScopeEnum.ES_ENTRY, type: EntryType.ETGUID_FOLDER)
                .Concat(_configStore.ListItemsByParent(edgeId.ParentId, scope: EntryScopeEnum.ES_TASK, type: EntryType.ETGUID_TASK))
                .FirstOrDefault(e => e.Id.Id != edgeId.EntryId.Id && String.Equals(e.Data.GetName(), name, StringComparison.InvariantCultureIgnoreCase));

            if (newName != null)
                throw _nameNotUniqueFactory(name, "folder", newName.Id.Type == EntryType.ETGUID_FOLDER ? NameNotUniqueExceptionObjectClass.Folder : NameNotUniqueExceptionObjectClass.Task);

            base.ValidateEntryData(edgeId,data);
        }
    }
}
