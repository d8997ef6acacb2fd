/*
 * Starts one task run by scheduling, queueing, or running synchronously or asynchronously, and
 * holds its input variables.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskRun
    {
        void ScheduleNow();

        void QueueTask();

        IRunSyncResult RunSync();

        IRunAsyncResult RunAsync();

        IVariableValueCollection InputVariables { get; }
    }
}
