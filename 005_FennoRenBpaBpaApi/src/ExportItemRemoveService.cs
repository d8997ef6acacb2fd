/*
 * Removes the first item whose entry id matches, together with all of its descendants. The
 * surviving items are then renumbered to dense Ids 0..n-1 in their previous Id order, and their
 * ParentIds are remapped to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class ExportItemRemoveService : IExportItemRemoveService
    {
        private readonly IEntryIdComparer _entryIdComparer;

        public ExportItemRemoveService(IEntryIdComparer entryIdComparer)
        {
            _entryIdComparer = entryIdComparer;
        }

        public void RemoveInPlace(IEntryId entryId, ref IEnumerable<IExportItem> exportItems)
        {
            var itemsToRemove = new HashSet<uint>();

            var itemToRemove = exportItems.FirstOrDefault(e => _entryIdComparer.Equals(e.OriginalEntryId, entryId));
            // With no matching item, the list is left unchanged.
            if(itemToRemove is null)
            {
                return;
            }

            var id = itemToRemove.Id;
            itemsToRemove.Add(id);

            int toRemoveCount;
            // Repeats full passes until a pass adds no Id, so descendants are found whatever their
            // order in the list. For example, removing 1 from items 0, 1, 2 (parent 3) and 3
            // (parent 1) gives {1,3} after the first pass, {1,2,3} after the second, and stops on
            // the third.
            do
            {
                toRemoveCount = itemsToRemove.Count;
                foreach (var item in exportItems)
                {
                    if (itemsToRemove.Contains(item.ParentId))
                    {
                        itemsToRemove.Add(item.Id);
                    }
                }
            } while (itemsToRemove.Count != toRemoveCount);

            var itemsNotRemoved = exportItems.Where(e => !itemsToRemove.Contains(e.Id)).ToList();
            var updatedItemIds = new List<uint>();

            foreach (var item in itemsNotRemoved)
            {
                updatedItemIds.Add(item.Id);
            }

            // Sorting keeps the survivors in their relative order; for example, surviving Ids 0, 4
            // and 5 become 0, 1 and 2.
            updatedItemIds.Sort();

            var idToPos = new Dictionary<uint, uint>();
            for (int i = 0; i < updatedItemIds.Count; i++)
            {
                idToPos[updatedItemIds[i]] = (uint)i;
            }

            foreach (var item in itemsNotRemoved)
            {
                item.Id = idToPos[item.Id];

                if (item.ParentId != uint.MaxValue)
                {
                    // A survivor's parent is never in the removed set, so its Id is in the map as
                    // long as every ParentId names an item in the list.
                    item.ParentId = idToPos[item.ParentId];
                }
            }

            exportItems = itemsNotRemoved;
        }
    }
}
