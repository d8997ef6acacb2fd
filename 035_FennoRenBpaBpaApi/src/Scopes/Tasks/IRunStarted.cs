/*
 * Another task run state with the same six operations as IRunPending, declaring RunAsync before
 * RunSync. Every operation returns an ITaskRunState, and results come back through out parameters.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Tasks;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IRunStarted : global::FennoRen.Bpa.BpaApi.Scopes.Tasks.ITaskRunState
    {
        ITaskRunState QueueTask();
        ITaskRunState ScheduleNow();
        ITaskRunState RunAsync(int instanceId, out IRunAsyncResult result);
        ITaskRunState RunSync(out IRunSyncResult result);
        ITaskRunState GetInputVariables(out IVariableValueCollection variableCollection);
        ITaskRunState GetOutputVariables(out IReadOnlyVariableValueCollection variableCollection);
    }
}
