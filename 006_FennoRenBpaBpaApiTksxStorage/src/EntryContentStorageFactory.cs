using System;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class EntryContentStorageFactory: IEntryContentStoreFactory
    {
        /// <summary>
        /// Function that creates new data storage object.
        /// </summary>
        private readonly Func<Func<IRawTksxFile>, IEntryContentStore> _newEntryContentStoreFactory;

        /// <summary>
        /// Cretes a new flexible entry content storage factory.
        /// </summary>
        public EntryContentStorageFactory(
            EntryDataStorageFactory storageFactory,
            InnerFileStoragePersistanceFactory persistanceFactory
        )
        {
            // Composes the two factories so that each store gets its own persistence layer built
            // around the raw-file getter.
            _newEntryContentStoreFactory = rawTksxFile =>
                storageFactory(persistanceFactory(rawTksxFile));
        }

        /// <inheritdoc />
        public IEntryContentStore NewEntryDataStore(Func<IRawTksxFile> rawTksxFile)
        {
            return _newEntryContentStoreFactory(rawTksxFile);
        }
    }
}
