/*
 * Declares two ways to build an entry content store: over an inner file store, or from a function
 * that yields the raw file.
 */
using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IEntryContentStore EntryDataStorageFactory(IInnerFileStore innerFileStore);

    internal interface IEntryContentStoreFactory
    {
        IEntryContentStore NewEntryDataStore(Func<IRawTksxFile> rawTksxFile);
    }
}
