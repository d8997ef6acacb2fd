/*
 * Runs a task through chained states. Each operation returns an ITaskRunState to continue from.
 * Run results and variable collections come back through out parameters.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using System.ComponentModel.Composition;

  internal interface ITaskRunState
  {
    ITaskRunState ScheduleNow();


    ITaskRunState QueueTask();


    ITaskRunState RunSync(out IRunSyncResult result);


    /// <summary>
    /// The caller supplies the instance id of the asynchronous run.
    /// </summary>
    ITaskRunState RunAsync(int instanceId, out IRunAsyncResult result);


    ITaskRunState GetInputVariables(out IVariableValueCollection variableCollection);


    ITaskRunState GetOutputVariables(out IReadOnlyVariableValueCollection variableCollection);
  }
}
