/*
 * Names the information, warning and error event-log types, alongside All().
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;

    public interface IWellKnownEventLogTypes
    {
        IEnumerable<IEventLogType> All();

        IEventLogType Information { get; }

        IEventLogType Warning { get; }

        IEventLogType Error { get; }
    }
}
