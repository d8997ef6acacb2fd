/*
 * Defines a store, built from headers, that issues the next sequence id for each entry scope and
 * type.
 */
using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IEntrySequenceStore EntrySequenceStoreFactory(ITksxHeaders tksxHeaders);

    internal interface IEntrySequenceStore
    {
        uint NextSequenceId(EntryScopeEnum scope, Guid type);
    }
}
