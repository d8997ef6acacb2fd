using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Entry point for building event-log filters. Each factory method binds a condition to a fixed
    /// column name. The resulting objects render SQL WHERE fragments, can be combined with AND or
    /// OR, and are then passed to GetEntries.
    /// </summary>
    class EventLogQueryView : IEventLogQueryView
    {
        private readonly EventEntriesCollectionFactory _eventEntriesCollectionFactory;
        private readonly Func<IEnumerable<IEventQuerySqlConditionBase>, IEventLogLogicalAndSqlCondition> _eventLogLogicalAndSqlConditionFactory;
        private readonly Func<IEnumerable<IEventQuerySqlConditionBase>, IEventLogLogicalOrSqlCondition> _eventLogLogicalOrSqlConditionFactory;
        private readonly Func<string, IEventQueryDateTimeSqlCondition> _eventQueryDateTimeSqlConditionFactory;
        private readonly Func<string, IEventQueryNumberSqlCondition> _eventQueryNumberSqlConditionFactory;
        private readonly Func<string, IEventQueryTextSqlCondition> _eventQueryTextSqlConditionFactory;
        private readonly Func<string, IEventQueryCategorySqlCondition> _eventQueryCategorySqlConditionFactory;
        private readonly Func<string, IEventQueryTypeEnumSqlCondition> _eventQueryTypeSqlConditionFactory;

        public EventLogQueryView( 
            EventEntriesCollectionFactory eventEntriesCollectionFactory, 
            Func<IEnumerable<IEventQuerySqlConditionBase>, IEventLogLogicalAndSqlCondition> eventLogLogicalAndSqlConditionFactory,
            Func<IEnumerable<IEventQuerySqlConditionBase>, IEventLogLogicalOrSqlCondition> eventLogLogicalOrSqlConditionFactory,
            Func<string, IEventQueryDateTimeSqlCondition> eventQueryDateTimeSqlConditionFactory, 
            Func<string, IEventQueryNumberSqlCondition> eventQueryNumberSqlConditionFactory, 
            Func<string, IEventQueryTextSqlCondition> eventQueryTextSqlConditionFactory, 
            Func<string, IEventQueryCategorySqlCondition> eventQueryCategorySqlConditionFactory, 
            Func<string, IEventQueryTypeEnumSqlCondition> eventQueryTypeSqlConditionFactory)
        {
            _eventEntriesCollectionFactory = eventEntriesCollectionFactory;
            _eventLogLogicalAndSqlConditionFactory = eventLogLogicalAndSqlConditionFactory;
            _eventLogLogicalOrSqlConditionFactory = eventLogLogicalOrSqlConditionFactory;
            _eventQueryDateTimeSqlConditionFactory = eventQueryDateTimeSqlConditionFactory;
            _eventQueryNumberSqlConditionFactory = eventQueryNumberSqlConditionFactory;
            _eventQueryTextSqlConditionFactory = eventQueryTextSqlConditionFactory;
            _eventQueryCategorySqlConditionFactory = eventQueryCategorySqlConditionFactory;
            _eventQueryTypeSqlConditionFactory = eventQueryTypeSqlConditionFactory;
        }

        /// <summary>
        /// conditionBase must be a condition made by this view, or a compound of them. Anything not
        /// implementing ISqlConditionProvider fails with InvalidCastException.
        /// </summary>
        public IEventEntriesCollection GetEntries(IEventQueryConditionBase conditionBase)
        {
            // We have to cast the condition as a 'SQL Condition'
            var sqlCondtion = (ISqlConditionProvider)conditionBase;

            // Create an entries collection and the properties for this query object based on our provided condition
            var entriesCollection = _eventEntriesCollectionFactory(null, sqlCondtion);
            return entriesCollection;
        }

        /// <summary>
        /// This is a logical 'and' condition that allows someone to test a series of conditions together
        /// </summary>
        public IEventQueryCompoundCondition NewLogicalAndCondition(params IEventQueryConditionBase[] conditions)
        {
            // Each argument is cast to IEventQuerySqlConditionBase, and a condition from another
            // source fails with InvalidCastException. ToList fixes the set now, so later changes
            // to the array are not seen. With no arguments the compound renders an empty string.
            var sqlConditions = conditions.Select(c => (IEventQuerySqlConditionBase)c).ToList();
            var compoundCondition = _eventLogLogicalAndSqlConditionFactory(sqlConditions);
            return compoundCondition;
        }

        /// <summary>
        /// This is a logical 'or' condition that allows someone to test a series of conditions together
        /// </summary>
        public IEventQueryCompoundCondition NewLogicalOrCondition(params IEventQueryConditionBase[] conditions)
        {
            // The same rules apply as for the AND variant. An empty OR also renders as an empty
            // string, not as a false condition.
            var sqlConditions = conditions.Select(c => (IEventQuerySqlConditionBase)c).ToList();
            var compoundCondition = _eventLogLogicalOrSqlConditionFactory(sqlConditions);
            return compoundCondition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' event id
        /// </summary>
        public IEventQueryNumberCondition EventIdCondition()
        {
            // The string passed to each factory is used verbatim as the column name in the
            // generated SQL, so it must match the event-log column exactly.
            var condition = _eventQueryNumberSqlConditionFactory("EventID");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' event category
        /// </summary>
        public IEventQueryEnumCondition<IEventLogCategory> NewEventCategoryCondition()
        {
            // Category and type conditions compare by integer code and use '=' only.
            var condition = _eventQueryCategorySqlConditionFactory("EventCategory");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' event description
        /// </summary>
        public IEventQueryTextCondition NewEventDescriptionCondition()
        {
            var condition = _eventQueryTextSqlConditionFactory("EventDesc");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' event source
        /// </summary>
        public IEventQueryTextCondition NewEventSourceCondition()
        {
            var condition = _eventQueryTextSqlConditionFactory("EventSource");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' event time
        /// </summary>
        public IEventQueryDateTimeCondition NewEventTimeCondition()
        {
            // Time values are rendered as quoted invariant text, e.g. '2024-05-01 13:45:00'.
            var condition = _eventQueryDateTimeSqlConditionFactory("EventTime");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' event type
        /// </summary>
        public IEventQueryEnumCondition<IEventLogType> NewEventTypeCondition()
        {
            var condition = _eventQueryTypeSqlConditionFactory("EventType");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' result code
        /// </summary>
        public IEventQueryNumberCondition NewResultCodeCondition()
        {
            var condition = _eventQueryNumberSqlConditionFactory("ResultCode");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' step id
        /// </summary>
        public IEventQueryNumberCondition NewStepIdCondition()
        {
            var condition = _eventQueryNumberSqlConditionFactory("StepID");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' task id
        /// </summary>
        public IEventQueryNumberCondition NewTaskIdCondition()
        {
            var condition = _eventQueryNumberSqlConditionFactory("TaskID");
            return condition;
        }

        /// <summary>
        /// Creates a condition on the eventlog entries' task instance id
        /// </summary>
        public IEventQueryNumberCondition NewTaskInstanceId()
        {
            var condition = _eventQueryNumberSqlConditionFactory("TaskInstanceID");
            return condition;
        }
    }
}
