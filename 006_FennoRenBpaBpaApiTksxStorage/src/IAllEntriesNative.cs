/*
 * Describes an enumerable store of entries addressed by native IWENTRYID_DOMAIN ids. It lists
 * entries by ancestor, by parent or from a starting entry, deletes whole entry trees and saves
 * entry bytes with user data under a parent. It also creates ids by scope and type, and offers
 * Flush and Close.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IAllEntriesNative : IEnumerable<ITksxEntryLazyDataNative>
    {
        IEnumerable<ITksxEntryLazyDataNative> ListByAncestor(IWENTRYID_DOMAIN rootId);

        IEnumerable<ITksxEntryLazyDataNative> ListByParent(IWENTRYID_DOMAIN parentId);

        IEnumerable<ITksxEntryLazyDataNative> ListFromEntry(IWENTRYID_DOMAIN entryId);

        void DeleteEntryTree(IWENTRYID_DOMAIN entryId);

        void SaveEntry(IWENTRYID_DOMAIN entryId, IWENTRYID_DOMAIN parentId, uint dwUserData, byte[] entryData);

        IWENTRYID_DOMAIN CreateEntry(EntryScopeEnum entryScope, System.Guid entryType);

        void Flush();

        void Close();
    }
}
