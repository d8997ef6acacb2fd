
/*
 * An enum condition over event log types that also implements the SQL condition base.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryTypeEnumSqlCondition : IEventQueryEnumCondition<IEventLogType>, IEventQuerySqlConditionBase
    {
    }
}
