/*
 * Reports a locked task with its lock holder, e.g. 'Report' is locked by 'user1' on 'host1'.
 */
namespace FennoRen.Bpa.BpaApi
{
    class TaskLockedExceptionImp : TaskLockedException
    {
        public TaskLockedExceptionImp(string taskName, string user, string machineName)
        {
            Message = "'" + taskName + "' is locked by '" + user + "' on '" + machineName + "'.";
        }

        public override string Message { get; }
    }
}
