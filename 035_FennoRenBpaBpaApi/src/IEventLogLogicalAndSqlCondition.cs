/*
 * Marks a compound SQL event query condition and adds no members of its own.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventLogLogicalAndSqlCondition : IEventQueryCompoundSqlCondition
    {
    }
}
