/*
 * Builds a started run that fetches its output variable values through a callback.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using FennoRen.Bpa.BpaApi.Scopes.Variables;
  using System;
  using System.ComponentModel.Composition;

  internal delegate IRunStarted RunStartedFactory(Func<IReadOnlyVariableValueCollection> getOutputVariableValues);
}
