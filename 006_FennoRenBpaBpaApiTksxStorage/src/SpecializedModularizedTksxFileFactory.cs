/*
 * Assembles a file root for one raw TKSX file, creating per call a fresh entry content store,
 * headers object and checksum stamp, plus the read, write and sequence services over them. It also
 * ties the checksum to physical writes. Any touching reported by the content store or the root
 * first stamps the file dirty. When the root reports it is done, pending content and headers are
 * flushed before the real checksum is written, so the checksum covers the final bytes.
 */
using System;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// Create a base for hierarchical TKSX files.
    /// </summary>
    internal class SpecializedModularizedTksxFileFactory : ISpecializedModularizedTksxFileFactory
    {
        /// <summary>
        /// Function to create ITksxFileRoot from the raw tksx file object.
        /// </summary>
        private readonly Func<IRawTksxFile, ITksxFileRoot> _tksxFileFactory;

        /// <summary>
        /// Function to create entry data store from the given raw file object.
        /// </summary>
        private readonly Func<IRawTksxFile, IEntryContentStore> _entryDataStoreFactory;

        /// <summary>
        /// Function to create ITksxHeaders from the raw file object.
        /// </summary>
        private readonly Func<IRawTksxFile, ITksxHeaders> _tksxHeadersFactory;

        /// <summary>
        /// Creates a new TKSX file factory for modularized TKSX file.
        /// </summary>
        public SpecializedModularizedTksxFileFactory(
            TksxFileRootFactory tksxFileFactory,
            IEntryContentStoreFactory entryContentStoreFactory,
            HeadersStoreFactory headersStoreFactory,
            TksxHeadersFactory tksxHeadersFactory,
            TksxFileSaveServiceFactory writingServiceFactory,
            TksxChecksumSha256Factory tksxChecksumFactory,
            EntryDataLoadServiceFactory entryDataLoadServiceFactory,
            EntrySequenceStoreFactory sequenceStoreFactory
        )
        {
            _entryDataStoreFactory = (rawTksxFile) => entryContentStoreFactory.NewEntryDataStore(() => rawTksxFile);
            _tksxHeadersFactory = (rawTksxFile) =>
            {
                // Headers are read once, when this object is created; each save through the
                // callback is written to the file right away whenever it differs from the cached
                // headers.
                var headersStore = headersStoreFactory(() => rawTksxFile);
                var headers = tksxHeadersFactory.Invoke(
                    headersStore.ReadAll(),
                    (headersElement) =>
                    {
                        headersStore.WriteAll(headersElement);
                        headersStore.Flush();
                    }
                );
                return headers;
            };
            _tksxFileFactory = (rawTksxFile) =>
            {
                var dataStore = _entryDataStoreFactory(rawTksxFile);
                var tksxHeaders = _tksxHeadersFactory(rawTksxFile);
                var tksxChecksum = tksxChecksumFactory(rawTksxFile);
                // The content store raises this before it removes an inner file block, so the
                // dirty stamp lands before those bytes change.
                dataStore.OnBeforePhysicalFileTouching += () => { tksxChecksum.StampAsDirtyWithZeroChecksum(); };
                var tksxFileReadingService = entryDataLoadServiceFactory(dataStore, tksxHeaders);
                var tksxFileWritingService = writingServiceFactory(tksxHeaders, dataStore);
                var sequenceStore = sequenceStoreFactory(tksxHeaders);
                var tksxFile = tksxFileFactory(
                    tksxHeaders,
                    dataStore,
                    tksxFileWritingService,
                    tksxFileReadingService,
                    sequenceStore
                );
                tksxFile.OnBeforePhysicalFileTouching += () => { tksxChecksum.StampAsDirtyWithZeroChecksum(); };
                tksxFile.OnAfterPhysicalFileTouching += () =>
                {
                    // The order matters: content first, then headers, and only then the checksum,
                    // which is computed over the whole file as it now stands.
                    dataStore.Flush();
                    tksxHeaders.Flush();
                    tksxChecksum.StampAsValidWithRealChecksum();
                };
                return tksxFile;
            };
        }

        /// <inheritdoc />
        public ITksxFileRoot CreateTksxFile(IRawTksxFile rawTksxFile)
        {
            // Each call builds a new object graph, so roots created for different raw files share
            // no stores or stamps.
            var tksxFileRoot = _tksxFileFactory(rawTksxFile);
            return tksxFileRoot;
        }
    }
}
