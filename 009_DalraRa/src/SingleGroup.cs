/*
 * Never ends a group on advance, so the whole row stream forms a single group.
 */
using System.Collections.Generic;
using MelvitoData;

namespace DalraRa
{
  public class SingleGroup : RowGroups
  {
    public SingleGroup(IEnumerator<IDataRow> rows) : base(rows)
    {
    }

    protected override bool OnNewRow()
    {
      return true;
    }
  }
}
