namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// An event log query condition that renders itself as part of an SQL where clause.
    /// </summary>
    internal interface IEventQuerySqlConditionBase : IEventQueryConditionBase, ISqlConditionProvider
    {
    }
}
