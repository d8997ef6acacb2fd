/*
 * Exposes the information, warning and error event log types as instances created once per object.
 */
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection;

namespace FennoRen.Bpa.BpaApi.Scopes.EventLog
{
    public class WellKnownEventLogTypes : IWellKnownEventLogTypes
    {
        /// <summary>
        /// Returns the same three instances the properties hold, in the order Information, Warning,
        /// Error.
        /// </summary>
        public IEnumerable<IEventLogType> All()
        {
            return new[] { Information, Warning, Error };
        }

        public IEventLogType Information { get; } = new EventLogType(LogEventTypeEnum.Information);
        public IEventLogType Warning { get;  } = new EventLogType(LogEventTypeEnum.Warning);
        public IEventLogType Error { get;  } = new EventLogType(LogEventTypeEnum.Error);
    }
}
