/*
 * Implements the dynamic entry store on a .tksx file. Reads and queries go straight to the file,
 * and new entries get their sequence number from it. A save turns the raw entry bytes into a chunk
 * set, then into XML plus lookup values, and writes both. A save under a TaskOutputData parent
 * first creates that parent in the file if it is missing.
 */
using System.Linq;
using FennoRen.Bpa.SolutionAccelerator.Infrastructure.ConfigEntry.Models;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class DynamicEntriesFromFile : IDynamicEntriesFromFile
    {
        private readonly ITksxFile _tksxFile;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly IEntryIdPrettyFormatter _entryIdFormatter;
        private readonly EntryChunksSetFactory _entryChunksSetFactory;
        private readonly InMemoryEntryFactory _tksxEntryFactory;
        private readonly IXmlChunksSet _xmlChunksSet;
        private readonly IChunksSetToXmlService _chunksSetToXmlService;

        public DynamicEntriesFromFile(ITksxFile tksxFile, IEntryIdFactory entryIdFactory, IEntryIdPrettyFormatter entryIdFormatter, EntryChunksSetFactory entryChunksSetFactory, InMemoryEntryFactory tksxEntryFactory, IXmlChunksSet xmlChunksSet, IChunksSetToXmlService chunksSetToXmlService)
        {
            _tksxFile = tksxFile;
            _entryIdFactory = entryIdFactory;
            _entryIdFormatter = entryIdFormatter;
            _entryChunksSetFactory = entryChunksSetFactory;
            _tksxEntryFactory = tksxEntryFactory;
            _xmlChunksSet = xmlChunksSet;
            _chunksSetToXmlService = chunksSetToXmlService;
        }

        public void DeleteEntryTree(IEntryId entryId)
        {
            _tksxFile.DeleteTree(entryId);
        }

        public void SaveEntry(IEntryId entryId, IEntryId parentId, uint dwUserData, byte[] entryData)
        {
            var chunkSetEntryData = _entryChunksSetFactory(entryData);
            XElement xElement;
            Dictionary<string, IBase64EncodedString> lookups;
            // The placeholder parent is written with null content and lookups. Its own parent is
            // the None-scope, Guid.Empty, sequence 0 ID. This gives the child saved next an
            // existing parent.
            if (parentId.Scope == EntryScopeEnum.TaskOutputData && !_tksxFile.Exists(parentId))
            {
                var parentEntryId = _entryIdFactory.CreateEntryId(EntryScopeEnum.None, Guid.Empty, 0);
                _tksxFile.Write(parentId, parentEntryId, null, null);
            }

            (xElement, lookups) = _chunksSetToXmlService.ToXml(chunkSetEntryData);
            // The stored XML comes from XmlChunksSet, which also records dwUserData on the root
            // element. Only the lookups are taken from the ToXml result.
            _tksxFile.Write(entryId, parentId, _xmlChunksSet.ToXElement(chunkSetEntryData, dwUserData), lookups);
        }

        public IEnumerator<ITksxEntryLazyData> GetEnumerator()
        {
            var enumerable = _tksxFile.AllConfigStoreEntries();
            return enumerable.GetEnumerator();
        }

        public IEnumerable<ITksxEntryLazyData> ListByAncestor(IEntryId rootId)
        {
            return _tksxFile.ListByAncestor(rootId);
        }

        public IEnumerable<ITksxEntryLazyData> ListByParent(IEntryId parentId)
        {
            return _tksxFile.ListByParent(parentId);
        }

        /// <summary>
        /// The entry itself (when the file holds it), then every entry below it.
        /// </summary>
        public IEnumerable<ITksxEntryLazyData> ListFromEntry(IEntryId entryId)
        {
            // The entry itself is obtained through ListByParent. The code scans all entries for
            // the entry's parent, lists that parent's children and keeps the one whose ID matches.
            // If the entry is absent, entryId itself is used as the parent and the filter keeps
            // only children whose ID equals entryId. The descendants from ListByAncestor follow.
            return _tksxFile.ListByParent(_tksxFile.AllConfigStoreEntries().FirstOrDefault(e => e.Id.Equals(entryId))?.ParentId ?? entryId)
                .Where(e => e.Id.Equals(entryId))
                .Concat(_tksxFile.ListByAncestor(entryId));
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEntryId CreateEntry(EntryScopeEnum scope, Guid type)
        {
            // The file picks the next sequence number for this scope and type, and the ID is built
            // from all three values.
            var sequenceId = _tksxFile.NextSequenceId(scope, type);
            return _entryIdFactory.CreateEntryId(scope, type, sequenceId);
        }

        public void Close()
        {
            _tksxFile.Close();
        }

        public void Flush()
        {
            _tksxFile.Flush();
        }
    }
}
