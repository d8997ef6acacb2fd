using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// The ListItemsByParent forms the callers use: named scope/type arguments, and a form without
    /// an entry type guid (Guid.Empty is passed on, meaning any type).
    /// </summary>
    internal static class NativeStoreExtensions
    {
        public static IEnumerable<IEntryChunksSetWithId> ListItemsByParent(this INativeStore store, IEntryId parentId,
            EntryScopeEnum scope, Guid type, Func<IEntryId, IEntryChunksSet, bool> onEntryJob = null) =>
            store.ListItemsByParent(parentId, scope, type, onEntryJob);

        public static IEnumerable<IEntryChunksSetWithId> ListItemsByParent(this INativeStore store, IEntryId parentId,
            EntryScopeEnum scope) =>
            store.ListItemsByParent(parentId, scope, Guid.Empty, null);
    }
}
