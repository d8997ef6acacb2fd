/*
 * Holds an editable export table of contents built from header entries. Add exports the table of
 * contents for an entry and merges it in, and RemoveItem drops an entry with its subtree. Both
 * replace _exportItems through the services' ref parameters. GetUpdatedEntries converts the
 * current items back into headers, and the query methods filter by entry scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class ExportSpecifiction : IInternalExportSpecifiction
    {
        /// <summary>
        /// Replaced by the merge and remove services rather than mutated, so a sequence returned
        /// earlier by All or a filter still refers to the list that was current when it was
        /// returned.
        /// </summary>
        private IEnumerable<IExportItem> _exportItems;

        private readonly IExportItemRemoveService _exportItemRemoveService;
        private readonly IConfigStore _store;
        private readonly ExportItemFromPartsFactory _exportItemFromPartsFactory;
        private readonly IEntryTableOfContentExporter _entryTableOfContentExporter;
        private readonly IExportItemMergeService _exportItemMergeService;
        private readonly ExportItemFactory _exportItemFactory;

        public ExportSpecifiction(
            TableOfContentExportEntryHeader[] entries, 
            ExportItemFactory exportItemFactory, 
            ExportItemFromPartsFactory exportItemFromPartsFactory, 
            IEntryTableOfContentExporter entryTableOfContentExporter,
            IExportItemRemoveService exportItemActionService,
            IExportItemMergeService exportItemMergeService,
            IConfigStore store)
        {
            _exportItemFactory = exportItemFactory;
            _exportItems = entries.Select(e => exportItemFactory(e)).ToList();
            _exportItemRemoveService = exportItemActionService;
            _exportItemFromPartsFactory = exportItemFromPartsFactory;
            _store = store;
            _entryTableOfContentExporter = entryTableOfContentExporter;
            _exportItemMergeService = exportItemMergeService;
        }

        public TableOfContentExportEntryHeader[] GetUpdatedEntries()
        {
            // Reverses the ExportItem header constructor: the entry id is split back into sequence
            // id, scope and type GUID, and every entry is marked with EntryUserSel = 1.
            var resultEntries = _exportItems.Select(e => new TableOfContentExportEntryHeader()
            {
                Id = e.Id,
                Name = e.Name,
                Type = (int)e.Type,
                ParentId = e.ParentId,
                EntryUserSel = 1,
                OrignalEntryId = new ImpExpEntryId()
                {
                    EntrySeqId = e.OriginalEntryId.Id,
                    EntryType = (uint)e.OriginalEntryId.Scope,
                    EntryTypeGuid = e.OriginalEntryId.Type
                }
            }).ToArray();
            return resultEntries;
        }

        public void Add(IEntryId entryId)
        {
            // The exported entries must include a root with Id 0 and a top-level parent, which the
            // merge service requires.
            var newEntries = _entryTableOfContentExporter.ExportEntryTableOfContent(entryId);
            var newItems = newEntries.Select(e => _exportItemFactory(e)).ToList();
            _exportItemMergeService.MergeInPlace(ref _exportItems, newItems);
        }

        public IEnumerable<IExportItem> All()
        {
            return _exportItems;
        }

        public IEnumerable<IExportItem> FoldersAndTasks()
        {
            // Where is deferred, but it captures the list held at the time of this call.
            return _exportItems.Where(e => e.IsTaskOrFolder);
        }

        public IEnumerable<IExportItem> Formulas()
        {
            return _exportItems.Where(e => e.IsFormula);
        }

        public IEnumerable<IExportItem> Functions()
        {
            return _exportItems.Where(e => e.IsFunction);
        }

        public void RemoveItem(IEntryId entryId)
        {
            _exportItemRemoveService.RemoveInPlace(entryId, ref _exportItems);
        }

        public void RemoveItem(IExportItem exportItem)
        {
            // Removes by entry id, so the first item matching that id under the comparer is
            // removed along with its subtree, which may not be this very instance.
            RemoveItem(exportItem.OriginalEntryId);
        }

        public IEnumerable<IExportItem> Repositories()
        {
            return _exportItems.Where(e => e.IsRepository);
        }

        public IEnumerable<IExportItem> Variables()
        {
            return _exportItems.Where(e => e.IsVariable);
        }
    }
}
