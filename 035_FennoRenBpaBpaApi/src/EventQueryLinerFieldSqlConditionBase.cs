using System;
using System.Globalization;

namespace FennoRen.Bpa.BpaApi
{
    // Any type that should support a sort order
    class EventQueryLinerFieldSqlConditionBase<TValue> : EventLogSimpleValueSqlCondtionBase<TValue>
    {
        public EventQueryLinerFieldSqlConditionBase(string fieldName) : base(fieldName)
        {
        }

        public EventQueryLinerOrderOperator Operator { get; set; }

        /// <summary>
        /// Maps each supported ordering operator to its SQL symbol. Any other value throws
        /// ApplicationException when the clause is built, not when Operator is set.
        /// </summary>
        protected override string GetNotNullSqlOperator()
        {
            switch (Operator)
            {
                case EventQueryLinerOrderOperator.Equal:
                    return "=";
                case EventQueryLinerOrderOperator.GreaterThan:
                    return ">";
                case EventQueryLinerOrderOperator.GreaterThanOrEqual:
                    return ">=";
                case EventQueryLinerOrderOperator.LessThan:
                    return "<";
                case EventQueryLinerOrderOperator.LessThanOrEqual:
                    return "<=";
                default:
                    throw new ApplicationException(string.Format("Unsupported operator: {0}", Operator));
            }
        }

        /// <summary>
        /// Uses ToString without quotes, e.g. 42 for a long; the result goes into the clause as it
        /// is. A DateTime is written quoted as yyyy-MM-dd HH:mm:ss in the invariant culture.
        /// </summary>
        protected override string GetSqlSafeValue(TValue value)
        {
            object boxed = value;
            if (boxed is DateTime)
                return "'" + ((DateTime)boxed).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            return value.ToString();
        }
    }
}
