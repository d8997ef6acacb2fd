
/*
 * Joins a text event query condition with the SQL condition base and adds no members.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryTextSqlCondition : IEventQueryTextCondition, IEventQuerySqlConditionBase
    {
    }
}
