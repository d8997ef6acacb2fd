using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal partial class EventEntriesCollection
    {
        /// <summary>
        /// The rows come from the log store's paging interface as store entries (entry id, parent,
        /// user data and the entry's data block in COM task memory, freed here once copied); the
        /// entry type is the event's category.
        /// </summary>
        private IEnumerable<IEventLogEntry> ConvertToManagedEntries(IntPtr requestedEvents, uint rowsCount)
        {
            var rowSize = Marshal.SizeOf<IWTYPESLib._STOREENTRY>();
            var entries = new List<IEventLogEntry>();
            for (var i = 0; i < rowsCount; i++)
            {
                var row = Marshal.PtrToStructure<IWTYPESLib._STOREENTRY>(new IntPtr(requestedEvents.ToInt64() + i * rowSize));
                var cdata = new byte[row.cbData];
                if (row.cbData > 0)
                {
                    Marshal.Copy(row.pData, cdata, 0, (int)row.cbData);
                }
                if (row.pData != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(row.pData);
                }
                entries.Add(_eventLogEntryFactory((EntryScopeEnum)(int)row.eidEntry.etEntryType, cdata));
            }
            return entries;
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
