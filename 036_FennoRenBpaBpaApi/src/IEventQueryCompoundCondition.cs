/*
 * An event query condition built from a set of subconditions.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    public interface IEventQueryCompoundCondition : IEventQueryConditionBase
    {
        IEnumerable<IEventQueryConditionBase> Conditions { get; }
    }
}
