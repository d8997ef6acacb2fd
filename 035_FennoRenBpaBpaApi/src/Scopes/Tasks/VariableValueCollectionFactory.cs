/*
 * Builds a variable value collection whose names come from a callback.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using FennoRen.Bpa.BpaApi.Scopes.Variables;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;

  internal delegate IVariableValueCollection VariableValueCollectionFactory(Func<IEnumerable<string>> getVariableNames);
}
