/*
 * Compares entry ids by numeric Id, Scope and type guid, and classifies an id as a root, folder or
 * task entry.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Data
{
    internal class EntryIdComparer : IInternalEntryIdComparer
    {
        private readonly IEntryIdFactory _entryIdFactory;

        public EntryIdComparer(IEntryIdFactory entryIdFactory)
        {
            _entryIdFactory = entryIdFactory;
        }

        public bool IsRootEntry(IEntryId entryId)
        {
            // The root is recognised by Id 0, root scope and an empty type guid, all together.
            return entryId.Id == 0 && entryId.Scope == EntryScopeEnum.ES_ROOT && entryId.Type == Guid.Empty;
        }

        public bool IsFolderEntry(IEntryId entryId)
        {
            return entryId.Scope == EntryScopeEnum.ES_ENTRY && entryId.Type == EntryType.ETGUID_FOLDER;
        }

        public bool IsTaskEntry(IEntryId entryId)
        {
            return entryId.Scope == EntryScopeEnum.ES_TASK && entryId.Type == EntryType.ETGUID_TASK;
        }

        public bool Equals(IEntryId x, IEntryId y)
        {
            return
              x.Id == y.Id
              && x.Scope == y.Scope
              && x.Type == y.Type;
        }

        public int GetHashCode(IEntryId obj)
        {
            // XORs the same three fields that Equals compares, so ids that are equal hash alike.
            return obj.Id.GetHashCode() ^ obj.Type.GetHashCode() ^ obj.Scope.GetHashCode();
        }

        public bool Equals(IWENTRYID_DOMAIN x, IEntryId y)
        {
            // The native id is converted through the factory first, so equality follows the same
            // three-field rule.
            return Equals(_entryIdFactory.CreateEntryId(x), y);
        }
    }
}
