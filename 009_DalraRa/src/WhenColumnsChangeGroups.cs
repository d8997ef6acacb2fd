/*
 * Starts a new group whenever any of the given columns differs from its value in the current
 * group's first row.
 */
using System.Collections.Generic;
using MelvitoData;

namespace DalraRa
{
  public class WhenColumnsChangeGroups : RowGroups
  {
    readonly ColumnsChangeDetection changes;

    public WhenColumnsChangeGroups(IEnumerable<string> columns, IEnumerator<IDataRow> rows) : base(rows)
    {
      this.changes = new ColumnsChangeDetection(columns);
    }

    /// <summary>
    /// Each group's first row becomes the baseline, and later rows are compared with it rather than
    /// with the previous row.
    /// </summary>
    void ReadState()
    {
      var current = rows.Current;
      changes.Update(current);
    }

    protected override void OnNewGroup()
    {
      ReadState();
    }

    protected override bool OnNewRow()
    {
      var current = rows.Current;
      return !changes.IsChanged(current);
    }
  }
}
