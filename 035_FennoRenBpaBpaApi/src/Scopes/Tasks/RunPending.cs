/*
 * State for a task that has not run yet, in a state machine where each method returns the next
 * state. In this state inputs can be read and set, but outputs are refused. QueueTask, RunSync and
 * RunAsync open the task item, copy every assigned input onto it, start it and return a started
 * state. ScheduleNow only passes the task id to the client connector, so assigned inputs are not
 * applied to it. Only RunSync gives the started state a working way to read outputs.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  internal class RunPending : IRunPending
  {
    private readonly Func<uint> _getTaskId;
    private readonly ITCAPISessionDomain _tcapiSession;
    private readonly RunStartedFactory _runStartedStateFactory;
    private readonly IVariableValueCollection _inputVariableValues;
    private readonly Func<Func<string, object>, IReadOnlyVariableValueCollection> _outputVariableValuesFactory;
    private readonly Func<int, IRunAsyncResult> _runAsyncResultFactory;
    private readonly Func<Func<int>, Func<IReadOnlyVariableValueCollection>, IRunSyncResult> _runSyncResultFactory;
    private readonly IClientConnectorDomain _clientConnector;

    public RunPending(Func<uint> getTaskId, IVariableValueCollection inputVariableValues,
      Func<Func<string, object>, IReadOnlyVariableValueCollection> outputVariableValuesFactory,
      ITCAPISessionDomain tcapiSession, IClientConnectorDomain clientConnector,
      RunStartedFactory runStartedStateFactory,
      RunAsyncResultFactory runAsyncResultFactory,
      RunSyncResultFactory runSyncResultFactory)
    {
      _inputVariableValues = inputVariableValues;
      _getTaskId = getTaskId;
      _tcapiSession = tcapiSession;
      _runStartedStateFactory = runStartedStateFactory;
      _outputVariableValuesFactory = outputVariableValuesFactory;
      _clientConnector = clientConnector;

      // The delegate-typed factories are stored as plain Func fields.
      _runAsyncResultFactory = instanceId => runAsyncResultFactory(instanceId);
      _runSyncResultFactory = (getRunResult, getOutputVariableValues) => runSyncResultFactory(getRunResult, getOutputVariableValues);
    }

    public ITaskRunState QueueTask()
    {
      GetTaskItem().QueueTask();
      // The started state's output callback throws, so reading outputs after queueing fails with
      // InvalidOperationException.
      return _runStartedStateFactory(() => throw new InvalidOperationException("QueueTask does not expose output parameters"));
    }

    public ITaskRunState ScheduleNow()
    {
      _clientConnector.ScheduleNow(_getTaskId());
      return _runStartedStateFactory(() => throw new InvalidOperationException("SchduleNow does not expose output parameters"));
    }

    public ITaskRunState RunSync(out IRunSyncResult result)
    {
      var taskItem = GetTaskItem();
      taskItem.RunSync();
      // The result and the returned state both read status and outputs lazily from the same task
      // item, after RunSync has returned.
      result = _runSyncResultFactory(() => taskItem.LastTaskRunStatus, () => _outputVariableValuesFactory(n => taskItem.Variables[n].ParameterValue));
      return _runStartedStateFactory(() => _outputVariableValuesFactory(n => taskItem.Variables[n].ParameterValue));
    }

    public ITaskRunState RunAsync(int instanceId, out IRunAsyncResult result)
    {
      GetTaskItem().RunAsync(instanceId);
      result = _runAsyncResultFactory(instanceId);
      return _runStartedStateFactory(() => throw new InvalidOperationException("RunAsync does not expose output parameters"));
    }

    public ITaskRunState GetInputVariables(out IVariableValueCollection variableCollection)
    {
      variableCollection = _inputVariableValues;
      // Returns itself, so the task stays pending and inputs can still be changed before a run.
      return this;
    }

    public ITaskRunState GetOutputVariables(out IReadOnlyVariableValueCollection variableCollection)
    {
      throw new InvalidOperationException("Output values are not accessible before run");
    }

    private ITCAPITaskItemDomain GetTaskItem()
    {
      var taskItem = _tcapiSession.OpenTaskItem(_getTaskId());
      // Only explicitly assigned inputs are copied; variables never set on the collection are left
      // untouched on the task item.
      foreach (var variableName in _inputVariableValues.Names)
      {
        if (_inputVariableValues.IsValueSet(variableName))
        {
          taskItem.Variables[variableName].ParameterValue = _inputVariableValues[variableName];
        }
      }
      return taskItem;
    }
  }
}
