/*
 * Tracks the last recorded value of a fixed set of columns so a caller can ask whether a later row
 * differs in any of them. Update stores a row as the baseline. IsChanged compares a row against
 * that baseline without replacing it. Duplicate column names make the constructor's ToDictionary
 * throw.
 */
using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace DalraRa
{
  public class ColumnsChangeDetection
  {
    class State
    {
      public bool Changed;
      public object Value;
    }

    readonly Dictionary<string, State> states;

    public ColumnsChangeDetection(IEnumerable<string> columns)
    {
      this.states = columns.ToDictionary(e => e, e => new State());
    }

    internal void Update(IDataRow current)
    {
      foreach (var key in states.Keys)
      {
        states[key].Value = current[key];
        states[key].Changed = false;
      }
    }

    static bool AreEqual(object a, object b)
    {
      if (a == null || b == null)
      {
        // Two nulls count as equal, while a null against a non-null value counts as a change.
        return a == b;
      }
      return a.Equals(b);
    }

    internal bool IsChanged(IDataRow current)
    {
      foreach (var kvp in states)
      {
        kvp.Value.Changed = !AreEqual(current[kvp.Key], kvp.Value.Value);
      }
      return states.Any(e => e.Value.Changed);
    }
  }
}
