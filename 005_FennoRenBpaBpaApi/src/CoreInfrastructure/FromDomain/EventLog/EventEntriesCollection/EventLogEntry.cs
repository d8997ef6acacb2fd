/*
 * Exposes one log entry's fields from its raw bytes. The constructor builds a chunk set once, and
 * each property looks up its named chunk again on every access.
 */
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal class EventLogEntry : IEventLogEntry
    {
        private readonly IEntryChunksSet _entryChunksSet;
        private readonly EntryScopeEnum _entryScope;

        public EventLogEntry(
            EntryScopeEnum entryScope,
            byte[] cdata,
            CreateChunksSetFactoryDelegate createChunksSetFactory)
        {
            _entryScope = entryScope;
            _entryChunksSet = createChunksSetFactory(cdata);
        }

        public string Source => _entryChunksSet.GetTextChunk("NAME");

        public string Description => _entryChunksSet.GetTextChunk("TEXT");

        public IEventLogType Type =>
            new EventLogType((LogEventTypeEnum)_entryChunksSet.GetDWORDChunk("TYPE"));

        /// <summary>
        /// Missing numeric chunks fall back to defaults: -1 for EventId, TaskId and TaskInstanceId,
        /// and 0 for HResult. TYPE, NAME, TEXT and TIME pass no default.
        /// </summary>
        public long EventId => _entryChunksSet.GetDWORDChunk("EVID", (long)-1);

        public long HResult => _entryChunksSet.GetDWORDChunk("HRST", (long)0);

        public long TaskId => _entryChunksSet.GetDWORDChunk("TKID", (long)-1);

        public long TaskInstanceId => _entryChunksSet.GetDWORDChunk("TINS", (long)-1);

        public System.DateTime Time => _entryChunksSet.GetUtcFileTimeChunk("TIME");

        public IEventLogCategory Category => new EventLogCategory(_entryScope); 

        public override string ToString()
        {
            // Re-reads four chunks on each call and produces text like "[Src:time:Error], text",
            // where the type shows as its enum name.
            return $"[{Source}:{Time}:{Type}], {Description}";
        }
    }
}
