/*
 * Splits entry access into two sides. The writable side creates ids by scope and type, saves entry
 * bytes with user data under a parent, deletes trees, flushes and closes. The readable side is
 * enumerable and lists entries by ancestor, by parent or from a starting entry.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IWritableEntiresSet
    {
        IEntryId CreateEntry(EntryScopeEnum entryScope, System.Guid entryType);

        void SaveEntry(IEntryId entryId, IEntryId parentId, uint dwUserData, byte[] entryData);

        void DeleteEntryTree(IEntryId entryId);

        void Close();

        void Flush();
    }
    
    interface IReadableEntriesSet : IEnumerable<ITksxEntryLazyData>
    {
        IEnumerable<ITksxEntryLazyData> ListByAncestor(IEntryId rootId);

        IEnumerable<ITksxEntryLazyData> ListByParent(IEntryId parentId);

        IEnumerable<ITksxEntryLazyData> ListFromEntry(IEntryId entryId);
    }
}
