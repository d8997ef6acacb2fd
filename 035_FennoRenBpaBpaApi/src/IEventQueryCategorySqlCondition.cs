
/*
 * An enum condition over event log categories that also implements the SQL condition base.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryCategorySqlCondition : IEventQueryEnumCondition<IEventLogCategory>, IEventQuerySqlConditionBase
    {
    }
}
