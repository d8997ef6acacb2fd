/*
 * Declares a node that yields the data rows belonging to a given parent row.
 */
using System.Collections.Generic;

namespace DalraRa {
    public interface IDataNode {
        IEnumerator<MelvitoData.IDataRow> Query(MelvitoData.IDataRow parent);
    }
}
