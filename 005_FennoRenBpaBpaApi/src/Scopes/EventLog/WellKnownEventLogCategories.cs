/*
 * Exposes the fixed set of event log categories, each backed by one EntryScopeEnum value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection;

namespace FennoRen.Bpa.BpaApi.Scopes.EventLog
{
    public class WellKnownEventLogCategories : IWellKnownEventLogCategories
    {
        /// <summary>
        /// Expression-bodied, so each read constructs a new EventLogCategory rather than returning
        /// a cached one.
        /// </summary>
        public IEventLogCategory System => new EventLogCategory(EntryScopeEnum.System);
        public IEventLogCategory Security => new EventLogCategory(EntryScopeEnum.Security);
        public IEventLogCategory Event => new EventLogCategory(EntryScopeEnum.Event);
        public IEventLogCategory Step => new EventLogCategory(EntryScopeEnum.Step);
        public IEventLogCategory Task => new EventLogCategory(EntryScopeEnum.Task);
        public IEventLogCategory Resilience => new EventLogCategory(EntryScopeEnum.ResilienceCheck);
        public IEventLogCategory Audit => new EventLogCategory(EntryScopeEnum.Audit);

        /// <summary>
        /// Returns new instances of six categories in this order; Resilience is not among them.
        /// </summary>
        public IEnumerable<IEventLogCategory> All()
        {
            return new[] { System, Security, Event, Step, Task, Audit };
        }
    }
}
