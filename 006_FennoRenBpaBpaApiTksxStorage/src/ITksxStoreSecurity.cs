using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Interfaces;
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITksxStoreSecurity : IStoreSecurity
    {
        IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEnumerable<IEntryChunksSetWithId> itemsProvider);
        IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEntryId scopeEntryId, IEnumerable<IEntryChunksSetWithId> itemsProvider);
        void RaiseIfDeleteEntryNotAllowed(IEntryId entryId);
        void RaiseIfOpenEntryNotAllowed(IEntryId entryId);
        void RaiseIfSaveEntryNotAllowed(IEntryId entryId);
        void RaiseIfSaveEntryNotAllowed(IEntryId entryId, IEntryId parentId);
    }
}
