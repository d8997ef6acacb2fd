/*
 * Returns a sequence holding exactly one row enumerator, which yields no rows.
 */
using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace DalraRa
{
  public static class SingleDocument
  {
    public static IEnumerable<IEnumerator<IDataRow>> Create()
    {
      return new[]
      {
        Enumerable.Empty<IDataRow>().GetEnumerator()
      }.AsEnumerable();
    }
  }
}
