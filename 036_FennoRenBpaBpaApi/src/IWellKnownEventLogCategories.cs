/*
 * Names the seven fixed event-log categories, from System to Audit, alongside All(), which returns
 * an enumerable of categories.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;

    public interface IWellKnownEventLogCategories
    {
        IEnumerable<IEventLogCategory> All();

        IEventLogCategory System { get; }

        IEventLogCategory Event { get; }

        IEventLogCategory Step { get; }

        IEventLogCategory Task { get; }

        IEventLogCategory Resilience { get; }

        IEventLogCategory Security { get; }

        IEventLogCategory Audit { get; }
    }
}
