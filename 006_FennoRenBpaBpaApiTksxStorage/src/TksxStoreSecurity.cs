/*
 * Fills the store-security role without any checks. Both ApplySecurity overloads return the given
 * sequence unchanged, and every RaiseIf method returns without throwing, so no open, save or
 * delete is refused here.
 */
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
	internal class TksxStoreSecurity: ITksxStoreSecurity
	{
		public IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEnumerable<IEntryChunksSetWithId> itemsProvider)
		{
			return itemsProvider;
		}

		/// <summary>
		/// The scope id is ignored, so this overload behaves like the one above.
		/// </summary>
		public IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEntryId scopeEntryId, IEnumerable<IEntryChunksSetWithId> itemsProvider)
		{
			return itemsProvider;
		}

		public void RaiseIfDeleteEntryNotAllowed(IEntryId entryId)
		{
			;
		}

		public void RaiseIfOpenEntryNotAllowed(IEntryId entryId)
		{
			;
		}

		public void RaiseIfSaveEntryNotAllowed(IEntryId entryId)
		{
			;
		}

		public void RaiseIfSaveEntryNotAllowed(IEntryId entryId, IEntryId parentId)
		{
			;
		}
	}
}
