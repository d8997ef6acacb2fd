/*
 * Builds a synchronous run result from callbacks for the integer run result and for the output
 * values.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using FennoRen.Bpa.BpaApi.Scopes.Variables;
  using System;

  internal delegate IRunSyncResult RunSyncResultFactory(Func<int> getRunResult, Func<IReadOnlyVariableValueCollection> getOutputVariableValues);
}
