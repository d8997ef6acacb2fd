/*
 * Serves as the import/export callback. GetNewEntryID translates old entry ids through a mapping
 * delegate and falls back to the old id when the delegate returns null. GetAPDRoot finds an item
 * of the given GUID type in the configuration store and returns its entry id, copying its chunk
 * data into CoTaskMem memory for the caller.
 */
using System;
using System.Linq;
using System.Security.Policy;
using FennoRen.Bpa.BpaApi.Native;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class ImportExportCallback : IAPImportExportCallback
    {
        private readonly EntryIdMapperDelegate _entryIdMapper;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly IConfigStore _configStore;

        public ImportExportCallback(EntryIdMapperDelegate entryIdMapper, IEntryIdFactory entryIdFactory, IConfigStore configStore)
        {
            _entryIdMapper = entryIdMapper;
            _entryIdFactory = entryIdFactory;
            _configStore = configStore;
        }

        public void GetNewEntryID(IWENTRYID eidOld, out IWENTRYID peidNew)
        {
            // The interop id is converted into an entry id before it is handed to the mapper.
            var entryId = _entryIdMapper(_entryIdFactory.CreateEntryId(eidOld.FromInterop()));
            if(entryId is null)
            {
                // A null from the mapper means there is no mapping, and the old id is returned
                // unchanged.
                peidNew = eidOld;
                return;
            }

            peidNew = _entryIdFactory.CreateTcIwEntryId(entryId).ToInterop();
        }

        public unsafe void GetAPDRoot(Guid guidGlobal, out IWENTRYID lpeid, IntPtr lpcbData, IntPtr lppData)
        {
            IWENTRYID? outputEntryId = null;
            IEntryChunksSet outputChunksSet = null;

            // The callback records the entry id and chunk set it receives and returns false.
            _configStore.ListItemsByType(guidGlobal, (eid, cs) =>
            {
                outputEntryId = _entryIdFactory.CreateTcIwEntryId(eid).ToInterop();
                outputChunksSet = cs;
                return false;
            }).FirstOrDefault();

            // With no item found, lpeid is set to its default and neither output pointer is
            // written.
            if(outputEntryId is null)
            {
                lpeid = default;
                return;
            }

            lpeid = outputEntryId.Value;

            if(outputChunksSet != null)
            {
                var data = outputChunksSet.GetChunkData();

                if (lppData != IntPtr.Zero)
                {
                    // The chunk bytes are copied into a new CoTaskMem block whose address is
                    // stored at lppData; under COM rules the caller frees it with CoTaskMemFree.
                    var blockPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(data.Length);
                    System.Runtime.InteropServices.Marshal.Copy(data, 0, blockPtr, data.Length);
                    var unmanagedPointer = (void**)lppData.ToPointer();
                    *unmanagedPointer = blockPtr.ToPointer();
                }

                // The length is written only when a destination is given, independently of whether
                // data was returned.
                if (lpcbData != IntPtr.Zero)
                {
                    var unmanagedPointer = (int*)lpcbData.ToPointer();
                    *unmanagedPointer = data.Length;
                }
            }
        }
    }
}
