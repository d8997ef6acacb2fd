/*
 * Compares a field to a code-based object with '=', writing the object's Code as a plain integer.
 */
namespace FennoRen.Bpa.BpaApi
{
    class EventQueryEnumSqlConditionBase<TValue> : EventLogSimpleValueSqlCondtionBase<TValue> where TValue : class
    {
        public EventQueryEnumSqlConditionBase(string fieldName) : base(fieldName)
        {
        }

        public EventQueryLinerOrderOperator Operator { get; set; }

        protected override string GetNotNullSqlOperator()
        {
            return "=";
        }

        /// <summary>
        /// Reads Code at runtime through dynamic, so TValue must expose a Code member that converts
        /// to Int32; a code of 3 renders as 3.
        /// </summary>
        protected override string GetSqlSafeValue(TValue value)
        {
            // The values are code-based objects (category, type); their code is the number.
            return System.Convert.ToInt32(((dynamic)value).Code).ToString();
        }
    }
}
