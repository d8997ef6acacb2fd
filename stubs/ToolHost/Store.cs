// Tool host stand-in: the configuration store. Keeps the global settings entry of a tool and its
// step entries (fields, encrypted fields, object map) in one file, as the product's store does in
// its database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using RALVANO.StrongTypes;

namespace ToolHost
{
    /// <summary>The data of one store entry: serialized field values by name.</summary>
    [Serializable]
    public class EntryRecord
    {
        public string Name = "";
        public string Description = "";
        public Dictionary<string, byte[]> Fields = new Dictionary<string, byte[]>();
        public Dictionary<string, byte[]> EncryptedFields = new Dictionary<string, byte[]>();
        public byte[] ObjectMap;
    }

    /// <summary>A store file: entries by key ("global", "step:&lt;name&gt;").</summary>
    public class StoreFile
    {
        private readonly string _path;
        private Dictionary<string, EntryRecord> _entries = new Dictionary<string, EntryRecord>();

        public StoreFile(string path)
        {
            _path = path;
            if (File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                    _entries = (Dictionary<string, EntryRecord>)new BinaryFormatter().Deserialize(stream);
            }
        }

        public string Path { get { return _path; } }

        public IEnumerable<string> Keys { get { return new List<string>(_entries.Keys); } }

        public bool Contains(string key) { return _entries.ContainsKey(key); }

        /// <summary>The entry under key, created empty when missing.</summary>
        public FileStoreEntry GetEntry(string key)
        {
            EntryRecord record;
            if (!_entries.TryGetValue(key, out record))
            {
                record = new EntryRecord();
                if (key.StartsWith("step:"))
                    record.Name = key.Substring(5);
                _entries[key] = record;
            }
            return new FileStoreEntry(this, key, record);
        }

        public void Save()
        {
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(_path));
            Directory.CreateDirectory(dir);
            using (FileStream stream = File.Create(_path))
                new BinaryFormatter().Serialize(stream, _entries);
        }

        internal bool IsStepNameTaken(string key, string name)
        {
            foreach (KeyValuePair<string, EntryRecord> pair in _entries)
                if (pair.Key != key && pair.Key.StartsWith("step:") && pair.Value.Name == name)
                    return true;
            return false;
        }

        internal void Remove(string key)
        {
            foreach (string k in new List<string>(_entries.Keys))
                if (k == key || k.StartsWith(key + "/"))
                    _entries.Remove(k);
        }

        internal void Rename(string oldKey, string newKey)
        {
            EntryRecord record = _entries[oldKey];
            _entries.Remove(oldKey);
            _entries[newKey] = record;
        }
    }

    /// <summary>
    /// A store entry of the stand-in. A field that was never written throws
    /// FieldNotFoundException; values are kept serialized, encrypted fields with AES under a key
    /// derived from the caller's encryption key. SaveEntry writes the whole store file.
    /// </summary>
    public class FileStoreEntry : IStoreEntry
    {
        private readonly StoreFile _store;
        private string _key;
        private readonly EntryRecord _record;

        /// <summary>
        /// The product's entry object keeps its native entry id (entry type, type GUID, sequence
        /// number) behind a pointer in this field; a tool (011) reads the step's sequence number
        /// from it. Here the sequence number is derived from the entry key.
        /// </summary>
        private readonly object m_peidEntry;

        internal FileStoreEntry(StoreFile store, string key, EntryRecord record)
        {
            _store = store;
            _key = key;
            _record = record;
            IntPtr id = System.Runtime.InteropServices.Marshal.AllocHGlobal(24);
            for (int i = 0; i < 24; i += 4)
                System.Runtime.InteropServices.Marshal.WriteInt32(id, i, 0);
            System.Runtime.InteropServices.Marshal.WriteInt32(id, 20, key.GetHashCode() & 0x7fffffff);
            unsafe { m_peidEntry = System.Reflection.Pointer.Box((void*)id, typeof(void*)); }
        }

        public string Key { get { return _key; } }

        public string Name
        {
            get { return _record.Name; }
            set
            {
                if (_key.StartsWith("step:") && _store.IsStepNameTaken(_key, value))
                    throw new NameNotUniqueException();
                _record.Name = value;
            }
        }

        public string Description
        {
            get { return _record.Description; }
            set { _record.Description = value; }
        }

        public IEnumerable<string> FieldNames { get { return _record.Fields.Keys; } }

        public object GetField(string fieldName)
        {
            byte[] data;
            if (!_record.Fields.TryGetValue(fieldName, out data))
                throw new FieldNotFoundException(fieldName);
            return Deserialize(data);
        }

        public object GetField(int fieldID) { return GetField(fieldID.ToString()); }

        public void SetField(string fieldName, object value) { _record.Fields[fieldName] = Serialize(value); }

        public void SetField(int fieldID, object value) { SetField(fieldID.ToString(), value); }

        public object GetEncryptedField(string fieldName, string encKey)
        {
            byte[] data;
            if (!_record.EncryptedFields.TryGetValue(fieldName, out data))
                throw new FieldNotFoundException(fieldName);
            return Deserialize(Crypt(data, encKey, false));
        }

        public object GetEncryptedField(int fieldID, string encKey) { return GetEncryptedField(fieldID.ToString(), encKey); }

        public void SetEncryptedField(string fieldName, string encKey, object value)
        {
            _record.EncryptedFields[fieldName] = Crypt(Serialize(value), encKey, true);
        }

        public void SetEncryptedField(int fieldID, string encKey, object value) { SetEncryptedField(fieldID.ToString(), encKey, value); }

        public void DeleteField(string fieldName)
        {
            _record.Fields.Remove(fieldName);
            _record.EncryptedFields.Remove(fieldName);
        }

        public void DeleteField(int fieldID) { DeleteField(fieldID.ToString()); }

        public IObjectMap GetObjectMapField()
        {
            if (_record.ObjectMap == null)
                return new ObjectMap();
            return (ObjectMap)Deserialize(_record.ObjectMap);
        }

        public void SetObjectMapField(IObjectMap value)
        {
            ObjectMap map = value as ObjectMap;
            if (map == null)
            {
                map = new ObjectMap();
                if (value != null)
                    throw new ArgumentException("Only the host's object maps can be stored.");
            }
            _record.ObjectMap = Serialize(map);
        }

        public void SaveEntry()
        {
            if (_key.StartsWith("step:") && _key.Substring(5) != _record.Name)
            {
                string newKey = "step:" + _record.Name;
                _store.Rename(_key, newKey);
                _key = newKey;
            }
            _store.Save();
        }

        public void CopyFrom(IStoreEntry entry)
        {
            FileStoreEntry other = entry as FileStoreEntry;
            if (other == null)
                throw new ArgumentException("Only the host's entries can be copied.");
            _record.Name = other._record.Name;
            _record.Description = other._record.Description;
            _record.Fields = new Dictionary<string, byte[]>(other._record.Fields);
            _record.EncryptedFields = new Dictionary<string, byte[]>(other._record.EncryptedFields);
            _record.ObjectMap = other._record.ObjectMap;
        }

        public byte[] ToBinary() { return Serialize(_record); }

        public void FromBinary(byte[] fromBinary)
        {
            EntryRecord other = (EntryRecord)Deserialize(fromBinary);
            _record.Name = other.Name;
            _record.Description = other.Description;
            _record.Fields = other.Fields;
            _record.EncryptedFields = other.EncryptedFields;
            _record.ObjectMap = other.ObjectMap;
        }

        private List<string> _childSearch;
        private int _childSearchIndex;

        private string ChildPrefix(Guid entryTypeGuid) { return _key + "/" + entryTypeGuid.ToString("N") + "/"; }

        /// <summary>A new child entry of the given type (kept in the store file under this entry).</summary>
        public IStoreEntry CreateEntry(Guid entryTypeGuid)
        {
            string key = ChildPrefix(entryTypeGuid) + Guid.NewGuid().ToString("N");
            FileStoreEntry child = _store.GetEntry(key);
            child._record.Name = "";
            return child;
        }

        public void DeleteEntry()
        {
            _store.Remove(_key);
            _store.Save();
        }

        /// <summary>Starts a search for the child entries of the given type; null when there are none.</summary>
        public IStoreEntry FindFirstChildEntry(Guid entryTypeGuid)
        {
            string prefix = ChildPrefix(entryTypeGuid);
            _childSearch = new List<string>();
            foreach (string key in _store.Keys)
                if (key.StartsWith(prefix) && key.IndexOf('/', prefix.Length) < 0)
                    _childSearch.Add(key);
            _childSearchIndex = 0;
            return FindNextChildEntry();
        }

        public IStoreEntry FindNextChildEntry()
        {
            if (_childSearch == null || _childSearchIndex >= _childSearch.Count)
                return null;
            return _store.GetEntry(_childSearch[_childSearchIndex++]);
        }

        public void Dispose() { }

        private static byte[] Serialize(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, new FieldValue { Value = value });
                return stream.ToArray();
            }
        }

        private static object Deserialize(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                object value = new BinaryFormatter().Deserialize(stream);
                FieldValue field = value as FieldValue;
                return field != null ? field.Value : value;
            }
        }

        private static byte[] Crypt(byte[] data, string encKey, bool encrypt)
        {
            using (SHA256 sha = SHA256.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(encKey ?? ""));
                if (encrypt)
                {
                    aes.GenerateIV();
                    using (ICryptoTransform transform = aes.CreateEncryptor())
                    {
                        byte[] cipher = transform.TransformFinalBlock(data, 0, data.Length);
                        byte[] result = new byte[aes.IV.Length + cipher.Length];
                        Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                        Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                        return result;
                    }
                }
                byte[] iv = new byte[16];
                Buffer.BlockCopy(data, 0, iv, 0, 16);
                aes.IV = iv;
                using (ICryptoTransform transform = aes.CreateDecryptor())
                    return transform.TransformFinalBlock(data, 16, data.Length - 16);
            }
        }

        [Serializable]
        private class FieldValue
        {
            public object Value;
        }
    }

    /// <summary>The sources a step selected, by name.</summary>
    [Serializable]
    public class ObjectMap : IObjectMap
    {
        private readonly Dictionary<string, IMappableObject> _items = new Dictionary<string, IMappableObject>();

        public void Add(string name, IMappableObject mappableObject) { _items[name] = mappableObject; }

        public IMappableObject Item(string name)
        {
            IMappableObject item;
            return _items.TryGetValue(name, out item) ? item : null;
        }

        public void Clear() { _items.Clear(); }

        public IEnumerable<string> Names { get { return _items.Keys; } }
    }
}
