/*
 * Joins a date and time event query condition with the SQL condition base and adds no members.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryDateTimeSqlCondition : IEventQueryDateTimeCondition, IEventQuerySqlConditionBase
    {
    }
}
