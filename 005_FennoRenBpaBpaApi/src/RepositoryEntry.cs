/*
 * Loads one repository row entry eagerly. The constructor reads the schema Guid from LKP4, opens
 * the schema entry, and decodes each property-value child entry into Values, keyed by property
 * name. The entry can also list and count its own child entries, and it creates blank manual rows
 * bound to its schema and id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeServices.Enums;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryEntry : IRepositoryEntry
    {
        private readonly IEntryChunksSetWithId _entryChunksSetWithId;
        private readonly IRepositoryStore _repositoryStore;
        private readonly RepositoryEntryFactory _repositoryEntryFactory;
        private readonly IRepository _repository;
        private readonly Func<IRepositoryManualDataRow> _newManualRow;

        public RepositoryEntry(
            IRepository repository,
            IEntryChunksSetWithId entryChunksSetWithId,
            IEntryIdFactory entryIdFactory,
            IRepositoryStore repositoryStore,
            RepositorySchemaFactory repositorySchemaFactory,
            RepositoryEntryFactory repositoryEntryFactory,
            RepositoryManualDataRowFactory repositoryManualDataRowFactory)
        {
            _repository = repository;
            _repositoryEntryFactory = repositoryEntryFactory;
            _repositoryStore = repositoryStore;
            _entryChunksSetWithId = entryChunksSetWithId;
            // Guid.Parse throws FormatException if LKP4 is not a Guid, which is why the
            // enumerations filter on it first.
            var schemaGuid = Guid.Parse(entryChunksSetWithId.Data.GetTextChunk("LKP4"));
            // The schema id is built in schema scope from that Guid with sequence number 0.
            var schemaEntryId = entryIdFactory.CreateEntryId(EntryScopeEnum.ESCP_RR_SCHEMA, schemaGuid, 0);
            SchemaId = schemaEntryId;
            var schemaIdAndData = new ChunksSetWithId(schemaEntryId, repositoryStore.OpenEntry(schemaEntryId));
            var schema = repositorySchemaFactory(repository, schemaIdAndData);

            var valuesCount = entryChunksSetWithId.Data.GetDWORDChunk("RPCL");
            Values = new Dictionary<string, object>();

            // ToList makes the value items indexable, and they are matched to properties by
            // position: the i-th property takes the i-th listed item. With fewer items than
            // properties, the list indexer throws ArgumentOutOfRangeException.
            var propertyValueEntries = repositoryStore.ListItemsByParent(entryChunksSetWithId.Id, EntryScopeEnum.ESCP_RR_PROPERTY, repository.Guid).ToList();
            int i = 0;
            foreach (var property in schema.Properties)
            {
                var item = propertyValueEntries[i++];

                // Defaults to null when the RDDA chunk is absent, in which case the stored value
                // stays null.
                var roda = item.Data.GetChunk("RDDA", null);
                var isEncrypted = property.IsEncrypted;
                // A missing RDCP chunk defaults to 0, which means the data is not compressed.
                var isCompressed = item.Data.GetDWORDChunk("RDCP", 0) > 0;

                object rvo = roda;

                // Decompression runs before decryption, so compressed and encrypted data is first
                // decompressed and then decrypted.
                if (isCompressed || isEncrypted)
                {
                    if (isCompressed)
                    {
                        var compressor = new NativeCompressor();
                        roda = compressor.Decompress(roda);
                    }

                    if (isEncrypted)
                    {
                        var cryptor = new NativeCryptor();
                        roda = cryptor.Decrypt(roda);
                    }
                }

                // Empty data becomes an empty string; otherwise the bytes are stringified
                // according to the property's variant type.
                if (roda != null)
                {
                    var stringifier = new VariantStringifier();
                    if (roda.Length == 0)
                    {
                        rvo = "";
                    }
                    else
                    {
                        rvo = stringifier.Stringify(property.VariantType, roda);
                    }
                }

                Values[property.Name] = rvo;
            }

            // Each call builds a fresh row whose values dictionary has every schema property set
            // to null, passed along with this entry's id.
            _newManualRow = () =>
            {
                var values = new Dictionary<string, string>();

                foreach (var property in schema.Properties)
                {
                    values[property.Name] = null;
                }

                return repositoryManualDataRowFactory(entryChunksSetWithId.Id, _repository, schema, values);
            };
        }

        public IRepositoryManualDataRow NewManualRow()
        {
            return _newManualRow();
        }

        public int CountChildEntries()
        {
            // As in Repository, the count does not apply the LKP4 filter used by GetChildEntries.
            var items = _repositoryStore.ListItemsByParent(_entryChunksSetWithId.Id, EntryScopeEnum.ESCP_RR_ENTRY, _repository.Guid);
            var count = items.Count();
            return count;
        }

        public IEnumerable<IRepositoryEntry> GetChildEntries()
        {
            var items = _repositoryStore.ListItemsByParent(_entryChunksSetWithId.Id, EntryScopeEnum.ESCP_RR_ENTRY, _repository.Guid);

            foreach (var item in items)
            {
                if (Guid.TryParse(item.Data.GetTextChunk("LKP4"), out _))
                {
                    var itemAsRepoEntry = _repositoryEntryFactory(_repository, item);
                    yield return itemAsRepoEntry;
                }
            }
        }

        public IEntryId SchemaId { get; }

        public IDictionary<string, object> Values { get; }

    }
}
