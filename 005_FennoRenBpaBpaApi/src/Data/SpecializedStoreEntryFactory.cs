/*
 * Builds store entries in two ways: by reading an existing entry's parent id, user data and
 * payload from the native store, or from values the caller already holds. Each NewEntry overload
 * narrows to the last one. Raw bytes go through the chunk-set factory and then the entry-data
 * factory, and the resulting entry data and ids are handed to the injected store-entry delegate.
 * Only the store reference is taken from the provider at construction.
 */
using IWTYPESLib;
using System;
using RALVANO.StrongTypes;
using IStoreEntry = RALVANO.StrongTypes.IStoreEntry;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Data
{

    internal class SpecializedStoreEntryFactory : ISpecializedStoreEntryFactory
    {
        private readonly IStoreMain _storeMain;
        private readonly EntryFieldsSetFactory _createManagedEntryDataDelegate;
        private readonly StoreEntryFactory _createStoreEntryFactory;
        private readonly EntryChunksSetFactory _chunksSetFactory;
        private readonly EntryDataFactory _entryDataFactory;

        public SpecializedStoreEntryFactory(IInProcessComConfigStoreProvider storeMain, 
            EntryFieldsSetFactory createManagedEntryDataDelegate, 
            StoreEntryFactory createStoreEntryFactory, 
            EntryChunksSetFactory chunksSetFactory,
            EntryDataFactory entryDataFactory)
        {
            _storeMain = storeMain.Store;
            _createManagedEntryDataDelegate = createManagedEntryDataDelegate;
            _createStoreEntryFactory = createStoreEntryFactory;
            _chunksSetFactory = chunksSetFactory;
            _entryDataFactory = entryDataFactory;
        }

        /// <summary>
        /// Reads the entry from the store first, so the new wrapper carries the store's parent id,
        /// user data and payload rather than caller-supplied values.
        /// </summary>
        public unsafe IStoreEntry NewEntry(IWENTRYID entryId, string toolPath)
        {
            // buf is the slot the native call fills with a buffer address; pBuf points at that
            // slot.
            IntPtr buf = new IntPtr();
            IntPtr pBuf = new IntPtr(&buf);

            IWENTRYID parentId = new IWENTRYID();
            uint udata = 0;
            uint lendataBuf = 0;

            IntPtr pParentId = new IntPtr(&parentId);
            IntPtr pUdata = new IntPtr(&udata);
            IntPtr plendataBuf = new IntPtr(&lendataBuf);

            // OpenEntry writes its outputs through the pointers to the locals above, so parentId,
            // udata, lendataBuf and buf hold the stored values after it returns.
            _storeMain.OpenEntry(entryId, IntPtr.Zero, pParentId, pUdata, plendataBuf, pBuf);

            // The array length comes from lendataBuf, so a zero-length payload (null buffer) gives
            // an empty array and copies nothing.
            byte[] byteArray = new byte[lendataBuf];
            if (buf != IntPtr.Zero)
            {
                // The payload is copied into managed memory and the native buffer is then released
                // with FreeCoTaskMem, so only the managed array is kept.
                Marshal.Copy(buf, byteArray, 0, (int)lendataBuf);
                Marshal.FreeCoTaskMem(buf);
            }

            var entryData = _entryDataFactory(_chunksSetFactory(byteArray), toolPath);

            IWENTRYID newParentId = parentId;
            uint newUdata = udata;
            // Passes on the parent id and user data that OpenEntry returned, together with the
            // decoded payload.
            return NewEntry(entryId, newParentId, udata, entryData, toolPath);
        }

        /// <summary>
        /// Wraps raw bytes the same way as the store-reading overload: chunk set first, then entry
        /// data.
        /// </summary>
        public IStoreEntry NewEntry(IWENTRYID entryId, IWENTRYID parentId, uint udata, byte[] data, string toolPath)
        {
            var entryData = _entryDataFactory(_chunksSetFactory(data), toolPath);
            return NewEntry(entryId, parentId, udata, entryData, toolPath);
        }

        public IStoreEntry NewEntry(IWENTRYID entryId, IWENTRYID parentId, uint udata, IEntryData data, string toolPath)
        {
            return _createStoreEntryFactory(entryId, parentId, udata, data, toolPath);
        }
    }
}
