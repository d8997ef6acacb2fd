/*
 * Holds the entries matched by one cursor search and hands them out front first. Each
 * DequeueToValues call removes the next entry and writes its id out. The longer overload also
 * writes the data size and a newly allocated copy of the data, through the entry data service. An
 * empty queue raises the service's not-found COM exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.Interfaces;
using fake_base_security_api_manager;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
	internal class EntriesQueue:IEntriesQueue
	{
		private IEntryDataService _entryDataService;
		private Queue<ITksxEntry> queue;
		
		public EntriesQueue(IEnumerable<ITksxEntry> entries, IEntryDataService entryDataService)
		{
			_entryDataService = entryDataService;
			queue = new Queue<ITksxEntry>(entries);
		}

		public void DequeueToValues(out IWENTRYID_DOMAIN lpeidEntry)
		{
			var entry = Dequeue(queue);
			lpeidEntry = entry.Id;
		}

		public void DequeueToValues(out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
		{
			var entry = Dequeue(queue);
			
			lpeidEntry = entry.Id;
			
			uint _;
			// The user-data value is discarded; only the id, the byte count and the data pointer
			// go back to the caller.
			_entryDataService.ToOutputData(entry, out _, out lpcbData, lppbData);
		}

		private ITksxEntry Dequeue(
            Queue<ITksxEntry> queue
            )
		{
			ITksxEntry entry;
			try
			{
				// FirstOrDefault looks at the head without removing it, so an empty queue gives
				// null and is reported as not-found before Dequeue could throw.
				entry = queue
                            .FirstOrDefault();
                if (entry == null)
                {
                    throw _entryDataService.NewNotFoundException();
                }
                // The entry is removed only after it is known to exist; any
                // InvalidOperationException raised here is also mapped to not-found.
                queue.Dequeue();
			}
			catch (InvalidOperationException)
			{
				// We cannot enumerate all entries and predict next one due to lazy loading
				// so, need to rely on Queue
				throw _entryDataService.NewNotFoundException();
			}
			return entry;
		}
	}
}
