/*
 * Joins nested event-log conditions with OR; the base class does the joining and the parentheses,
 * and this class supplies only the operator.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    class EventLogLogicalOrSqlCondition : EventLogLogicalSqlConditionBase, IEventLogLogicalOrSqlCondition
    {
        public EventLogLogicalOrSqlCondition(IEnumerable<IEventQuerySqlConditionBase> conditions) : base(conditions)
        {
        }

        protected override string SqlOperator => "OR";
    }
}
