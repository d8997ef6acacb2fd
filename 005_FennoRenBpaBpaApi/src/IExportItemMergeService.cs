/*
 * Interface merging new export items into an existing sequence, which it may replace through ref.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IExportItemMergeService
    {
        void MergeInPlace(ref IEnumerable<IExportItem> originalExportItems, IEnumerable<IExportItem> newItems);
    }
}
