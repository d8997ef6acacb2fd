/*
 * Entry point for event log access. It creates plain query views, creates event log views preset
 * to show every well-known category, and exposes the well-known types and categories. Each New
 * call builds a fresh instance from the injected factory.
 */
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.EventLog
{
    internal class EventLogRoot : IEventLog
    {
        private readonly Func<IEventLogView>      _eventLogViewFactory;
        private readonly Func<IEventLogQueryView> _queryViewFactory;

        public EventLogRoot(Func<IEventLogView> eventLogViewFactory, Func<IEventLogQueryView> queryViewFactory, IWellKnownEventLogTypes wellKnownEventLogTypes, IWellKnownEventLogCategories wellKnownEventLogCategories)
        {
            _eventLogViewFactory     = eventLogViewFactory;
            _queryViewFactory        = queryViewFactory;
            WellKnownEventLogTypes   = wellKnownEventLogTypes;
            WellKnownEventLogCategories = wellKnownEventLogCategories;
        }

        /// <inheritdoc />
        public IEventLogQueryView NewQueryView()
        {
            return _queryViewFactory();
        }

        /// <inheritdoc />
        public IEventLogView NewView()
        {
            // The new view must implement IEventLogViewSettings, or the as casts yield null and
            // the first call through them throws. Every well-known category is switched on, along
            // with the warning, error and information levels, and both time bounds are turned off,
            // so no time limit applies.
            var result = _eventLogViewFactory();
            (result as IEventLogViewSettings).SetFilter(true, WellKnownEventLogCategories.All().ToArray());
            (result as IEventLogViewSettings).IsWarning = true;
            (result as IEventLogViewSettings).IsError = true;
            (result as IEventLogViewSettings).IsInformation = true;
            (result as IEventLogViewSettings).IsTimedMaxUsed = false;
            (result as IEventLogViewSettings).IsTimedMinUsed = false;
            return result;
        }

        /// <inheritdoc />
        public IWellKnownEventLogTypes WellKnownEventLogTypes { get; }

        /// <inheritdoc />
        public IWellKnownEventLogCategories WellKnownEventLogCategories { get; }

    }
}
