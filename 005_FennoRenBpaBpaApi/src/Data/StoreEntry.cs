/*
 * Wraps one native store entry: its id, parent id, user data, tool path and an IEntryData that
 * holds its fields as chunks. Reads, writes and deletes of fields go to the entry data in memory.
 * SaveEntry writes the chunk bytes back to the store under the entry id and parent id. Child
 * entries that are created or found are built through the specialized factory with this entry as
 * parent and kept in _objectList. Child search uses one native context handle in _hCtx:
 * FindFirstChildEntry opens it and closes any earlier one, FindNextChildEntry continues it, and
 * Dispose closes it.
 */
using IWTYPESLib;
using RALVANO.StrongTypes;
using IStoreEntry = RALVANO.StrongTypes.IStoreEntry;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Data
{
    internal class StoreEntry : IStoreEntry
    {
        /// <summary>
        /// COM error code that both find methods turn into a null result instead of an exception.
        /// </summary>
        internal const int SM_E_NOTFOUND = unchecked((int)0x80040205);


        private readonly IStoreMain _storeMain;
        private readonly IEntryData _data;
        private readonly IWENTRYID _entryId;
        private readonly IWENTRYID _parentId;
        private readonly string _toolPath;

        private readonly uint _userData;
        /// <summary>
        /// Set to false in the constructor and never changed in this class, so the guards in
        /// DeleteEntry and SaveEntry let the calls through.
        /// </summary>
        private readonly bool _extenallyManaged;
        private readonly EntryFieldsSetFactory _createManagedEntryDataDelegate;
        private readonly ISpecializedStoreEntryFactory _storeEntryFactory;
        private readonly ISpecializedEntryDataFactory _entryDataFactory;
        /// <summary>
        /// Holds a reference to every child entry returned by CreateEntry, FindFirstChildEntry and
        /// FindNextChildEntry for as long as this entry lives.
        /// </summary>
        private readonly List<Object> _objectList = new List<Object>();

        /// <summary>
        /// Search context handle shared by the find methods and Dispose; zero means no search is
        /// open.
        /// </summary>
        private IntPtr _hCtx;

        public StoreEntry(IInProcessComConfigStoreProvider storeMain, 
            IWENTRYID entryId, IWENTRYID parentId, uint udata, IEntryData data, string toolPath,
            EntryFieldsSetFactory createManagedEntryDataDelegate,
            ISpecializedStoreEntryFactory storeEntryFactory,
            ISpecializedEntryDataFactory entryDataFactory)
        {
            _createManagedEntryDataDelegate = createManagedEntryDataDelegate;
            _storeMain = storeMain.Store;
            _entryId = entryId;
            _parentId = parentId;
            _toolPath = toolPath;
            _userData = udata;
            _data = data;
            _extenallyManaged = false;
            _storeEntryFactory = storeEntryFactory;
            _entryDataFactory = entryDataFactory;
        }

        public byte[] ToBinary()
        {
            return _data.GetChunkData();
        }

        public void FromBinary(byte[] fromBinary)
        {
            _data.AddChunkData(fromBinary);
        }

        public IStoreEntry CreateEntry(Guid entryTypeGuid)
        {
            // The store assigns the new child id. The child starts with an empty payload, this
            // entry as parent and user data 0.
            _storeMain.CreateEntry(ENTRYTYPE.ET_CONFIG_ENTRY, entryTypeGuid, out var childId);
            var childEntryData = _entryDataFactory.NewEntryData(new byte[0], _toolPath);
            var childEntry = _storeEntryFactory.NewEntry(childId, _entryId, 0, childEntryData, _toolPath);
            _objectList.Add(childEntry);
            return childEntry;
        }

        public void DeleteEntry()
        {
            if (_extenallyManaged)
            {
                throw new Exception($"DeleteEntry() failed, the entry is managed externally");
            }

            // Passes only this entry's id to the store; the in-memory field data is left as it
            // was.
            _storeMain.RecursiveDelete(_entryId, IntPtr.Zero, IntPtr.Zero);
        }

        public unsafe IStoreEntry FindFirstChildEntry(Guid entryTypeGuid)
        {
            // Closing the previous context first lets a new search start without leaving the old
            // handle open in the store.
            if (_storeMain != null && _hCtx != IntPtr.Zero)
            {
                _storeMain.CloseCtxHandle(_hCtx);
            }

            byte[] byteArray = null;
            IWENTRYID childId;
            uint dataLen;
            IntPtr pBuf = IntPtr.Zero;
            try
            {
                IntPtr buf = IntPtr.Zero;
                IntPtr pbuf = new IntPtr(&buf);
                // The native call takes the type GUID by pointer, so it is copied into unmanaged
                // memory, which the finally block frees even when the call throws.
                var temp = Marshal.AllocHGlobal(sizeof(Guid));
                try
                {
                    Marshal.StructureToPtr(entryTypeGuid, temp, false);
                    // Opens the search context into _hCtx and returns the first matching child's
                    // id, payload length and payload buffer.
                    _storeMain.CtxFindFirstByParent(out _hCtx, _entryId, IntPtr.Zero, temp, out childId, out dataLen, pbuf);
                }
                finally
                {
                    Marshal.FreeHGlobal(temp);
                }

                byteArray = new byte[dataLen];
                // An empty payload comes back as a null buffer, which leaves the array empty.
                if (buf != IntPtr.Zero)
                {
                    // After the copy the native buffer is freed with FreeCoTaskMem, so only the
                    // managed array holds the payload.
                    Marshal.Copy(buf, byteArray, 0, (int)dataLen);
                    Marshal.FreeCoTaskMem(buf);
                    buf = IntPtr.Zero;
                }

                // Builds the child with this entry as parent and user data 0, not the stored user
                // data.
                var childEntry = _storeEntryFactory.NewEntry(childId, _entryId, 0, _entryDataFactory.NewEntryData(byteArray, _toolPath), _toolPath);
                _objectList.Add(childEntry);
                return childEntry;
            }
            catch(COMException ex)
            {
                // For example, when this entry has no child of the requested type, the caller gets
                // null; any other COM error propagates.
                if (ex.ErrorCode == SM_E_NOTFOUND)
                {
                    return null;

                }
                throw;
            }
        }

        /// <summary>
        /// Continues the search context opened by the last FindFirstChildEntry, so it must be
        /// called after that method.
        /// </summary>
        public unsafe IStoreEntry FindNextChildEntry()
        {
            IWENTRYID childId = new IWENTRYID();
            byte[] byteArray = null;
            uint dataLen;

            try
            {
                IntPtr buf = IntPtr.Zero;
                IntPtr pBuf = new IntPtr(&buf);
                _storeMain.CtxFindNext(_hCtx, out childId, out dataLen, pBuf);

                byteArray = new byte[dataLen];
                if (buf != IntPtr.Zero)
                {
                    Marshal.Copy(buf, byteArray, 0, (int)dataLen);
                    Marshal.FreeCoTaskMem(buf);
                    buf = IntPtr.Zero;
                }
            }
            catch (COMException ex)
            {
                // The end of the search is reported as null, the same way FindFirstChildEntry
                // reports no match.
                if (ex.ErrorCode == SM_E_NOTFOUND)
                {
                    return null;

                }
                throw;
            }

            // Uses the factory's byte[] overload, so the payload becomes entry data through the
            // factory's chunk-set and entry-data delegates rather than through _entryDataFactory.
            var childEntry = _storeEntryFactory.NewEntry(childId, _entryId, 0, byteArray, _toolPath);
            _objectList.Add(childEntry);
            return childEntry;
        }

        public void SaveEntry()
        {
            if (_extenallyManaged)
            {
                throw new Exception($"SaveEntry() failed, entry persistence is managed externally");
            }

            unsafe
            {
                // fixed pins the chunk array so its address stays valid while the native SaveEntry
                // reads it.
                fixed (byte* pData = _data.GetChunkData())
                {
                    // The parent id and user data written are the ones given at construction.
                    _storeMain.SaveEntry(_entryId, _parentId, _userData, (uint)_data.GetChunkData().Length, (IntPtr)pData);
                }
            }
        }

        public string Name { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Description { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public void CopyFrom(IStoreEntry entry)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Deleting a field removes its chunk in memory only; the store sees the change once
        /// SaveEntry writes the chunk data.
        /// </summary>
        public void DeleteField(string fieldName)
        {
            _data.RemoveChunk(fieldName);
        }

        public void DeleteField(int fieldID)
        {
            _data.RemoveChunk(fieldID);
        }

        /// <summary>
        /// The key goes with the field name to the entry data, which does the decryption.
        /// </summary>
        public object GetEncryptedField(string fieldName, string encKey)
        {
            return _data.GetEncryptedField(fieldName, encKey);
        }

        public object GetEncryptedField(int fieldID, string encKey)
        {
            return _data.GetEncryptedField(fieldID, encKey);
        }

        public object GetField(string fieldName)
        {
            // Tools catch the SDK's FieldNotFoundException for a field the entry does not hold.
            try
            {
                return _data.GetField(fieldName);
            }
            catch (FennoRen.Bpa.BpaApi.FieldNotFoundException e)
            {
                // Keeps the message but rethrows as the tool-facing FieldNotFoundException; the
                // field-id overload below passes exceptions through unchanged.
                throw new RALVANO.StrongTypes.FieldNotFoundException(e.Message);
            }
        }

        public object GetField(int fieldID)
        {
            return _data.GetField(fieldID);
        }

        public IObjectMap GetObjectMapField()
        {
            throw new NotImplementedException();
        }

        public void SetEncryptedField(string fieldName, string encKey, object value)
        {
            _data.SetEncryptedField(fieldName, encKey, value);
        }

        public void SetEncryptedField(int fieldID, string encKey, object value)
        {
            _data.SetEncryptedField(fieldID, encKey, value);
        }

        public void SetField(string fieldName, object value)
        {
            _data.SetField(fieldName, value);
        }

        public void SetField(int fieldID, object value)
        {
            _data.SetField(fieldID, value);
        }

        public void SetObjectMapField(IObjectMap value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Resetting _hCtx after closing it makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_storeMain != null && _hCtx != IntPtr.Zero)
            {
                _storeMain.CloseCtxHandle(_hCtx);
                _hCtx = IntPtr.Zero;
            }
        }
    }

}
