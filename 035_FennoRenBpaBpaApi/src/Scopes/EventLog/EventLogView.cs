/*
 * Holds event log filter settings as settable flags, time bounds and task identifiers, and
 * produces entry collections from them. The SetFilter overloads let each type or category set its
 * own flags on this view, and GetEntries passes the view itself to the entry collection factory.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.EventLog
{
    public class EventLogView : IEventLogView, IEventLogViewSettings
    {
        private readonly EventEntriesCollectionFactory _eventEntriesFactory;

        public EventLogView(EventEntriesCollectionFactory eventEntriesFactory)
        {
            _eventEntriesFactory = eventEntriesFactory;
        }

        public bool IsInformation { get; set; }
        public bool IsWarning { get; set; }
        public bool IsError { get; set; }
        public bool IsSystem { get; set; }
        public bool IsTask { get; set; }
        public bool IsStep { get; set; }
        public bool IsSecurity { get; set; }
        public bool IsAudit { get; set; }
        public bool IsEvent { get; set; }
        public bool IsTimedMinUsed { get; set; }
        public DateTime TimedMin { get; set; }
        public bool IsTimedMaxUsed { get; set; }
        public DateTime TimedMax { get; set; }
        public bool IsFilterOnTask { get; set; }
        public Guid TaskGUID { get; set; }
        public Guid RunInstanceID { get; set; }

        public void SetFilter(bool isSet, params IEventLogType[] types)
        {
            // Each type gets this view and the isSet flag and changes the view's properties
            // itself; an empty array changes nothing.
            foreach(var type in types)
            {
                type.SetFilter(isSet, this);
            }
        }

        public void SetFilter(bool isSet, params IEventLogCategory[] categories)
        {
            foreach (var category in categories)
            {
                category.SetFilter(isSet, this);
            }
        }

        public IEventEntriesCollection GetEntries()
        {
            // The view is passed as the first argument and null as the second.
            var result = _eventEntriesFactory(this, null);
            return result;
        }
    }
}
