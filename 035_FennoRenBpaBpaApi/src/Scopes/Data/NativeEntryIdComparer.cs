/*
 * Equality comparer for native entry ids, the counterpart of EntryIdComparer for the managed
 * IEntryId: two ids are equal when their sequence id, type guid and entry type enum all match.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Data
{
    /// <summary>
    /// Compares cpentry ids.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IEqualityComparer{FennoRen.Bpa.BpaApi.IWENTRYID_DOMAIN}" />
    /// <seealso cref="FennoRen.Bpa.BpaApi.Internal.INativeEntryIdComparer" />
    internal class NativeEntryIdComparer : INativeEntryIdComparer
    {
        public bool Equals(IWENTRYID_DOMAIN x, IWENTRYID_DOMAIN y)
        {
            return
              x.dwSeqID == y.dwSeqID
              && x.guidEntryType == y.guidEntryType
              && x.etEntryType == y.etEntryType;
        }

        public int GetHashCode(IWENTRYID_DOMAIN obj)
        {
            return obj.dwSeqID.GetHashCode() ^ obj.guidEntryType.GetHashCode() ^ obj.guidEntryType.GetHashCode();
        }
    }
}
