/*
 * Builds a pending run from a callback for the task id and the input values. It also takes a
 * factory that turns a value lookup into read-only output values.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using FennoRen.Bpa.BpaApi.Scopes.Variables;
  using System;

  internal delegate IRunPending RunPendingFactory(Func<uint> getTaskId, IVariableValueCollection inputVariableValues, Func<Func<string, object>, IReadOnlyVariableValueCollection> outputVariableValuesFactory);
}
