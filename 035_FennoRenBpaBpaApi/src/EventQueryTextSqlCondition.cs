/*
 * Builds text comparisons for an event-log field. The operator picks both the SQL comparison and
 * where the % wildcards go: Equal gives =, and the other operators give LIKE with a pattern.
 */
namespace FennoRen.Bpa.BpaApi
{
    class EventQueryTextSqlCondition : EventLogSimpleValueSqlCondtionBase<string>, IEventQueryTextSqlCondition
    {
        public EventQueryTextSqlCondition(string fieldName) : base(fieldName)
        {
        }

        public EventQueryTextOperator Operator { get; set; }

        protected override string GetNotNullSqlOperator()
        {
            var op = Operator;
            // Only Equal maps to =; every other value uses LIKE, which matches the wildcard
            // patterns built in GetSqlSafeValue.
            if (op == EventQueryTextOperator.Equal)
            {
                return "=";
            }
            else
            {
                return "LIKE";
            }
        }

        protected override string GetSqlSafeValue(string value)
        {
            // Returning null makes the base class emit IS NULL.
            if (value == null)
            {
                return null;
            }

            // Single quotes are doubled so the text stays inside the SQL literal; e.g. O'Neil
            // becomes O''Neil.
            var sqlSafeValue = value.ToString().Replace("'", "''");

            // E.g. Contains with disk gives EventDesc LIKE '%disk%', and StartsWith gives LIKE
            // 'disk%'.
            switch (Operator)
            {
                case EventQueryTextOperator.Contains:
                    return "'%" + sqlSafeValue + "%'";
                case EventQueryTextOperator.StartsWith:
                    return "'" + sqlSafeValue + "%'";
                case EventQueryTextOperator.EndsWith:
                    return "'%" + sqlSafeValue + "'";
                case EventQueryTextOperator.Equal:
                    return "'" + sqlSafeValue + "'";
                default:
                    // Any operator outside these four cases throws when the clause is built, not
                    // when Operator is set.
                    throw new System.ApplicationException(string.Format("Unsupported operator: {0}", Operator));
            }
        }
    }
}
