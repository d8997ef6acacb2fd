/*
 * Persists object definitions per connection in a hierarchical store. Each connection GUID owns
 * child entries, one per object definition, and each entry holds the definition serialized with
 * DataContractSerializer in a Metadata field and is named after objDefName. Reads stream the
 * entries lazily, writes update the entry with the matching name or create one, and clearing
 * deletes every child under the GUID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using RALVANO.StrongTypes;

namespace Allador.IntegrationTools.RBACConnector.Metadata
{
    public class MetadataCache
    {
        /// <summary>
        /// Root entry of the store; child lookups and new entries all go through it.
        /// </summary>
        private IStoreEntry _storeEntry;

        public MetadataCache(IStoreEntry storeEntry)
        {
            _storeEntry = storeEntry;
        }
        /// <summary>
        /// Deserialization happens item by item as the caller enumerates, so ReadObject errors
        /// reach the caller at that point. Entries whose Metadata field cannot be read are traced
        /// and skipped.
        /// </summary>
        public IEnumerable<DataObjectDefType> ReadMetadata(Guid connectionGuid)
        {
            foreach (var storeEntry in GetStoreEntries(connectionGuid))
            {
                var ser = new DataContractSerializer(typeof(DataObjectDefType));
                string objectDef;
                try
                {
                    objectDef = Convert.ToString(storeEntry.GetField("Metadata"));
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);
                    continue;
                }
                // ReSharper disable once AssignNullToNotNullAttribute
                var memoryStream = new MemoryStream();
                // The text is written into a stream and rewound to position 0 because ReadObject
                // reads from the stream's current position.
                var streamWriter = new StreamWriter(memoryStream);
                streamWriter.Write(objectDef);
                streamWriter.Flush();
                memoryStream.Position = 0;
                var objectDefType = (DataObjectDefType)ser.ReadObject(memoryStream);
                yield return objectDefType;
            }
        }

        public void StoreMetadata(Guid connectionGuid, DataObjectDefType DataObjectDefType)
        {
            var entityName = DataObjectDefType.objDefName;
            // ReSharper disable once PossibleMultipleEnumeration
            var storeEntries = GetStoreEntries(connectionGuid);
            // ReSharper disable once PossibleMultipleEnumeration
            var storeEntry = storeEntries.FirstOrDefault(entry => entry.Name == entityName);
            // When no child has this name, a new entry is created under the connection; otherwise
            // the existing entry's Metadata is overwritten.
            if (storeEntry == null)
            {
                storeEntry = _storeEntry.CreateEntry(connectionGuid);
            }
            try
            {
                var ser = new DataContractSerializer(typeof(DataObjectDefType));
                var stringBuilder = new StringBuilder();
                var sw = new StringWriter(stringBuilder);
                var xmlTextWriter = new XmlTextWriter(sw);
                ser.WriteObject(xmlTextWriter, DataObjectDefType);
                storeEntry.SetField("Metadata", sw.ToString());
                storeEntry.Name = entityName;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            storeEntry.SaveEntry();
        }

        public void ClearMetadata(Guid connetionGuid)
        {
            // ToList walks all children first, so the deletions start only after the child walk
            // has finished.
            var storeEntries = GetStoreEntries(connetionGuid).ToList();
            storeEntries.ForEach(se => se.DeleteEntry());
        }

        private IEnumerable<IStoreEntry> GetStoreEntries(Guid connetionGuid)
        {
            // The walk position is kept by _storeEntry, not by this enumerator, and each
            // enumeration restarts it with FindFirstChildEntry.
            var storeEntry = _storeEntry.FindFirstChildEntry(connetionGuid);
            while (storeEntry != null)
            {
                yield return storeEntry;
                storeEntry = _storeEntry.FindNextChildEntry();
            }
        }

    }
}
