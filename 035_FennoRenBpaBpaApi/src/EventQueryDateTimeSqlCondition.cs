using System;

namespace FennoRen.Bpa.BpaApi
{
    // NOTE: This is a concrete implementation
    class EventQueryDateTimeSqlCondition : EventQueryLinerFieldSqlConditionBase<DateTime>, IEventQueryDateTimeSqlCondition
    {
        /// <summary>
        /// Ordering filter over DateTime values rendered as quoted invariant text.
        /// </summary>
        public EventQueryDateTimeSqlCondition(string fieldName) : base(fieldName)
        {
        }
    }
}
