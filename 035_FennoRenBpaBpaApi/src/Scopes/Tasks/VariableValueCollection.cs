/*
 * Holds the input values assigned to a task's variables. Only names the callback currently lists
 * are accepted, matched regardless of case and stored under the listed spelling.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  internal class VariableValueCollection : IVariableValueCollection
  {
    private readonly Func<IEnumerable<string>> _getVariableNames;
    private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

    public VariableValueCollection(Func<IEnumerable<string>> getVariableNames)
    {
      _getVariableNames = getVariableNames;
    }

    public IEnumerable<string> Names => _getVariableNames();

    public object this[string variableName]
    {
      get
      {
        var normalizedVariableName = _getVariableNames().FirstOrDefault(v => string.Compare(v, variableName, true) == 0);
        if (normalizedVariableName == null)
          throw new ArgumentOutOfRangeException(variableName);
        // A listed name that was never assigned throws KeyNotFoundException from the dictionary;
        // call IsValueSet first to avoid it.
        return _values[normalizedVariableName];
      }
      set
      {
        var normalizedVariableName = _getVariableNames().FirstOrDefault(v => string.Compare(v, variableName, true) == 0);
        if (normalizedVariableName == null)
          throw new ArgumentOutOfRangeException(variableName);
        // Because values are stored under the listed spelling, "x" and "X" write to the same slot.
        _values[normalizedVariableName] = value;
      }
    }

    public bool IsValueSet(string variableName)
    {
      var normalizedName = _getVariableNames().FirstOrDefault(v => string.Compare(v, variableName, true) == 0);
      if (normalizedName == null)
      {
        // An unknown name is reported as unset instead of throwing.
        return false;
      }
      return _values.ContainsKey(normalizedName);
    }
  }
}
