/*
 * Merges a newly exported subtree into an existing export list. New items whose key (entry id,
 * type and name) already occurs in the original list are dropped, and their children are
 * re-pointed to the original copy. The remaining new items are renumbered densely in their order
 * and shifted past the original Ids before being appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class ExportItemMergeService : IExportItemMergeService
    {
        private readonly IEntryIdComparer _entryIdComparer;

        public ExportItemMergeService(IEntryIdComparer entryIdComparer)
        {
            _entryIdComparer = entryIdComparer;
        }

        public void MergeInPlace(ref IEnumerable<IExportItem> originalExportItems, IEnumerable<IExportItem> newItems)
        {
            // Requires a root in the new items with Id 0 and a top-level parent; First throws
            // InvalidOperationException if there is none.
            IExportItem root = newItems.First(i => i.Id == 0 && i.ParentId == uint.MaxValue);

            // ToDictionary throws ArgumentException if two original items share a key.
            var entryIdToOriginalExportItem = originalExportItems.ToDictionary(e => GetItemKey(e));
            // Splits the new items into those whose key already exists in the original list (true)
            // and those that do not (false).
            var itemGroups = newItems.ToLookup(e => entryIdToOriginalExportItem.ContainsKey(GetItemKey(e)));
            // Indexed by the new items' ParentIds before any renumbering, so the lookups below
            // must use the item's original new Id.
            var itemsByParentId = newItems.ToLookup(e => e.ParentId);

            // Children of an already-present item are re-pointed to that item's Id in the original
            // list. Those children are skipped when the new items' ParentIds are remapped below.
            var existingItemsGroupedByParent = itemGroups[true].ToList();
            var repointedChildren = new HashSet<IExportItem>();
            foreach (var item in existingItemsGroupedByParent)
            {
                // This is the Id of the matching item in the original list, which becomes the
                // parent of the duplicate's children.
                uint existingItemParentId = entryIdToOriginalExportItem[GetItemKey(item)].Id;
                foreach (var child in itemsByParentId[item.Id])
                {
                    // This ParentId is already in the original numbering, so the remapping and
                    // offset steps below must skip it.
                    child.ParentId = existingItemParentId;
                    repointedChildren.Add(child);
                }
            }

            var newItemsList = itemGroups[false].ToList();
            var updatedIdMap = new Dictionary<uint, uint>();

            // New Ids follow list order 0..k-1.
            for (int i = 0; i < newItemsList.Count; i++)
            {
                updatedIdMap.Add(newItemsList[i].Id, (uint)i);
            }

            foreach (var item in newItemsList)
            {
                item.Id = updatedIdMap[item.Id];

                if(item.ParentId != uint.MaxValue && !repointedChildren.Contains(item))
                {
                    // Any parent that was a duplicate has had its children re-pointed and skipped,
                    // so this parent is itself a new item and is in the map.
                    item.ParentId = updatedIdMap[item.ParentId];
                }
            }

            // Example: with 5 original items, a new item 0 that duplicates original item 2, item 1
            // under item 0 and item 2 under item 1, item 1 ends with Id 5 and parent 2, and item 2
            // ends with Id 6 and parent 5.
            uint offsetId = (uint)originalExportItems.Count();
            
            foreach (var item in newItemsList)
            {
                item.Id += offsetId;

                if (item.ParentId != uint.MaxValue && !repointedChildren.Contains(item))
                {
                    item.ParentId += offsetId;
                }
            }

            // Concat is deferred, so the caller receives a lazy sequence over the original
            // sequence and the renumbered list.
            var mergedItems = originalExportItems.Concat(newItemsList);
            originalExportItems = mergedItems;
        }

        static internal string GetItemKey(IExportItem e)
        {
            // Merging compares items by this string rather than by the entry-id comparer.
            return $"{e.OriginalEntryId}-{e.Type}-{e.Name}";
        }
    }
}
