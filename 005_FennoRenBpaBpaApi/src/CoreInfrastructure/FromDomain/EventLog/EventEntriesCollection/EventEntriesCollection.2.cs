using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal partial class EventEntriesCollection
    {
        /// <summary>
        /// The rows come from the log store's native paging interface; their native layout is not
        /// in the sources.
        /// </summary>
        private IEnumerable<IEventLogEntry> ConvertToManagedEntries(IntPtr requestedEvents, uint rowsCount)
        {
            throw NativeServicesNotAvailable.Error("Reading event log rows");
        }
    }

    /// <summary>Reads all rows page by page (pages of 100) through the given page delegate.</summary>
    internal class AllItemsPageGenerator
    {
        private const uint PageSize = 100;

        public IEnumerable<IEventLogEntry> Generate(uint count, EventEntriesCollection.GetPageHandler getPage)
        {
            for (uint start = 0; start < count; start += PageSize)
            {
                var size = Math.Min(PageSize, count - start);
                foreach (var entry in getPage(start, size))
                    yield return entry;
            }
        }
    }
}
