/*
 * Wraps a synchronous run as two getters: each read of RunStatus or OutputVariables calls its
 * function again, so nothing is cached here, and Dispose has nothing to release.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
    internal class RunSyncResult : IRunSyncResult
    {
        private readonly Func<IReadOnlyVariableValueCollection> _getOutputVariableValues;
        private readonly Func<int> _getRunResult;

        public RunSyncResult(Func<int> getRunResult,
            Func<IReadOnlyVariableValueCollection> getOutputVariableValues)
        {
            _getOutputVariableValues = getOutputVariableValues;
            _getRunResult = getRunResult;
        }

        public IReadOnlyVariableValueCollection OutputVariables => _getOutputVariableValues();

        public int RunStatus => _getRunResult();

        public void Dispose()
        {
        }
    }
}
