/*
 * Wraps an entry's chunk set in the field interface a tool uses. EntryData keeps the chunk set for
 * raw calls: reading or appending serialized bytes and removing chunks. Field calls, encrypted
 * ones included, go to a field set that the injected factory builds from that chunk set and the
 * tool path. SpecializedEntryDataFactory first turns serialized bytes into a chunk set, then
 * passes it with the tool path to the entry-data factory.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Data
{
    /// <summary>
    /// The field view of an entry that a tool works with, over the entry's chunk set.
    /// </summary>
    internal interface IEntryData : IEntryFieldsSet
    {
        /// <summary>
        /// Returns the serialized form of the chunk set, the same form AddChunkData and the
        /// specialized factory take.
        /// </summary>
        byte[] GetChunkData();
        void RemoveChunk(string fieldName);
        /// <summary>
        /// The overload is chosen by argument type: a string removes by field name, an int by field
        /// id.
        /// </summary>
        void RemoveChunk(int fieldId);
        /// <summary>Appends the chunks of a serialized chunk set.</summary>
        void AddChunkData(byte[] data);
    }

    internal class EntryData : IEntryData
    {
        /// <summary>
        /// Receives every byte-level and chunk-removal call unchanged.
        /// </summary>
        private readonly IEntryChunksSet _chunksSet;
        /// <summary>
        /// Receives all field reads and writes, the encrypted variants and the field names.
        /// </summary>
        private readonly IEntryFieldsSet _fields;

        public EntryData(IEntryChunksSet cdata, string toolPath, EntryFieldsSetFactory entryFieldsSetFactory)
        {
            _chunksSet = cdata;
            // The field-set factory runs once per EntryData, in the constructor. Later calls reuse
            // the same field set.
            _fields = entryFieldsSetFactory(cdata, toolPath);
        }

        public byte[] GetChunkData() => _chunksSet.GetChunkData();
        public void AddChunkData(byte[] data) => _chunksSet.AddChunkData(data);

        public void RemoveChunk(string fieldName) => _chunksSet.RemoveChunk(fieldName);

        public void RemoveChunk(int fieldId) => _chunksSet.RemoveChunk(fieldId);

        public void SetField(string fieldName, object value) => _fields.SetField(fieldName, value);
        public void SetField(int fieldId, object value) => _fields.SetField(fieldId, value);
        public object GetField(string fieldName) => _fields.GetField(fieldName);
        public object GetField(int fieldId) => _fields.GetField(fieldId);
        public T GetField<T>(string fieldName) => _fields.GetField<T>(fieldName);
        public T GetField<T>(int fieldId) => _fields.GetField<T>(fieldId);
        /// <summary>
        /// The encryption key is passed through to the field set as given.
        /// </summary>
        public object GetEncryptedField(string fieldName, string encKey) => _fields.GetEncryptedField(fieldName, encKey);
        public object GetEncryptedField(int fieldId, string encKey) => _fields.GetEncryptedField(fieldId, encKey);
        public T GetEncryptedField<T>(string fieldName, string encKey) => _fields.GetEncryptedField<T>(fieldName, encKey);
        public T GetEncryptedField<T>(int fieldId, string encKey) => _fields.GetEncryptedField<T>(fieldId, encKey);
        public void SetEncryptedField(string fieldName, string encKey, object value) => _fields.SetEncryptedField(fieldName, encKey, value);
        public void SetEncryptedField(int fieldId, string encKey, object value) => _fields.SetEncryptedField(fieldId, encKey, value);
        public IEnumerable<string> GetFieldNames() => _fields.GetFieldNames();
    }

    /// <summary>
    /// Makes entry data from the binary form of a chunk set.
    /// </summary>
    internal class SpecializedEntryDataFactory : ISpecializedEntryDataFactory
    {
        private readonly EntryDataFactory _entryDataFactory;
        private readonly ManagedCData.Factory _chunksSetFactory;

        public SpecializedEntryDataFactory(EntryDataFactory entryDataFactory, ManagedCData.Factory chunksSetFactory)
        {
            _entryDataFactory = entryDataFactory;
            _chunksSetFactory = chunksSetFactory;
        }

        /// <summary>
        /// toolPath is only used to build the field set and is not stored here.
        /// </summary>
        public IEntryData NewEntryData(byte[] data, string toolPath)
        {
            // Order matters: the bytes become a chunk set first, and only then is entry data built
            // over it.
            return _entryDataFactory(_chunksSetFactory(data), toolPath);
        }
    }
}
