/*
 * A task run state that offers to queue the run, schedule it now, run it synchronously or
 * asynchronously, and read its input or output variables; each call returns the run state it leads
 * to.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Tasks;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IRunPending : global::FennoRen.Bpa.BpaApi.Scopes.Tasks.ITaskRunState
    {
        ITaskRunState QueueTask();
        ITaskRunState ScheduleNow();
        ITaskRunState RunSync(out IRunSyncResult result);
        ITaskRunState RunAsync(int instanceId, out IRunAsyncResult result);
        ITaskRunState GetInputVariables(out IVariableValueCollection variableCollection);
        ITaskRunState GetOutputVariables(out IReadOnlyVariableValueCollection variableCollection);
    }
}
