using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryCompoundSqlCondition
    {
        IEnumerable<IEventQueryConditionBase> Conditions { get; }
        string ToWhereClauseSqlCondition();
    }
}
