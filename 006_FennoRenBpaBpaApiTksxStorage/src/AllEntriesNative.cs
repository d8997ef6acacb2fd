/*
 * Presents the file-backed dynamic entries and a fixed set of static entries through native
 * IWENTRYID_DOMAIN identifiers. Each call converts native IDs to IEntryId with the ID factory,
 * delegates to the filtered dynamic entries, and converts the results back. Enumeration yields the
 * static entries first, then the dynamic ones. The List* queries reach only the dynamic entries. A
 * dynamic entry's content is not read until its data is first requested, and then its XML chunks
 * are decoded into an in-memory entry.
 */
using FennoRen.Bpa.SolutionAccelerator.Infrastructure.ConfigEntry.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class AllEntriesNative : IAllEntriesNative
    {
        private readonly IFilteredDynamicEntries _dynamicEntries;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly InMemoryEntryFactory _tksxEntryFactory;
        private readonly EntryChunksSetFactory _entryChunksSetFactory;
        private readonly IStaticEntries _staticEntries;

        public AllEntriesNative(IFilteredDynamicEntries dynamicEntries, IStaticEntries staticEntries, IEntryIdFactory entryIdFactory, InMemoryEntryFactory tksxEntryFactory, EntryChunksSetFactory entryChunksSetFactory)
        {
            _staticEntries = staticEntries;
            _dynamicEntries = dynamicEntries;
            _entryIdFactory = entryIdFactory;
            _tksxEntryFactory = tksxEntryFactory;
            _entryChunksSetFactory = entryChunksSetFactory;
        }

        public void DeleteEntryTree(IWENTRYID_DOMAIN entryId)
        {
            _dynamicEntries.DeleteEntryTree(_entryIdFactory.CreateEntryId(entryId));
        }

        public void SaveEntry(IWENTRYID_DOMAIN entryId, IWENTRYID_DOMAIN parentId, uint dwUserData, byte[] entryData)
        {
            _dynamicEntries.SaveEntry(_entryIdFactory.CreateEntryId(entryId), _entryIdFactory.CreateEntryId(parentId), dwUserData, entryData);
        }

        public IWENTRYID_DOMAIN CreateEntry(EntryScopeEnum entryScope, Guid entryType)
        {
            // The dynamic store allocates the new ID, and it is converted to native form for the
            // caller.
            return _entryIdFactory.CreateTcIwEntryId(_dynamicEntries.CreateEntry(entryScope, entryType));
        }

        public IEnumerator<ITksxEntryLazyDataNative> GetEnumerator()
        {
            IEnumerator<ITksxEntryLazyData> enumerator = _dynamicEntries.GetEnumerator();
            // Static entries come first, so the built-in domain, user and folders precede anything
            // stored in the file.
            foreach (ITksxEntryLazyDataNative staticEntry in _staticEntries)
            {
                yield return staticEntry;
            }

            foreach (ITksxEntryLazyData ls in _dynamicEntries)
            {
                yield return ToTksxEntryLazyDataNative(ls);
            }
        }

        public IEnumerable<ITksxEntryLazyDataNative> ListByAncestor(IWENTRYID_DOMAIN rootId)
        {
            return _dynamicEntries.ListByAncestor(_entryIdFactory.CreateEntryId(rootId)).Select(entry => ToTksxEntryLazyDataNative(entry));
        }

        public IEnumerable<ITksxEntryLazyDataNative> ListByParent(IWENTRYID_DOMAIN parentId)
        {
            return _dynamicEntries.ListByParent(_entryIdFactory.CreateEntryId(parentId)).Select(entry => ToTksxEntryLazyDataNative(entry));
        }

        public IEnumerable<ITksxEntryLazyDataNative> ListFromEntry(IWENTRYID_DOMAIN entryId)
        {
            return _dynamicEntries.ListFromEntry(_entryIdFactory.CreateEntryId(entryId)).Select((entry) => ToTksxEntryLazyDataNative(entry));
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Flush()
        {
            _dynamicEntries.Flush();
        }

        public void Close()
        {
            _dynamicEntries.Close();
        }

        private TksxEntryLazyDataNative ToTksxEntryLazyDataNative(ITksxEntryLazyData entry)
        {
            // Both IDs are converted once and captured, so the data lambda below and the returned
            // object share the same values.
            var nativeId = _entryIdFactory.CreateTcIwEntryId(entry.Id);
            var nativeParentId = _entryIdFactory.CreateTcIwEntryId(entry.ParentId);
            // The data lambda waits until LazyData is first evaluated before it reads
            // entry.Content and decodes its chunks. The lookup lambdas read entry.Lookup1 and
            // entry.Lookup2 on every access instead of caching them.
            return new TksxEntryLazyDataNative(nativeId, nativeParentId, () => _tksxEntryFactory(nativeId, nativeParentId, ConvertXDocumentToChunksSet(entry.Content.Value).GetChunkData()), () => entry.Lookup1, () => entry.Lookup2);
        }

        private IEntryChunksSet ConvertXDocumentToChunksSet(System.Xml.Linq.XDocument content)
        {
            // Starts from an empty chunk set and adds the chunks in document order.
            IEntryChunksSet chunkSetResult = _entryChunksSetFactory(new byte[0]);
            foreach (XElement item in content.XPathSelectElements("/chunksSet/chunk"))
            {
                // Each chunk needs a name attribute and Base64 text. A missing attribute throws
                // NullReferenceException, and malformed Base64 throws FormatException.
                chunkSetResult.AddChunk(item.Attribute("name").Value, Convert.FromBase64String(item.Value));
            }

            return chunkSetResult;
        }
    }
}
