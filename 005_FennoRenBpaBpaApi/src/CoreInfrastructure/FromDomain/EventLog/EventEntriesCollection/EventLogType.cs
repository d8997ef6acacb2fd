/*
 * Wraps an event type code and switches the matching severity flag on a view.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal class EventLogType
        : EventLogCodeBasedProperty<EventLogType, LogEventTypeEnum>
        , IEventLogType
    {
        /// <summary>
        /// Only Information, Warning and Error have setters, so SetFilter on any other code throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<LogEventTypeEnum, Action<IEventLogView, bool>> _setFilter =
            new Dictionary<LogEventTypeEnum, Action<IEventLogView, bool>>
            {
                { LogEventTypeEnum.Information, (e, v) => e.IsInformation = v },
                { LogEventTypeEnum.Warning, (e, v) => e.IsWarning = v },
                { LogEventTypeEnum.Error, (e, v) => e.IsError = v }
            };

        public EventLogType(LogEventTypeEnum logEventType)
            :base(logEventType)
        {
        }

        public void SetFilter(bool isSet, IEventLogView view)
        {
            _setFilter[Code](view, isSet);
        }
    }
}
