/*
 * Renders one field comparison such as EventID = 42. Subclasses format the value and choose the
 * operator, and this class puts the field name first.
 */
namespace FennoRen.Bpa.BpaApi
{
    abstract class EventLogSimpleValueSqlCondtionBase<TValue> : IEventQueryValueBasedContitionBase<TValue>, ISqlConditionProvider
    {
        private readonly string _fieldName;

        public EventLogSimpleValueSqlCondtionBase(string fieldName)
        {
            _fieldName = fieldName;
        }

        /// <summary>
        /// Value starts as the default of TValue, e.g. 0 for long.
        /// </summary>
        public TValue Value { get; set; }

        public string ToWhereClauseSqlCondition()
        {
            // Get the condition value
            var value = GetSqlSafeValue(Value);

            // Null check
            if (value == null)
            {
                // A null formatted value becomes an IS NULL test, ignoring the operator.
                return _fieldName + " IS NULL";
            }

            // Get the operator for the condition value
            var @operator = GetNotNullSqlOperator();
            // E.g. field ResultCode, operator >= and value 5 give ResultCode >= 5.
            return _fieldName + " " + @operator + " " + value;
        }

        protected abstract string GetSqlSafeValue(TValue value);

        protected abstract string GetNotNullSqlOperator();
    }
}
