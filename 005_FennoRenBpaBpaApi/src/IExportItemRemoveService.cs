/*
 * Interface removing an entry's export items; through ref it may replace the sequence.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IExportItemRemoveService
    {
        void RemoveInPlace(IEntryId entryId, ref IEnumerable<IExportItem> exportItems);
    }
}
