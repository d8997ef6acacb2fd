namespace FennoRen.Bpa.BpaApi
{
    // NOTE: This is a concrete implementation
    class EventQueryNumberSqlCondition : EventQueryLinerFieldSqlConditionBase<long>, IEventQueryNumberSqlCondition
    {
        /// <summary>
        /// Ordering filter over long values, e.g. TaskID &gt;= 10.
        /// </summary>
        public EventQueryNumberSqlCondition(string fieldName) : base(fieldName)
        {
        }
    }
}
