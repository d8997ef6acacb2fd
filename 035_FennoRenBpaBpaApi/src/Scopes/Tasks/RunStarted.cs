/*
 * State reached once a task has been started. Starting again or accessing inputs throws
 * InvalidOperationException; only reading outputs remains, served by the callback the pending
 * state supplied.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  internal class RunStarted : IRunStarted
  {
    private readonly Func<IReadOnlyVariableValueCollection> _getOutputVariableValues;

    public RunStarted(Func<IReadOnlyVariableValueCollection> getOutputVariableValues)
    {
      _getOutputVariableValues = getOutputVariableValues;
    }

    public ITaskRunState QueueTask()
    {
      throw NewRunTaskStartedException();
    }

    private Exception NewRunTaskStartedException()
    {
      return new InvalidOperationException("Task already started");
    }

    public ITaskRunState ScheduleNow()
    {
      throw NewRunTaskStartedException();
    }

    public ITaskRunState RunAsync(int instanceId, out IRunAsyncResult result)
    {
      throw NewRunTaskStartedException();
    }

    public ITaskRunState RunSync(out IRunSyncResult result)
    {
      throw NewRunTaskStartedException();
    }

    public ITaskRunState GetInputVariables(out IVariableValueCollection variableCollection)
    {
      throw NewRunTaskStartedException();
    }

    public ITaskRunState GetOutputVariables(out IReadOnlyVariableValueCollection variableCollection)
    {
      // The callback runs on every call; for anything but a synchronous run it throws instead of
      // returning values.
      variableCollection = _getOutputVariableValues();
      return this;
    }
  }
}
