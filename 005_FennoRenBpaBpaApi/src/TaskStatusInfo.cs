/*
 * Immutable view of a native task status record. The constructor copies the plain fields, turns
 * the start and finish file times into nullable DateTime values through the file-time service, and
 * rebuilds the task's entry id through the entry-id factory. ToString hands the whole object to
 * the injected stringification service.
 */
using FennoRen.Bpa.BpaApi.Data;
using FennoRen.Bpa.BpaApi.IterationTypes;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskStatusInfo : ITaskStatusInfo
    {
        private readonly IObjectStringification _objectStringification;

        public TaskStatusInfo(StatusInfoEventType eventType, IW_STATUS_TASK_INFO nativeInfo, IFileTimeServices fileTimeServices, IObjectStringification objectStringification, IEntryIdFactory entryIdFactory)
        {
            _objectStringification = objectStringification;
            EventType = eventType;
            Name = nativeInfo.szName;
            Description = nativeInfo.szDescription;
            StatusText = nativeInfo.szStatusText;
            SlotNo = nativeInfo.dwSlotNo;
            TaskRunnerID = nativeInfo.dwTaskRunnerID;
            TaskInstance = nativeInfo.guidTaskInstance;
            // Both times go through the same conversion service and are stored as nullable
            // DateTime values.
            Started = fileTimeServices.ToDateTime(nativeInfo.ftStarted);
            Finished = fileTimeServices.ToDateTime(nativeInfo.ftFinished);
            // Rebuilds the id from the native entry's type, GUID and sequence id, in the order
            // CreateEntryId takes them.
            TaskEntryId = entryIdFactory.CreateEntryId(nativeInfo.eidTask.etEntryType, nativeInfo.eidTask.guidEntryType, nativeInfo.eidTask.dwSeqID);
            Status = nativeInfo.dwStatus;
        }

        public StatusInfoEventType EventType { get; }
        public Guid TaskInstance { get; }
        public string Name { get; }
        public DateTime? Started { get; }
        public DateTime? Finished { get; }
        public IEntryId TaskEntryId { get; }
        public TaskActionStatusInfo Status { get; }
        public string StatusText { get; }
        public string Description { get; }
        public uint SlotNo { get; }
        public uint TaskRunnerID { get; }

        /// <summary>
        /// Output format is decided by the stringification service, which receives this object with
        /// all its properties.
        /// </summary>
        public override string ToString()
        {
            return _objectStringification.Stringify(this);
        }
    }
}
