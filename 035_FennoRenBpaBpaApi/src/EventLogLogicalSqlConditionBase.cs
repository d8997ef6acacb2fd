/*
 * Builds a compound SQL WHERE fragment. Each nested condition is rendered, the non-blank results
 * are joined with the operator a subclass supplies, and the whole is wrapped in parentheses so it
 * can nest inside another compound.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    abstract class EventLogLogicalSqlConditionBase : IEventQueryCompoundSqlCondition
    {
        private readonly IEnumerable<IEventQuerySqlConditionBase> _conditions;

        public EventLogLogicalSqlConditionBase(IEnumerable<IEventQuerySqlConditionBase> conditions)
        {
            _conditions = conditions;
        }

        /// <summary>
        /// Exposes the same stored sequence, typed as the wider condition interface.
        /// </summary>
        public IEnumerable<IEventQueryConditionBase> Conditions => _conditions;

        public string ToWhereClauseSqlCondition()
        {
            // Blank child results are dropped so no operator is left dangling; e.g. A, blank, B
            // with AND becomes A AND B.
            var nestedConditions = _conditions.Select(c => c.ToWhereClauseSqlCondition()).Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
            var joinedConditions = string.Join(" " + SqlOperator + " ", nestedConditions);

            // If no child produced text, the empty result is returned without parentheses, so an
            // enclosing compound drops this one as well; otherwise the result looks like (A AND
            // B).
            if (string.IsNullOrWhiteSpace(joinedConditions))
            {
                return joinedConditions;
            }

            var result = "(" + joinedConditions + ")";
            return result;
        }

        protected abstract string SqlOperator
        {
            get;
        }
    }
}
