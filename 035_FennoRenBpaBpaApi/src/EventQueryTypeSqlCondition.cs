/*
 * Type condition that compares the field to the event type's numeric code using equality.
 */
namespace FennoRen.Bpa.BpaApi
{
    class EventQueryTypeSqlCondition : EventQueryEnumSqlConditionBase<IEventLogType>, IEventQueryTypeEnumSqlCondition
    {
        public EventQueryTypeSqlCondition(string fieldName) : base(fieldName)
        {
        }
    }
}
