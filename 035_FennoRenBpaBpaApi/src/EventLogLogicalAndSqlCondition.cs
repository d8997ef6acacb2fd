/*
 * Joins nested event-log conditions with AND; the base class does the joining and the parentheses,
 * and this class supplies only the operator.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    class EventLogLogicalAndSqlCondition : EventLogLogicalSqlConditionBase, IEventLogLogicalAndSqlCondition
    {
        public EventLogLogicalAndSqlCondition(IEnumerable<IEventQuerySqlConditionBase> conditions) : base(conditions)
        {
        }

        protected override string SqlOperator => "AND";
    }
}
