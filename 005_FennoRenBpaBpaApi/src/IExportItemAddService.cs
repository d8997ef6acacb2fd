/*
 * Interface adding an export item for an entry and parent; the ref sequence lets it hand back a
 * new sequence.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IExportItemAddService
    {
        void Add(IEntryId entryId, IEntryId parentId, Func<IExportItem> exportItemFactory, ref IEnumerable<IExportItem> exportItems);
   }
}
