using FennoRen.Bpa.BpaApi;
using BPAClientServices.Model;

namespace BPAClientServices.ViewModelBase.Services
{
    /// <summary>
    /// Ends a running task instance shown in the server status monitor.
    /// </summary>
    public class TaskTerminator : ITaskTerminator
    {
        private readonly IBpaSession _session;

        public TaskTerminator(IBpaSession session)
        {
            _session = session;
        }

        public void TerminateTask(ServerStatusMonitorStatusInfo t)
        {
            if (t?.Task is ITaskStatusInfo info)
                _session.Tasks.TerminateTask(info.TaskInstance);
        }
    }
}
