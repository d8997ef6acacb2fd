/*
 * Category condition that compares the field to the category's numeric code using equality.
 */
namespace FennoRen.Bpa.BpaApi
{
    class EventQueryCategorySqlCondition : EventQueryEnumSqlConditionBase<IEventLogCategory>, IEventQueryCategorySqlCondition
    {
        public EventQueryCategorySqlCondition(string fieldName) : base(fieldName)
        {
        }
    }
}
