/*
 * Wraps an entry scope code as a log category that can switch its matching filter flag on a view
 * and show a display name. Both operations look the code up in static tables keyed by scope, so
 * any scope absent from a table throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal class EventLogCategory
        : EventLogCodeBasedProperty<EventLogCategory, EntryScopeEnum>
        , IEventLogCategory
    {
        /// <summary>
        /// Each of the six scopes maps to one view property; for example, SetFilter(true, view) on
        /// TASK_STEP sets view.IsStep to true.
        /// </summary>
        private static Dictionary<EntryScopeEnum, Action<IEventLogView, bool>> _setFilter =
            new Dictionary<EntryScopeEnum, Action<IEventLogView, bool>>
            {
                { EntryScopeEnum.ENTRY_SCOPE_SYSTEM, (e, v) => e.IsSystem = v },
                { EntryScopeEnum.ENTRY_SCOPE_TASK, (e, v) => e.IsTask = v },
                { EntryScopeEnum.ENTRY_SCOPE_EVENT_STEP, (e, v) => e.IsEvent = v },
                { EntryScopeEnum.ENTRY_SCOPE_TASK_STEP, (e, v) => e.IsStep = v },
                { EntryScopeEnum.ENTRY_SCOPE_RUN_SECURITY, (e, v) => e.IsSecurity = v },
                { EntryScopeEnum.ENTRY_SCOPE_AUDITTRAIL, (e, v) => e.IsAudit = v }
            };
        private static Dictionary<EntryScopeEnum, string> _displayNames =
            new Dictionary<EntryScopeEnum, string>
            {
                { EntryScopeEnum.ENTRY_SCOPE_SYSTEM, "System" },
                { EntryScopeEnum.ENTRY_SCOPE_TASK, "Task" },
                { EntryScopeEnum.ENTRY_SCOPE_EVENT_STEP, "Event Step" },
                { EntryScopeEnum.ENTRY_SCOPE_TASK_STEP, "Task Step" },
                { EntryScopeEnum.ENTRY_SCOPE_RUN_SECURITY, "Security" },
                { EntryScopeEnum.ENTRY_SCOPE_AUDITTRAIL, "Audit" }
            };


        public EventLogCategory(EntryScopeEnum entryType)
            : base(entryType)
        {

        }

        public void SetFilter(bool isSet, IEventLogView view)
        {
            _setFilter[Code](view, isSet);
        }

        /// <summary>
        /// Replaces the base enum name with the table text; for example, ENTRY_SCOPE_EVENT_STEP
        /// gives "Event Step".
        /// </summary>
        public override string ToString()
        {
            return _displayNames[Code];
        }

    }
}
