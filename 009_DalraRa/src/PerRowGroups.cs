/*
 * Ends the group at every advance, so each row of the stream becomes its own group.
 */
using System.Collections.Generic;
using MelvitoData;

namespace DalraRa
{
  public class PerRowGroups : RowGroups
  {
    public PerRowGroups(IEnumerator<IDataRow> rows) : base(rows)
    {
    }

    protected override bool OnNewRow()
    {
      return false;
    }
  }
}
