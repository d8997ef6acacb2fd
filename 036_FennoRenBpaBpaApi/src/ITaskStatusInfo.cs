/*
 * Describes one status event for a task instance: added, updated or deleted, nullable start and
 * finish times, its status and text, and the slot and runner it used.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskStatusInfo
    {
        StatusInfoEventType EventType { get; }

        Guid TaskInstance { get; }

        string Name { get; }

        DateTime? Started { get; }

        DateTime? Finished { get; }

        IEntryId TaskEntryId { get; }

        TaskActionStatusInfo Status { get; }

        string StatusText { get; }

        string Description { get; }

        uint SlotNo { get; }

        uint TaskRunnerID { get; }
    }
}
