/*
 * Writes and deletes entries. Each entry has a header in the config-store tree whose file id names
 * the inner file holding its data. Write wraps the data in an "entry" element carrying the
 * formatted id and checks that the new parent exists. It then overwrites an existing entry in
 * place, moves it under a new parent, or adds it through the add procedure, and finally replaces
 * the header's lookup attributes. DeleteTree removes the data of an entry and of everything below
 * it from their inner files before detaching the header subtree. The add procedure receives this
 * class's previous and next header functions, so both paths pick neighbours the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxFileWritingService : ITksxFileWritingService
    {
        private readonly IEntryContentStore _entryContentStore;
        private readonly ITksxHeaders _tksxHeaders;
        private readonly IDepthFirstEntriesTraversalStrategy _entriesTraversalStrategy;
        private readonly IEntryIdPrettyFormatter _entryIdFormatter;
        private readonly ITksxEngineSettings _tksxSpecificSettings;
        private readonly ILookupXStore _lookupXStore;
        private readonly ISpecializedEntryHeaderFactory _entryHeaderFactory;
        private readonly ITksxFileAddEntryProcedure _addEntryProcedure;

        public TksxFileWritingService(
            ITksxHeaders tksxHeaders,
            IEntryContentStore entryContentStore,
            IDepthFirstEntriesTraversalStrategy entriesTraversalStrategy,
            IEntryIdPrettyFormatter entryIdFormatter,
            ITksxEngineSettings tksxSpecificSettings,
            ILookupXStore lookupXStore,
            ISpecializedEntryHeaderFactory entryHeaderFactory,
            AddEntryProcedureFactory addEntryProcedureFactory)
        {
            _entryContentStore = entryContentStore;
            _tksxHeaders = tksxHeaders;
            _entriesTraversalStrategy = entriesTraversalStrategy;
            _entryIdFormatter = entryIdFormatter;
            _tksxSpecificSettings = tksxSpecificSettings;
            _lookupXStore = lookupXStore;
            _entryHeaderFactory = entryHeaderFactory;

            // The procedure is built last, from fields assigned above. The two method groups
            // become delegates bound to this instance.
            _addEntryProcedure = addEntryProcedureFactory(_tksxSpecificSettings, _tksxHeaders,
                _entryContentStore, GetNextEntryHeader, GetPreviousEntryHeader);
        }


        public void DeleteTree(IEntryId entryId)
        {
            var entryHeaderRoot = _tksxHeaders.GetRawConfigStoreEntryHeaderByIdOrDefault(entryId);

            if (entryHeaderRoot != null)
            {
                // Every element in the subtree, including the root, is visited. Sorting by file id
                // groups entries of the same inner file, so their deletes run one file after
                // another.
                var entriesToDelete = entryHeaderRoot.DescendantsAndSelf()
                    .OrderBy(e => e.FileId()).ToList();

                foreach (var entry in entriesToDelete)
                {
                    var fileId = entry.FileId();
                    var fileHeader = _tksxHeaders.GetFileHeaderById(fileId);
                    _entryContentStore.Delete(fileHeader, entry);
                }

                // The header subtree is detached only after all content deletes, so a throw in the
                // loop leaves the headers in place.
                entryHeaderRoot.Remove();
            }
        }

        public void Write(IEntryId entryId, IEntryId newParentId, XElement entryDataElement,
            Dictionary<string, IBase64EncodedString> entryLookupFields)
        {
            var incommingEntryHeader = BuildIncommingEntryElement(entryId, entryDataElement);

            // The parent is checked before any change, so a missing parent throws
            // ArgumentException with the tree untouched.
            var newParentHeader = GetParentHeader(entryId, newParentId);

            var existingEntryHeader = _tksxHeaders.GetRawConfigStoreEntryHeaderByIdOrDefault(entryId);

            XElement usedHeader = null;

            if (existingEntryHeader != null)
            {
                UpdateEntry(incommingEntryHeader, newParentHeader, existingEntryHeader);
                // UpdateEntry may have removed the old header and created a new one under the new
                // parent, so the header is fetched again by id instead of reusing
                // existingEntryHeader.
                usedHeader = _tksxHeaders.GetRawConfigStoreEntryHeaderByIdOrDefault(entryId);
            }
            else
            {
                usedHeader = AddEntry(incommingEntryHeader, newParentHeader);
            }

            if (usedHeader == null)
                throw new ApplicationException("usedHeader is not set - Is Write really done?");

            // Lookup attributes go on the header element, not on the data, and are replaced on
            // every write, updates included.
            _lookupXStore.InsertLookupData(usedHeader, entryLookupFields);

        }

        private XElement AddEntry(XElement incommingEntryDataElement, IConfigStoreEntryHeader newParentHeader)
        {
            return _addEntryProcedure.Execute(incommingEntryDataElement, newParentHeader);
        }

        /// <summary>
        /// Prefers the previous neighbour and falls back to the next one only when the previous is
        /// null.
        /// </summary>
        private IEntryHeader GetTargetExistingEntryHeader(XElement incommingEntryHeader)
        {
            return GetPreviousEntryHeader(incommingEntryHeader) ?? GetNextEntryHeader(incommingEntryHeader);
        }

        /// <summary>
        /// Both neighbour functions pass the traversal strategy a predicate that tests for a
        /// missing fileId attribute, then wrap the element it returns in a header object.
        /// </summary>
        private IEntryHeader GetPreviousEntryHeader(XElement incommingEntryHeader)
        {
            return
                _entryHeaderFactory.NewEntryHeader(
                    _entriesTraversalStrategy.GetPrevious(incommingEntryHeader, e => e.Attribute("fileId") == null)
                );
        }

        private IEntryHeader GetNextEntryHeader(XElement incommingEntryHeader)
        {
            return
                _entryHeaderFactory.NewEntryHeader(
                    _entriesTraversalStrategy.GetNext(incommingEntryHeader, e => e.Attribute("fileId") == null)
                );
        }

        private void UpdateEntry(XElement incommingEntryDataElement, IConfigStoreEntryHeader newParentHeader,
            XElement existingEntryHeader)
        {
            // Example: an entry under parent "A" written with newParentId "A" stays in place, and
            // its data is overwritten in its current inner file. Written with "B", its header is
            // removed, re-created under "B", and its data is saved into a neighbour's file.
            var isChangingParrent = IsChangingParrent(newParentHeader, existingEntryHeader);

            if (isChangingParrent)
            {
                // The old file id must be read before removal, because the new header is created
                // without one and gets the target file's id only after the content is saved.
                var oldEntryFileId = existingEntryHeader.FileId();

                existingEntryHeader.Remove();

                var incommingEntryHeader = newParentHeader.AddChild(incommingEntryDataElement.Id(), "");

                var targetFileId = SaveEntryContent(oldEntryFileId, incommingEntryDataElement, incommingEntryHeader);

                incommingEntryHeader.SetFileId(targetFileId);
            }
            else
            {
                //non-parrrent change
                var initialFileId = existingEntryHeader.FileId();
                var initialInnerFile = _tksxHeaders.GetFileHeaderById(initialFileId);

                _entryContentStore.Save(initialInnerFile, incommingEntryDataElement);
            }
        }

        private string SaveEntryContent(string oldEntryFileId, XElement incommingEntryDataElement,
            XElement incommingEntryHeader)
        {
            IEntryHeader targetExistingEntryHeader = GetTargetExistingEntryHeader(incommingEntryHeader);
            var targetFileId = targetExistingEntryHeader.FileId();

            var targetInnerFileHeader = _tksxHeaders.GetFileHeaderById(targetFileId);

            // When the chosen neighbour uses the old file, Save rewrites the entry inside that
            // file. Otherwise the data is deleted from the old file first and then saved into the
            // neighbour's file.
            if (targetExistingEntryHeader.FileId() == oldEntryFileId)
            {
                //save over the same file means modify element
                _entryContentStore.Save(targetInnerFileHeader, incommingEntryDataElement);
            }
            else
            {
                //save in different file means delete in old file and add in a new one

                _entryContentStore.Delete(_tksxHeaders.GetFileHeaderById(oldEntryFileId), incommingEntryDataElement);
                _entryContentStore.Save(targetInnerFileHeader, incommingEntryDataElement);
            }

            return targetFileId;
        }

        private IConfigStoreEntryHeader GetParentHeader(IEntryId entryId, IEntryId newParentId)
        {
            // The parsed header lookup is used here because the caller needs AddChild on the
            // parent.
            var newParentHeader = _tksxHeaders.GetConfigStoreEntryHeaderByIdOrDefault(newParentId);

            if (newParentHeader == null)
                throw new ArgumentException("Parent of " + _entryIdFormatter.ToString(entryId) + " does not exist: " +
                                            _entryIdFormatter.ToString(newParentId));

            return newParentHeader;
        }

        private bool IsChangingParrent(IConfigStoreEntryHeader newParentHeader, XElement existingEntryHeader)
        {
            var existingParentElement = existingEntryHeader.Parent;
            var existingParentId = _entryIdFormatter.Parse(existingParentElement.Id());
            // Parents are compared by the id strings of their elements, so a parent re-created
            // with the same id counts as unchanged.
            var isChaningHeader = (newParentHeader.Element.Id() != existingParentElement.Id());
            return isChaningHeader;
        }

        private XElement BuildIncommingEntryElement(IEntryId entryId, XElement innerContent)
        {
            // The data element becomes the only child of the new "entry" element. If it already
            // has a parent, it is copied rather than moved.
            return new XElement("entry",
                new XAttribute("id", _entryIdFormatter.ToString(entryId)),
                innerContent);
        }
    }
}
