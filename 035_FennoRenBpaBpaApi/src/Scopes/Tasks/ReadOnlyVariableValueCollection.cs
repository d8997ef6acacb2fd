/*
 * Read-only view of a task's output variables, with names matched regardless of case; names and
 * values are fetched through callbacks on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  internal class ReadOnlyVariableValueCollection : IReadOnlyVariableValueCollection
  {
    private readonly Func<IEnumerable<string>> _getOutputVariableNames;
    private readonly Func<string, object> _getValue;

    public ReadOnlyVariableValueCollection(Func<IEnumerable<string>> getOutputVariableNames, Func<string, object> getValue)
    {
      _getOutputVariableNames = getOutputVariableNames;
      _getValue = getValue;
    }

    public object this[string requestedVariableName]
    {
      get
      {
        // The case-insensitive match maps the requested name to the listed spelling, so "total"
        // finds "Total" and "Total" is passed to the value callback. A name that is not listed
        // throws ArgumentException.
        var normalizedVariableName = _getOutputVariableNames().FirstOrDefault(v => string.Compare(v, requestedVariableName, true) == 0);
        if (normalizedVariableName == null)
          throw new ArgumentException(requestedVariableName);
        return _getValue(normalizedVariableName);
      }
    }

    public IEnumerable<string> Names => _getOutputVariableNames();
  }
}
