/*
 * Defines an enumerable set of entries addressed by IEntryId. It lists entries by ancestor, by
 * direct parent, or starting from a given entry.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IStaticEntries : IEnumerable<ITksxEntryLazyDataNative>
    {
        IEnumerable<ITksxEntryLazyDataNative> ListByAncestor(IEntryId rootId);

        IEnumerable<ITksxEntryLazyDataNative> ListByParent(IEntryId parentId);

        IEnumerable<ITksxEntryLazyDataNative> ListFromEntry(IEntryId entryId);
    }
}
