/*
 * Declares delegates building a managed wrapper for native repository services from a parent id,
 * repository and schema, and task status info from an event type and native record; a second
 * namespace adds a task-or-action status kind.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate NativeRepositoryServicesManagedWrapper NativeRepositoryServicesManagedWrapperFactory(
        IEntryId parentId, IRepository repository, IRepositorySchema schema);

    internal delegate ITaskStatusInfo TaskStatusInfoFactory(StatusInfoEventType eventType,
        IW_STATUS_TASK_INFO nativeInfo);
}

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.ConnectionSink.NativeStructures
{
    public enum STATUS_INFO_STATUS_TYPE
    {
        INFO_TYPE_TASK,
        INFO_TYPE_ACTION
    }
}
