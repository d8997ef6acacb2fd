/*
 * Declares the delegate that creates one event log entry from an entry scope and raw bytes.
 */
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal delegate IEventLogEntry EventLogEntryFactory(EntryScopeEnum entryScope, byte[] cdata);
}
