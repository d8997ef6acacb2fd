
/*
 * Joins a numeric event query condition with the SQL condition base and adds no members.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryNumberSqlCondition : IEventQueryNumberCondition, IEventQuerySqlConditionBase
    {
    }
}
