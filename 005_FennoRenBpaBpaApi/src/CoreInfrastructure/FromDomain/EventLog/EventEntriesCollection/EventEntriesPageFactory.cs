/*
 * Declares the delegate that builds one page of event log entries from the requested start, the
 * requested size and the entries.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal delegate IEventEntriesPage EventEntriesPageFactory(uint requestedStart, uint requestedSize, IEnumerable<IEventLogEntry> eventLogEntries);
}
