/*
 * Wraps a pending task run so that COM errors from the server are translated. Each of the six run
 * methods passes straight to the inner run through Translate. A COMException whose HResult
 * WellKnownHResults can describe becomes a TaskRunException built by the exception factory. Any
 * other COMException is rethrown unchanged. Out parameters are first captured in locals inside the
 * lambda, because a lambda cannot assign a method's out parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
    /// <summary>
    /// A pending run whose server errors with a known code become a TaskRunException that names
    /// the task and the error.
    /// </summary>
    internal interface IErrorTranslatedRunPending : IRunPending
    {
    }

    internal class ErrorTranslatedRunPending : IErrorTranslatedRunPending
    {
        private readonly IRunPending _inner;
        /// <summary>
        /// This is called only when an error is being translated, so the task id is fetched at the
        /// moment of failure.
        /// </summary>
        private readonly Func<uint> _getTaskId;
        private readonly IWellKnownHResults _wellKnownHResults;
        private readonly IExceptionFactory _exceptionFactory;

        public ErrorTranslatedRunPending(IRunPending innerTaskRun, Func<uint> getTaskId, IWellKnownHResults wellKnownHResults, IExceptionFactory exceptionFactory)
        {
            _inner = innerTaskRun;
            _getTaskId = getTaskId;
            _wellKnownHResults = wellKnownHResults;
            _exceptionFactory = exceptionFactory;
        }

        public ITaskRunState QueueTask() => Translate(() => _inner.QueueTask());

        public ITaskRunState ScheduleNow() => Translate(() => _inner.ScheduleNow());

        public ITaskRunState RunSync(out IRunSyncResult result)
        {
            IRunSyncResult local = null;
            // If Translate throws, the method exits by exception, so the unassigned out value
            // never reaches the caller.
            var state = Translate(() => _inner.RunSync(out local));
            result = local;
            return state;
        }

        public ITaskRunState RunAsync(int instanceId, out IRunAsyncResult result)
        {
            IRunAsyncResult local = null;
            var state = Translate(() => _inner.RunAsync(instanceId, out local));
            result = local;
            return state;
        }

        public ITaskRunState GetInputVariables(out IVariableValueCollection variableCollection)
        {
            IVariableValueCollection local = null;
            var state = Translate(() => _inner.GetInputVariables(out local));
            variableCollection = local;
            return state;
        }

        public ITaskRunState GetOutputVariables(out IReadOnlyVariableValueCollection variableCollection)
        {
            IReadOnlyVariableValueCollection local = null;
            var state = Translate(() => _inner.GetOutputVariables(out local));
            variableCollection = local;
            return state;
        }

        private ITaskRunState Translate(Func<ITaskRunState> call)
        {
            try
            {
                return call();
            }
            catch (COMException e)
            {
                string message = null;
                // The callback sets message only when a description is found. For example, a known
                // code for task 7 gives "Task 7: <description> (<name>)".
                if (_wellKnownHResults.GetDisplayDescription(e.HResult, (name, description) => message = $"Task {_getTaskId()}: {description} ({name})"))
                {
                    throw _exceptionFactory.NewTaskRunException(message, e);
                }
                // A bare throw keeps the original exception and its stack trace for codes that are
                // not well known.
                throw;
            }
        }
    }
}
