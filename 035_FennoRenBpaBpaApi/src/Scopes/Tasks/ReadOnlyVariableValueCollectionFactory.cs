/*
 * Builds read-only variable values from two callbacks: one lists the output variable names and one
 * looks up a value by name.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using FennoRen.Bpa.BpaApi.Scopes.Variables;
  using System;
  using System.Collections.Generic;

  internal delegate IReadOnlyVariableValueCollection ReadOnlyVariableValueCollectionFactory(Func<IEnumerable<string>> getOutputVariableNames, Func<string, object> getValue);
}
