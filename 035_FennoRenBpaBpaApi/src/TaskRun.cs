/*
 * Runs a task through a state object. Each operation delegates to the current ITaskRunState and
 * replaces it with the state that call returns, so later calls see the transition.
 */
using FennoRen.Bpa.BpaApi.Scopes.Tasks;

namespace FennoRen.Bpa.BpaApi
{
   internal class TaskRun : ITaskRun
   {
      private readonly IInstanceIdGenerator _instanceIdGenerator;
      private ITaskRunState _currentState;

      public TaskRun(
         ITaskRunState initialState,
         IInstanceIdGenerator instanceIdGenerator)
      {
         _currentState = initialState;
         _instanceIdGenerator = instanceIdGenerator;
      }

      public void QueueTask() => _currentState=_currentState.QueueTask();

      public void ScheduleNow()=> _currentState=_currentState.ScheduleNow();

      public IRunSyncResult RunSync()
      {
         _currentState =_currentState.RunSync(out var runSyncResult);
         return runSyncResult;
      }
      public IRunAsyncResult RunAsync()
      {
         // Every asynchronous run gets a newly generated instance id, which is handed to the
         // state.
         var instanceId = _instanceIdGenerator.GenerateId();
         _currentState =_currentState.RunAsync(instanceId, out var runAsyncResult);
         return runAsyncResult;
      }

      public IVariableValueCollection InputVariables
      {
         get
         {
            // Reading this property can also change the current state, because the state returns
            // its successor along with the variables.
            _currentState = _currentState.GetInputVariables(out var inputVariablesResult);
            return inputVariablesResult;
         }
      }

   }
}
