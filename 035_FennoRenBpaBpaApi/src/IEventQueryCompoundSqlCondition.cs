/*
 * Joins a compound event query condition with the SQL condition base and adds no members.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryCompoundSqlCondition : IEventQueryCompoundCondition, IEventQuerySqlConditionBase
    {
    }
}
