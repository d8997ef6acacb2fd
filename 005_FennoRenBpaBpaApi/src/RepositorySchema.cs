/*
 * Represents one schema of a repository: its name, its columns and access to its rows. A schema is
 * either loaded or new. A loaded schema comes from an existing entry's chunk set, whose column
 * bytes seed the properties. A new schema has no chunk set and no columns. Save creates the stored
 * entry the first time, then rewrites the name, update time, column bytes and column count. Row
 * counting, manual rows, CSV transfer and searches all go through the store or through a native
 * services wrapper built for this repository and schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.InternalInterfaces;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositorySchema : IRepositorySchema
    {
        private readonly IRepository _repository;
        /// <summary>
        /// Null for a new schema until it is first saved; Id and row counting depend on it.
        /// </summary>
        private IEntryChunksSetWithId _schemaChunksWithId;
        private readonly IRepositoryStore _repositoryStore;
        private readonly EntryChunksSetWithIdFactory _entryChunksSetWithIdFactory;
        private readonly RepositoryManualDataRowFactory _repositoryManualDataRowFactory;
        private readonly NativeRepositoryServicesManagedWrapperFactory _nativeRepositoryServicesManagedWrapperFactory;
        private readonly RepositoryEntryIdFactory _repositoryEntryIdFactory;
        private readonly Func<int> _countEntries = () => -1;

        public RepositorySchema(IRepository repository, IEntryChunksSetWithId schemaChunksWithId, IRepositoryStore repositoryStore, RepositoryPropertiesFactory repositoryPropertiesFactory, EntryChunksSetWithIdFactory entryChunksSetWithIdFactory, RepositoryManualDataRowFactory repositoryManualDataRowFactory, NativeRepositoryServicesManagedWrapperFactory nativeRepositoryServicesManagedWrapperFactory, RepositoryEntryIdFactory repositoryEntryIdFactory)
        {
            _repository = repository;
            _repositoryManualDataRowFactory = repositoryManualDataRowFactory;
            _entryChunksSetWithIdFactory = entryChunksSetWithIdFactory;
            _schemaChunksWithId = schemaChunksWithId;
            _repositoryStore = repositoryStore;
            _nativeRepositoryServicesManagedWrapperFactory = nativeRepositoryServicesManagedWrapperFactory;
            _repositoryEntryIdFactory = repositoryEntryIdFactory;
            var schemaBinaries = new byte[0];
            if (schemaChunksWithId != null)
            {
                // Column definitions are read from the chunk tagged CCRC, the same tag Save writes
                // them to.
                schemaBinaries = schemaChunksWithId.Data.GetChunk("CCRC");
                Properties = repositoryPropertiesFactory(schemaBinaries);
            }

            Properties = repositoryPropertiesFactory(schemaBinaries);
            _countEntries = () =>
            {
                // A schema that has never been saved has no stored rows, so the count is zero
                // without touching the store.
                if (_schemaChunksWithId == null)
                {
                    return 0;
                }

                // Every read of EntryCount queries the store again for row entries under the
                // repository, filtered by this schema id's Type formatted with "D". The whole list
                // is materialised just to count it.
                var items = ((INativeStore)_repositoryStore).LookupItemsByParent(_repository.EntryId, EntryScopeEnum.Rows, _repository.Guid, (uint)TableOfContentSeekType.Parent, _schemaChunksWithId.Id.Type.ToString("D")).ToList();
                var count = items.Count();
                return count;
            };
        }

        /// <summary>
        /// For a new schema this throws NullReferenceException until Save has run.
        /// </summary>
        public IEntryId Id => _schemaChunksWithId.Id;

        public int EntryCount => _countEntries();

        public string Name { get; set; }

        public IRepositoryProperties Properties { get; }

        public void Save()
        {
            var now = DateTime.Now;
            if (_schemaChunksWithId == null)
            {
                // The first save creates the store entry under a new random GUID and stamps the
                // chunk set with a TIME chunk.
                var guid = Guid.NewGuid();
                var entryId = _repositoryStore.CreateEntry(ENTRYTYPE_DOMAIN.RepositorySchema, guid);
                var entryChunksSet = new ManagedCData();
                entryChunksSet.AddFileTimeChunk("TIME", now);
                _schemaChunksWithId = _entryChunksSetWithIdFactory(entryId, entryChunksSet);
            }

            var nativePropertiesBinary = ((IRepositoryPropertiesInternal)Properties).NativeColumnBytes;
            // The same Name is written under two tags. The CCRC bytes and the RPCL count come from
            // the properties as they are now, so columns added afterwards need another Save.
            _schemaChunksWithId.Data.AddTextChunk("LKP1", Name);
            _schemaChunksWithId.Data.AddTextChunk("RPNM", Name);
            _schemaChunksWithId.Data.AddFileTimeChunk("UPDT", now);
            _schemaChunksWithId.Data.AddChunk("CCRC", nativePropertiesBinary);
            _schemaChunksWithId.Data.AddDWORDChunk("RPCL", Properties.Count());
            // The entry is saved with the repository's entry as its parent.
            _repositoryStore.SaveEntry(_schemaChunksWithId.Id, _repository.EntryId, 0, _schemaChunksWithId.Data);
        }

        public IRepositoryManualDataRow NewManualRow()
        {
            var manualValues = new Dictionary<string, string>();
            foreach (var property in Properties)
            {
                // Every column name starts out mapped to null. Duplicate names collapse into a
                // single key.
                manualValues[property.Name] = null;
            }

            return _repositoryManualDataRowFactory(_repository.EntryId, _repository, this, manualValues);
        }

        public void ExportCsv(string output, char delimiter, char? textQualif, bool genColHeadings, IRepositoryImportExportCallback callback)
        {
            var repositoryServices = GetRepositoryServices();
            // A null qualifier becomes an empty string, because ToString on an empty nullable char
            // returns an empty string.
            repositoryServices.ExportCsv(output, delimiter.ToString(), textQualif.ToString() ?? "", genColHeadings, callback);
        }

        public void ImportCsv(string output, string delimiters, char? textQualif, bool genColHeadings, IRepositoryImportExportCallback callback)
        {
            var repositoryServices = GetRepositoryServices();
            repositoryServices.ImportCsv(output, delimiters, textQualif.ToString() ?? "", genColHeadings, callback);
        }

        private NativeRepositoryServicesManagedWrapper GetRepositoryServices()
        {
            return _nativeRepositoryServicesManagedWrapperFactory(_repository.EntryId, _repository, this);
        }

        public IEnumerable<IRepositoryEntryId> FindRows(string key, bool isCaseSensitive, bool isExactMatch)
        {
            var repositoryServices = GetRepositoryServices();
            var resultIds = repositoryServices.FindRows(key, false, isCaseSensitive, isExactMatch);
            // Select is lazy, so the found ids are wrapped as repository entry ids only when the
            // caller enumerates them.
            var repositoryEntryIds = resultIds.Select(r => _repositoryEntryIdFactory(r, _repository));
            return repositoryEntryIds;
        }

        public IEnumerable<IRepositoryEntryId> FindRows(IEnumerable<IRepositorySearchTerm> searchTerms, RepositoryFoundRowDelegate onFoundRow = null, System.Threading.CancellationToken ct = default)
        {
            var repositoryServices = GetRepositoryServices();
            Func<IEntryId, IRepositoryEntryId> toRepositoryEntryId = r => _repositoryEntryIdFactory(r, _repository);
            Action<IEntryId> onFoundRowWrapper = null;
            if (onFoundRow != null)
            {
                // When a callback is given, it receives each row already wrapped as a repository
                // entry id, the same form the returned sequence uses.
                onFoundRowWrapper = r => onFoundRow(toRepositoryEntryId(r));
            }
            var resultIds = repositoryServices.FindRows(searchTerms, onFoundRowWrapper, ct);
            var repositoryEntryIds = resultIds.Select(toRepositoryEntryId);
            return repositoryEntryIds;
        }

        public IRepositorySearchTerm NewFindRowsTerm()
        {
            return new RepositorySearchTerm();
        }
    }
}
