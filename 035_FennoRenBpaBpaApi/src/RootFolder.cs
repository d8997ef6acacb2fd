/*
 * Loads the top task folder, whose entry id is fixed: visible-tasks scope, folder type and
 * sequence id 2. Each LoadFolder call reopens the entry from the config store and builds a new
 * folder object through the factory. It passes FolderMode(true) and a store edge made from the id
 * and null.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class RootFolder
    {
        private const uint WELLKNOWN_TAKS_ROOT_SEQID = 2;
        private readonly RegularFolderFactoryWithMode _folderFactoryWithMode;
        private readonly IConfigStore _configStore;
        private readonly StoreEdgeFactory _storeEdgeFactory;

        public RootFolder(IConfigStore configStore, IEntryIdFactory entryIdFactory, RegularFolderFactoryWithMode folderFactoryWithMode, StoreEdgeFactory storeEdgeFactory) {
            _configStore = configStore;
            _folderFactoryWithMode = folderFactoryWithMode;
            _storeEdgeFactory = storeEdgeFactory;
            EntryId = entryIdFactory.CreateEntryId(EntryScopeEnum.SE_TC_VISIBLE_TASKS, EntryType.ETGUID_FOLDER, WELLKNOWN_TAKS_ROOT_SEQID);
        }

        public IEntryId EntryId { get; }

        public IFolder LoadFolder() {
            var rootEntryChunks = _configStore.OpenEntry(EntryId);
            var rootFolder = _folderFactoryWithMode(_storeEdgeFactory(EntryId,null), rootEntryChunks, new FolderMode(true));
            
            return rootFolder;
        }
    }
}
