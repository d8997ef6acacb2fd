/*
 * Feeds the event log grid page by page. Init builds one query from the optional task id and the
 * grid's column filters, fetches the entry collection, and wraps it in an incremental list whose
 * loader reads pages on demand. Filters on one column are combined as alternatives, and the
 * columns together as an AND. Each predicate is turned into a text, number, time or enum condition
 * according to its column header. SetFilter only stores the filters, so Init must run again for
 * them to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;

namespace BPAClientServices.Model
{
    /// <summary>
    /// One row of the event log grid.
    /// </summary>
    public class EventLogEntry
    {
        public EventLogEntry(IEventLogEntry entry)
        {
            Entry = entry;
        }

        public IEventLogEntry Entry { get; }
        public string Source => Entry.Source;
        public string Description => Entry.Description;
        /// <summary>
        /// A null type or category shows as null rather than as text.
        /// </summary>
        public string Type => Entry.Type?.ToString();
        public string Category => Entry.Category?.ToString();
        public long ResultCode => Entry.HResult;
        public long EventId => Entry.EventId;
        public long TaskId => Entry.TaskId;
        public long TaskInstanceId => Entry.TaskInstanceId;
        public DateTime Time => Entry.Time;
    }

    /// <summary>
    /// The server's event log as the grid pages through it, newest entries first. The grid's
    /// column filters (and the task the log was opened for) become the conditions of the query.
    /// </summary>
    public class EventLogEntries : IEventLogEntries
    {
        /// <summary>
        /// Smallest number of entries asked for in one load.
        /// </summary>
        private const uint PageSize = 100;

        private readonly IBpaSession _session;
        /// <summary>
        /// Keyed by column header, holding the predicates set for that column.
        /// </summary>
        private Dictionary<string, List<FilterPredicate>> _filters = new Dictionary<string, List<FilterPredicate>>();
        private IEventEntriesCollection _entries;
        private EventLogPages _pages;

        public EventLogEntries(IBpaSession session)
        {
            _session = session;
        }

        public bool IsBusy { get; set; }

        public IncrementalList<EventLogEntry> IncrementalItemsSource { get; set; }

        /// <summary>
        /// When set, only the entries of this task are read (see <see cref="GuidConverter"/>).
        /// </summary>
        public Guid? TaskLoggingGuid { get; set; }

        /// <summary>
        /// Runs the query and starts a new paged list over its result.
        /// </summary>
        public void Init()
        {
            var view = _session.EventLog.NewQueryView();
            var conditions = BuildConditions(view).ToArray();
            // All conditions are joined with AND, and the entry count sets how many rows the grid
            // may load.
            _entries = view.GetEntries(view.NewLogicalAndCondition(conditions));
            _pages = new EventLogPages(_entries.Count);
            IncrementalItemsSource = new IncrementalList<EventLogEntry>(LoadMoreItems) { MaxItemCount = (int)_entries.Count };
        }

        public void SetFilter(Dictionary<string, List<FilterPredicate>> filters)
        {
            // Null clears all filters.
            _filters = filters ?? new Dictionary<string, List<FilterPredicate>>();
        }

        public void SaveCsv(string fileName)
        {
            IsBusy = true;
            try
            {
                // Exporting before any load runs the query first; the busy flag is reset in
                // finally even when the export fails.
                if (_entries == null)
                    Init();
                _entries.GetAll().SaveCsv(fileName);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The task id is kept in the first four bytes of the guid, the rest is zero.
        /// </summary>
        public Guid GuidConverter(uint id)
        {
            // For example, id 5 gives 00000005-0000-0000-0000-000000000000. Ids above int.MaxValue
            // keep their bits through the cast, so they still round-trip through TaskIdFromGuid.
            return new Guid((int)id, 0, 0, new byte[8]);
        }

        private static uint TaskIdFromGuid(Guid guid)
        {
            // The guid's first four bytes hold its first field in little-endian order, so the guid
            // made from id 5 reads back as 5.
            return BitConverter.ToUInt32(guid.ToByteArray(), 0);
        }

        private void LoadMoreItems(uint count, int baseIndex)
        {
            // Nothing loads before Init or past the end of the log.
            if (_entries == null || baseIndex >= _pages.Total)
                return;
            // At least PageSize entries are asked for, so a grid requesting 20 rows at index 0
            // asks for a page of 100.
            var page = _pages.GetPage((uint)baseIndex, Math.Max(count, PageSize));
            // Each page is reversed before it becomes grid rows.
            var entries = _entries.GetPage(page.Start, page.Count).Reverse().Select(e => new EventLogEntry(e));
            IncrementalItemsSource.LoadItems(entries);
        }

        private IEnumerable<IEventQueryConditionBase> BuildConditions(IEventLogQueryView view)
        {
            if (TaskLoggingGuid.HasValue)
            {
                var condition = view.NewTaskIdCondition();
                // The task id condition comes first and is always an exact match.
                condition.Operator = EventQueryLinerOrderOperator.EqualToValue;
                condition.Value = TaskIdFromGuid(TaskLoggingGuid.Value);
                yield return condition;
            }
            foreach (var filter in _filters)
            {
                // Predicates that give no condition are dropped. If two remain, such as Source
                // starts with A and Source contains B, they become one OR. A single remaining
                // condition is used as is, and none adds nothing for that column.
                var alternatives = filter.Value.Select(p => BuildCondition(view, filter.Key, p)).Where(c => c != null).ToArray();
                if (alternatives.Length == 1)
                    yield return alternatives[0];
                else if (alternatives.Length > 1)
                    yield return view.NewLogicalOrCondition(alternatives);
            }
        }

        private IEventQueryConditionBase BuildCondition(IEventLogQueryView view, string column, FilterPredicate predicate)
        {
            var value = predicate.FilterValue;
            // Matching is on the exact column header text; an unknown header yields null and so no
            // condition.
            switch (column)
            {
                case "Category":
                    // A category or type name not among the well-known values gives null, which
                    // drops the predicate.
                    return EnumCondition(view.NewEventCategoryCondition(), FindByName(Categories, value));
                case "Type":
                    return EnumCondition(view.NewEventTypeCondition(), FindByName(Types, value));
                case "Source":
                    return TextCondition(view.NewEventSourceCondition(), predicate);
                case "Description":
                    return TextCondition(view.NewEventDescriptionCondition(), predicate);
                case "Date":
                case "Date/Time":
                case "Time":
                    var time = view.NewEventTimeCondition();
                    time.Operator = OrderOperator(predicate.FilterType);
                    // Convert.ToDateTime throws FormatException on text that isn't a date.
                    time.Value = Convert.ToDateTime(value);
                    return time;
                case "Event ID":
                    return NumberCondition(view.EventIdCondition(), predicate);
                case "Result":
                case "Result Code":
                    return NumberCondition(view.NewResultCodeCondition(), predicate);
                case "Step ID":
                    return NumberCondition(view.NewStepIdCondition(), predicate);
                case "Task ID":
                    return NumberCondition(view.NewTaskIdCondition(), predicate);
                case "Task Instance":
                case "Task Instance ID":
                    return NumberCondition(view.NewTaskInstanceId(), predicate);
            }
            return null;
        }

        private IEnumerable<IEventLogCategory> Categories => WellKnown(_session.EventLog.WellKnownEventLogCategories).OfType<IEventLogCategory>();
        private IEnumerable<IEventLogType> Types => WellKnown(_session.EventLog.WellKnownEventLogTypes).OfType<IEventLogType>();

        /// <summary>
        /// The values of the well-known categories or types (the public properties of the list).
        /// </summary>
        private static IEnumerable<object> WellKnown(object list)
        {
            if (list == null)
                return Enumerable.Empty<object>();
            // Reads the public non-indexed properties by reflection and returns their values.
            return list.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).Select(p => p.GetValue(list));
        }

        private static T FindByName<T>(IEnumerable<T> values, object name) where T : class
        {
            var text = name?.ToString();
            // Compares case-insensitively against each value's ToString; a null name matches only
            // a value whose ToString is null.
            return values.FirstOrDefault(v => string.Equals(v?.ToString(), text, StringComparison.OrdinalIgnoreCase));
        }

        private static IEventQueryConditionBase EnumCondition<T>(IEventQueryEnumCondition<T> condition, T value) where T : class
        {
            if (value == null)
                return null;
            condition.Operator = EventQueryLinerOrderOperator.EqualToValue;
            condition.Value = value;
            return condition;
        }

        private static IEventQueryConditionBase TextCondition(IEventQueryTextCondition condition, FilterPredicate predicate)
        {
            // StartsWith, EndsWith and Contains map to their text operators; any other filter type
            // becomes an exact match.
            switch (predicate.FilterType)
            {
                case FilterType.StartsWith:
                    condition.Operator = EventQueryTextOperator.StartWithValue;
                    break;
                case FilterType.EndsWith:
                    condition.Operator = EventQueryTextOperator.EndWithValue;
                    break;
                case FilterType.Contains:
                    condition.Operator = EventQueryTextOperator.ContainsValue;
                    break;
                default:
                    condition.Operator = EventQueryTextOperator.EqualToValue;
                    break;
            }
            condition.Value = predicate.FilterValue?.ToString();
            return condition;
        }

        private static IEventQueryConditionBase NumberCondition(IEventQueryNumberCondition condition, FilterPredicate predicate)
        {
            condition.Operator = OrderOperator(predicate.FilterType);
            // Convert.ToInt64 turns a null value into 0 and throws on text that isn't a number.
            condition.Value = Convert.ToInt64(predicate.FilterValue);
            return condition;
        }

        private static EventQueryLinerOrderOperator OrderOperator(FilterType type)
        {
            // The four ordering filter types map one to one; any other filter type falls back to
            // equality.
            switch (type)
            {
                case FilterType.GreaterThan:
                    return EventQueryLinerOrderOperator.GreaterThenValue;
                case FilterType.GreaterThanOrEqual:
                    return EventQueryLinerOrderOperator.GreaterOrEqualThenValue;
                case FilterType.LessThan:
                    return EventQueryLinerOrderOperator.LessThenValue;
                case FilterType.LessThanOrEqual:
                    return EventQueryLinerOrderOperator.LessOrEqualThenValue;
                default:
                    return EventQueryLinerOrderOperator.EqualToValue;
            }
        }
    }
}
