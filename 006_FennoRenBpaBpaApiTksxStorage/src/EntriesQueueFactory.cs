/*
 * Declares a factory delegate that builds an entries queue from a sequence of entries.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IEntriesQueue EntriesQueueFactory(IEnumerable<ITksxEntry> entries);
}
