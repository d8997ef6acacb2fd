using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

namespace FennoRen.Bpa.BpaApi.Data
{
    /// <summary>
    /// Class wraps the C_Data chunk store in an Entry.
    /// Provides field access semantics and handles deserialisation, where appropriate.
    /// </summary>
    internal class ManagedEntryData : IEntryFieldsSet
    {
        /// <summary>
        /// Map chunk containing field names
        /// </summary>
        private const string CT_FIELDMAP = "MAPD";
        /// <summary>
        /// Next available unused field chunk
        /// </summary>
        private const string CT_NEXTCHUNK = "NCHK";

        private readonly IEntryChunksSet _cdata;
        private readonly IByteConvertionService _byteConvertionService;
        private readonly string _tcTypesDir;

        /// <summary>
        /// To store the entries from the map chunk, so we don't have to load them from
        /// CData every time they're referenced.
        /// </summary>
        private Lazy<List<MapEntry>> _entriesMap;

        // Delegate to create TCBinder inforcing injector mechanism
        private readonly CreateTCBinderDelegate _createTCBinderDelegate;

        public ManagedEntryData(IByteConvertionService byteConvertionService, CreateTCBinderDelegate createTCBinderDelegate, IEntryChunksSet cdata, string tcTypesDir)
        {
            _cdata = cdata;
            _tcTypesDir =  tcTypesDir;
            _createTCBinderDelegate = createTCBinderDelegate;
            _byteConvertionService = byteConvertionService;

            _entriesMap = new Lazy<List<MapEntry>>(() => LoadMap(_cdata));
        }

        /// <summary>
        /// Store a field by name in the package entry
        /// </summary>
        public void SetField(string fieldName, object value)
        {
            int chunkID = FieldNameToChunkID(fieldName);
            StoreField(chunkID, value);
        }

        /// <summary>
        /// Store a field by ID in the package entry
        /// </summary>
        public void SetField(int fieldId, object value)
        {
            int chunkID = FieldIDToChunkID(fieldId);
            StoreField(chunkID, value);
        }

        /// <summary>
        /// Store an encrypted field by name in the package entry
        /// </summary>
        public void SetEncryptedField(string fieldName, string encKey, object value)
        {
            int chunkID = FieldNameToChunkID(fieldName);
            StoreEncryptedField(chunkID, encKey, value);
        }

        /// <summary>
        /// Store an encrypted field by ID in the package entry
        /// </summary>
        public void SetEncryptedField(int fieldId, string encKey, object value)
        {
            int chunkID = FieldIDToChunkID(fieldId);
            StoreEncryptedField(chunkID, encKey, value);
        }

        /// <summary>
        /// Get a strongly typed field from the package entry by name
        /// </summary>
        public T GetField<T>(string fieldName)
        {
            return (T)GetField(fieldName);
        }

        /// <summary>
        /// Get a strongly typed field from the package entry by ID
        /// </summary>
        public T GetField<T>(int fieldId)
        {
            return (T)GetField(fieldId);
        }

        /// <summary>
        /// Get an un-typed field from the package entry by name
        /// </summary>
        public object GetField(string fieldName)
        {
            int chunkID = FieldNameToChunkID(fieldName);
            return RetrieveField(chunkID);
        }

        /// <summary>
        /// Get an un-typed field from the package entry by ID
        /// </summary>
        public object GetField(int fieldID)
        {
            int chunkID = FieldIDToChunkID(fieldID);
            return RetrieveField(chunkID);
        }

        /// <summary>
        /// Get a strongly typed encrypted field from the package entry by name
        /// </summary>
        public T GetEncryptedField<T>(string fieldName, string encKey)
        {
            return (T)GetEncryptedField(fieldName, encKey);
        }

        /// <summary>
        /// Get a strongly typed encrypted field from the package entry by ID
        /// </summary>
        public T GetEncryptedField<T>(int fieldId, string encKey)
        {
            return (T)GetEncryptedField(fieldId, encKey);
        }

        /// <summary>
        /// Get an un-typed encrypted field from the package entry by name
        /// </summary>
        public object GetEncryptedField(string fieldName, string encKey)
        {
            int chunkID = FieldNameToChunkID(fieldName);
            return RetrieveEncryptedField(chunkID, encKey);
        }

        /// <summary>
        /// Get an un-typed encrypted field from the package entry by ID
        /// </summary>
        public object GetEncryptedField(int fieldId, string encKey)
        {
            int chunkID = FieldIDToChunkID(fieldId);
            return RetrieveEncryptedField(chunkID, encKey);
        }

        /// <summary>
        /// Returns a list of field names present in this entry
        /// </summary>
        public IEnumerable<string> GetFieldNames()
        {
            return _entriesMap.Value.Select(e => e.FieldName).ToList();
        }

        /// <summary>
        /// Set the content of a field (serialising stream to do so)
        /// </summary>
        private void StoreField(int chunkId, object value)
        {
            if (value != null)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream str = new MemoryStream())
                {
                    formatter.Serialize(str, value);
                    StoreStreamInData(chunkId, str);
                }
            }
            else
            {
                // just remove the chunk
                _cdata.RemoveChunk(chunkId);
            }
        }

        /// <summary>
        /// Set the content of a field (serialising stream to do so)
        /// </summary>
        private void StoreEncryptedField(int chunkId, string encKey, object value)
        {
            if (value != null)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream str = new MemoryStream())
                {
                    formatter.Serialize(str, value);
                    StoreEncStreamInData(chunkId, encKey, str);
                }
            }
            else
            {
                // just remove the chunk
                _cdata.RemoveChunk(chunkId);

            }
        }

        /// <summary>
        /// Get a field's value (deserialising stream to do so)
        /// </summary>
        private object RetrieveField(int chunkId)
        {
            BinaryFormatter formatter = new BinaryFormatter();

            using (MemoryStream str = new MemoryStream())
            {
                ReadStreamFromData(chunkId, str);
                str.Seek(0, SeekOrigin.Begin);
                formatter.Binder = _createTCBinderDelegate(_tcTypesDir) as SerializationBinder;
                object val = formatter.Deserialize(str);
                return val;
            }
        }

        /// <summary>
        /// get a field's value (deserialising stream to do so)
        /// </summary>
        public object RetrieveEncryptedField(int chunkId, string encKey)
        {
            BinaryFormatter formatter = new BinaryFormatter();

            using (MemoryStream str = new MemoryStream())
            {
                ReadEncStreamFromData(chunkId, encKey, str);
                str.Seek(0, SeekOrigin.Begin);
                formatter.Binder = _createTCBinderDelegate(_tcTypesDir) as SerializationBinder;
                object val = formatter.Deserialize(str);
                return val;
            }
        }

        /// <summary>
        /// Copy a stream to a chunk
        /// </summary>
        private void StoreStreamInData(int chunkID, Stream stream)
        {
            int byteCount = (int)stream.Length;
            byte[] data = new byte[stream.Length];

            stream.Seek(0, SeekOrigin.Begin);
            stream.Read(data, 0, byteCount);
            _cdata.AddChunk(chunkID, data, false);
        }

        /// <summary>
        /// Copy a stream to an encrypted chunk
        /// </summary>
        private void StoreEncStreamInData(int chunkID, string encKey, Stream stream)
        {
            int byteCount = (int)stream.Length;
            byte[] data = new byte[stream.Length];

            stream.Seek(0, SeekOrigin.Begin);
            stream.Read(data, 0, byteCount);
            _cdata.AddEncryptedChunk(chunkID, encKey, data);
        }

        /// <summary>
        /// Copy a chunk to a stream
        /// </summary>
        private void ReadStreamFromData(int chunkID, Stream stream)
        {
            try
            {
                byte[] chunk = _cdata.GetChunk(chunkID);
                stream.Write(chunk, 0, chunk.Length);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                throw new FieldNotFoundException("Cannot find the specified field in the entry");
            }
        }

        /// <summary>
        /// Copy an encrypted field to a stream
        /// </summary>
        private void ReadEncStreamFromData(int chunkID, string encKey, Stream stream)
        {
            try
            {
                byte[] chunk = _cdata.GetEncryptedChunk(chunkID, encKey);
                stream.Write(chunk, 0, chunk.Length);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                throw new FieldNotFoundException("Cannot find the specified field in the entry");
            }
        }

        /// <summary>
        /// Convert a fieldname to a chunk id ensuring that a map entry is added for any new fields.
        /// </summary>
        private int FieldNameToChunkID(string fieldName)
        {
            if (fieldName.Length > 30)
            {
                throw new ApplicationException("Field specified is too long, ensure field names are no more than 30 characters (" + fieldName + ")");
            }

            //search the map for the entry
            int chunkId = (_entriesMap.Value.Where(e => e.FieldName == fieldName).FirstOrDefault() ?? new MapEntry()).ChunkId;

            if (chunkId == 0)
            {
                // add a map entry
                chunkId = GetNewChunkID();
                AddMapEntry(fieldName, chunkId);
            }

            return chunkId;
        }

        /// <summary>
        /// Convert a field id to a chunk id verifying that the field is present.
        /// </summary>
        private int FieldIDToChunkID(int fieldID)
        {
            int chunkID = 0;

            if (fieldID >= 0 && fieldID < 0x0F000000)
            {
                chunkID = (int)(fieldID + 0x81000000L);
            }
            else
            {
                throw new System.ArgumentException("Parameter out of valid range", "fieldID");
            }

            if (!_cdata.IsChunkPresent(chunkID))
            {
                throw new FieldNotFoundException("The specified field was not found in the entry");
            }

            return chunkID;
        }

        /// <summary>
        /// Get a new chunk for a field.
        /// </summary>
        private int GetNewChunkID()
        {
            int dwResult = 0;
            try
            {
                dwResult = _cdata.GetDWORDChunk(CT_NEXTCHUNK);
            }
            catch (Exception)
            {
                //set next chunk to -ve max
                dwResult = int.MinValue;
            }

            _cdata.AddDWORDChunk(CT_NEXTCHUNK, dwResult + 1, true);          
            return dwResult;
        }

        /// <summary>
        /// Add a field name to the map chunk. Never remove a map entry
        /// </summary>
        private void AddMapEntry(string fieldName, int dwChunkID)
        {
            MAPENTRY m = new MAPENTRY();
            m.dwChunkID = dwChunkID;
            m.szFieldName = Encoding.ASCII.GetBytes(fieldName.PadRight(32, '\0'));
            byte[] b = new byte[0];
            try
            {
                b = _cdata.GetChunk(CT_FIELDMAP);
            }
            catch
            { }
            b = b.Concat(_byteConvertionService.StructureToByteArray(m)).ToArray();
            _cdata.AddChunk(CT_FIELDMAP, b, true);

            // must re-load the map so we re-read the same data we have been writing all this time!
            _entriesMap = new Lazy<List<MapEntry>>(() => LoadMap(_cdata));
        }

        /// <summary>
        /// Get all of the map chunk's entries either from the map chunk itself, or return an empty list.
        /// </summary>
        private static List<MapEntry> LoadMap(IEntryChunksSet cdata)
        {
            if (!cdata.IsChunkPresent(CT_FIELDMAP))
            {
                return new List<MapEntry>();
            }

            byte[] b = cdata.GetChunk(CT_FIELDMAP);
            int nStructureSize = Marshal.SizeOf(typeof(MAPENTRY));
            List<MapEntry> mapEntries = new List<MapEntry>();

            for (int t = 0; t < b.Length / nStructureSize; t++)
            {
                IntPtr ptrAlloc = Marshal.AllocHGlobal(nStructureSize);
                try
                {
                    Marshal.Copy(b, t * nStructureSize, ptrAlloc, nStructureSize);
                    MAPENTRY m = (MAPENTRY)(Marshal.PtrToStructure(ptrAlloc, typeof(MAPENTRY)));

                    mapEntries.Add(new MapEntry(m));
                }
                finally
                {
                    Marshal.FreeHGlobal(ptrAlloc);
                }
            }

            return mapEntries;
        }

        /// <summary>
        /// An entry in the map chunk
        /// </summary>
        public class MapEntry
        {
            public MapEntry()
            {
                this.ChunkId = 0;
            }

            public MapEntry(MAPENTRY mapEntry)
            {
                this.FieldName = Encoding.ASCII.GetString(mapEntry.szFieldName.Where(c => c != 0).ToArray());
                this.ChunkId = mapEntry.dwChunkID;
            }

            public string FieldName { get; }
            public int ChunkId { get; }

            public override string ToString()
            {
                return $"{FieldName}:{ChunkId}";
            }
        }

        /// <summary>
        /// Structure in memory of serialised map entry
        /// </summary>
        public struct MAPENTRY
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] szFieldName;
            public int dwChunkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] szReserved;
        }

        /// <summary>
        /// Structure in memory of serialised map entry
        /// </summary>
        public struct UMAPENTRY
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] szFieldName;
            public uint dwChunkID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] szReserved;
        }
    }
}
