/*
 * Appends one export item to a list unless its entry id is already present. The new item takes the
 * next Id after the current count and, when found, the Id of the item matching the parent entry
 * id. The list is replaced through the ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class ExportItemAddService : IExportItemAddService
    {
        private readonly IEntryIdComparer _comparer;

        public ExportItemAddService(IEntryIdComparer comparer)
        {
            _comparer = comparer;
        }

        public void Add(IEntryId entryId, IEntryId parentId, Func<IExportItem> exportItemFactory, ref IEnumerable<IExportItem> exportItems)
        {
            IExportItem parent = null;
            // If the item is already present anywhere in the list, nothing is added.
            // The scan covers the whole list and keeps the first matching parent.
            foreach (var item in exportItems)
            {
                if (_comparer.Equals(item.OriginalEntryId, entryId))
                {
                    return;
                }

                if (parent == null && _comparer.Equals(item.OriginalEntryId, parentId))
                {
                    parent = item;
                    continue;
                }
            }
            // The count is taken before appending, so with items 0–3 present the new item gets Id
            // 4; this relies on Ids being dense from 0.
            int count = exportItems.Count();
            var exportItem = exportItemFactory();
            // With no parent found, -1 cast to uint gives uint.MaxValue, the top-level marker.
            exportItem.ParentId = (uint)(parent != null ? (int)parent.Id : -1);
            exportItem.Id = (uint)count;

            // A new list is assigned to the caller's variable, and the sequence passed in is not
            // modified.
            exportItems = exportItems.Concat(new IExportItem[] { exportItem }).ToList();
        }
    }
}
