/*
 * Adapts the native store object to entry ids and chunk sets. Each method converts IEntryId values
 * to native IWENTRYID_DOMAIN records through the id factory, calls the native store, and wraps the
 * returned ids and byte buffers back into domain objects. Entry data arrives as a pointer to
 * native-allocated memory, which is copied into a managed array and then freed with FreeCoTaskMem.
 * The listing and lookup methods share ListItems, which drives a native find context one step at a
 * time, stops on SM_E_NOTFOUND and closes the context when enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.Extensions;
using FennoRen.Bpa.BpaApi.Interfaces;
using FennoRen.Bpa.BpaApi.InternalInterfaces;
using FennoRen.Bpa.BpaApi.Domain;
using FennoRen.Bpa.BpaApi.Exceptions;
using FennoRen.Bpa.BpaApi.Scopes;

namespace FennoRen.Bpa.BpaApi.Repositories
{
    internal class NativeStore : INativeStore
    {
        /// <summary>
        /// HRESULTs compared with COMException.ErrorCode; the unchecked casts turn these high-bit
        /// values into negative ints so the comparison matches.
        /// </summary>
        private const int SM_E_NOTFOUND = unchecked((int)0x80040205);
        private const int SVR_E_OUTOFLICENSES = unchecked((int)0x800412B5);

        public IStoreMainDomain ContainedObject { get; }
        /// <summary>
        /// Delegate that builds a chunk set from a raw byte buffer; it is applied to every buffer
        /// read here, including empty ones for a root parent or a lookup result.
        /// </summary>
        private readonly EntryChunksSetFactory _chunksSetFactory;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly IEntryIdComparer _entryIdComparer;
        /// <summary>
        /// Checked before every step of ListItems, so a long enumeration can be stopped between
        /// native calls.
        /// </summary>
        private ICancellationService _cancellationService;

        public NativeStore(
            IStoreMainDomain store, 
            EntryChunksSetFactory chunksSetFactory,
            IEntryIdFactory entryIdFactory,
            ICancellationService cancellationService,
            IEntryIdComparer entryIdComparer
            )
        {
            this.ContainedObject = store;
            this._chunksSetFactory = chunksSetFactory;
            this._entryIdFactory = entryIdFactory;
            this._cancellationService = cancellationService;
            _entryIdComparer = entryIdComparer;
        }

        /// <summary>
        /// Creates a native entry of the given scope and type and returns its id. Only the
        /// out-of-licenses COM error is translated, tagged with the task object class; any other
        /// COMException propagates unchanged.
        /// </summary>
        public IEntryId CreateEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType)
        {
            try
            {
                ContainedObject.CreateEntry(etEntryType, guidEntryType, out IWENTRYID_DOMAIN newEntryId);
                return _entryIdFactory.CreateEntryId(newEntryId);
            }
            catch (COMException e) when(e.ErrorCode == SVR_E_OUTOFLICENSES)
            {
                throw new ServerOutOfLicensesExceptionImpl(ServerOutOfLicensesExceptionObjectClass.Task);
            }
        }

        /// <summary>
        /// Creates an entry with the same scope and type as the sample id; the sample's own
        /// sequence number is not used.
        /// </summary>
        public IEntryId CreateEntry(IEntryId sampleEntryId)
        {
            try
            {
                ContainedObject.CreateEntry(
                    (ENTRYTYPE_DOMAIN) sampleEntryId.Scope, 
                    sampleEntryId.Type,
                    out IWENTRYID_DOMAIN newEntryId);
                return _entryIdFactory.CreateEntryId(newEntryId);
            }
            catch (COMException e) when (e.ErrorCode == SVR_E_OUTOFLICENSES)
            {
                throw new ServerOutOfLicensesExceptionImpl(ServerOutOfLicensesExceptionObjectClass.Task);
            }
        }

        public void SaveEntry(IEntryId entryId, uint userData, IEntryChunksSet data)
        {
            // Save entry with current parent.
            SaveEntry(entryId, null, userData, data);
        }

        /// <summary>
        /// Writes the chunk set as the entry's data under the given parent. A null parentId keeps
        /// the parent the store already records, which is read by opening the entry first.
        /// </summary>
        public unsafe void SaveEntry(IEntryId entryId, IEntryId parentId, uint userData, IEntryChunksSet data)
        {
            var entryIdTc = _entryIdFactory.CreateTcIwEntryId(entryId);
            // Starts as an empty id (default scope, Guid.Empty, sequence 0); in the null-parent
            // branch OpenEntry overwrites it through the ref argument.
            IWENTRYID_DOMAIN parentIdTc = _entryIdFactory.CreateTcIwEntryId(default(EntryScopeEnum), Guid.Empty, 0u);

            if (parentId == null)
            {
                // Open to get parent id
                ContainedObject.OpenEntry(entryIdTc, IntPtr.Zero, ref parentIdTc, out _, out _, IntPtr.Zero);
            }
            else
            {
                parentIdTc = _entryIdFactory.CreateTcIwEntryId(parentId);
            }

            // The buffer stays pinned only for the native call; for an empty buffer, fixed yields
            // a null pointer, which is passed with a length of 0.
            fixed (byte* pData = data.GetChunkData())
            {
                ContainedObject.SaveEntry(
                    entryIdTc, 
                    parentIdTc, 
                    userData, 
                    (uint) data.GetChunkData().Length, 
                    (IntPtr) pData);
            }
        }

        public void DeleteEntry(IEntryId entryId)
        {
            ContainedObject.DeleteEntry(_entryIdFactory.CreateTcIwEntryId(entryId));
        }

        public void RecursiveDelete(IEntryId entryId)
        {
            // Both trailing pointer arguments are passed as null.
            ContainedObject.RecursiveDelete(
                _entryIdFactory.CreateTcIwEntryId(entryId), 
                IntPtr.Zero,
                IntPtr.Zero);
        }
        /// <summary>
        /// Probes the entry with OpenEntry without requesting its data. Success means it exists,
        /// SM_E_NOTFOUND means it does not, and any other COM error propagates.
        /// </summary>
        public bool DoesEntryExist(IEntryId entryId)
        {
            try
            {
                IWENTRYID_DOMAIN noParent = _entryIdFactory.CreateTcIwEntryId();
                ContainedObject.OpenEntry(
                    _entryIdFactory.CreateTcIwEntryId(entryId), 
                    IntPtr.Zero, 
                    ref noParent,
                    out uint pUserData,
                    out uint dataByteCount,
                    IntPtr.Zero);
                return true;
            }
            catch (COMException e) when (e.ErrorCode == SM_E_NOTFOUND)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads an entry's data: the native call stores a pointer to a buffer it allocated into
        /// ppvData, whose address is passed as pppvData.
        /// </summary>
        public unsafe IEntryChunksSet OpenEntry(IEntryId entryId)
        {
            var ppvData = IntPtr.Zero;
            // ppvData is a stack local, so its address can be taken without pinning.
            var pppvData = new IntPtr(&ppvData);

            IWENTRYID_DOMAIN parentIdTc = _entryIdFactory.CreateTcIwEntryId();

            ContainedObject.OpenEntry(
                _entryIdFactory.CreateTcIwEntryId(entryId),
                IntPtr.Zero,
                ref parentIdTc,
                out uint pUserData,
                out uint dataByteCount,
                pppvData);

            // The array is sized from dataByteCount even when no pointer comes back; in that case
            // the caller gets that many zero bytes.
            var data = new byte[dataByteCount];

            if (ppvData != IntPtr.Zero)
                Marshal.Copy(ppvData, data, 0, (int)dataByteCount);
            // FreeCoTaskMem does nothing for a null pointer, so this runs unconditionally,
            // releasing native memory before the chunk set is built from the managed copy.
            Marshal.FreeCoTaskMem(ppvData);
            return _chunksSetFactory(data);
        }

        /// <summary>
        /// Root entries have no parent and yield null without a native call; otherwise the parent
        /// id is read from OpenEntry's ref argument and the entry's data is not fetched.
        /// </summary>
        public IEntryId GetParent(IEntryId childId)
        {
            if (_entryIdComparer.IsRootEntry(childId))
                return null;

            IWENTRYID_DOMAIN parentIdTc = _entryIdFactory.CreateTcIwEntryId();
            ContainedObject.OpenEntry(
                _entryIdFactory.CreateTcIwEntryId(childId), 
                System.IntPtr.Zero,
                ref parentIdTc, 
                out uint pUserData, 
                out uint dataByteCount, 
                IntPtr.Zero);
            return _entryIdFactory.CreateEntryId(parentIdTc);
        }

        /// <summary>
        /// Returns the parent id of childId together with the parent's data, using one OpenEntry
        /// for the child and, for a non-root parent, a second one for the parent itself.
        /// </summary>
        public unsafe (IEntryId parentId, IEntryChunksSet parentChuncks) OpenParent(IEntryId childId)
        {
            IWENTRYID_DOMAIN parentId = _entryIdFactory.CreateTcIwEntryId();
            ContainedObject.OpenEntry(
                _entryIdFactory.CreateTcIwEntryId(childId), 
                System.IntPtr.Zero,
                ref parentId, 
                out uint pUserData, 
                out uint dataByteCount, 
                IntPtr.Zero);
            IntPtr ppvData = IntPtr.Zero;
            // The grandparent id filled in by the second OpenEntry only satisfies the ref
            // parameter and is not returned.
            IWENTRYID_DOMAIN grandparentIdTc = default;
            var parentChunksBuffer = new byte[0];
            // Example: if the child sits directly under the root, this test fails and the result
            // is (root id, chunk set built from a 0-byte array).
            if (!_entryIdComparer.IsRootEntry(_entryIdFactory.CreateEntryId(parentId)))
            {
                IntPtr pppvData = new IntPtr(&ppvData);

                ContainedObject.OpenEntry(
                    parentId, 
                    IntPtr.Zero, 
                    ref grandparentIdTc, 
                    out uint parentUserData, 
                    out uint parentDataByteCount,
                    pppvData);

                parentChunksBuffer = new byte[parentDataByteCount];
                if (ppvData != IntPtr.Zero)
                {
                    Marshal.Copy(ppvData, parentChunksBuffer, 0, (int) parentDataByteCount);
                    Marshal.FreeCoTaskMem(ppvData);
                    ppvData = IntPtr.Zero;
                }
            }

            return (
                _entryIdFactory.CreateEntryId(parentId),
                _chunksSetFactory(parentChunksBuffer));
        }

        /// <summary>
        /// Lazily lists every entry with the given type GUID; nothing is queried until the result
        /// is enumerated, and filterJob stops the listing as described in ListItems.
        /// </summary>
        public IEnumerable<IEntryChunksSetWithId> ListItemsByType(
            Guid guidEntryType,
            Func<IEntryId, IEntryChunksSet, bool> filterJob = null
            )
        {
            // The lambda passes its own copy of the index by ref, so FindNextByGuid cannot change
            // the counter kept by ListItems.
            foreach (var item in ListItems((loopIndex, ctx) => 
                FindNextByGuid(ref loopIndex, ctx, guidEntryType), filterJob))
                yield return item;
        }

        public IEnumerable<IEntryChunksSetWithId> ListItemsByParent(
            IEntryId parent,
            EntryScopeEnum type,
            Guid guidEntryType,
            Func<IEntryId, IEntryChunksSet, bool> filterJob)
        {
            // The native parent id is built directly from the parent's sequence number, scope and
            // type rather than through the id factory.
            var parentId = new IWENTRYID_DOMAIN()
            {
                dwSeqID = parent.Id,
                etEntryType = (ENTRYTYPE_DOMAIN) parent.Scope,
                guidEntryType = parent.Type
            };
            // Because FindNextByParent returns a null buffer for an entry without a data pointer,
            // reaching such an entry ends this listing.
            var items = ListItems(
                (loopIndex, ctx) => 
                    FindNextByParent(ref loopIndex, ctx, guidEntryType, type, parentId), filterJob);
            foreach (var item in items)
                yield return item;
        }

        /// <summary>
        /// Lists the ids of children of parent that match a lookup number and value. Each step
        /// supplies an empty buffer, so ListItems treats every found entry as a result and
        /// filterJob receives an empty chunk set.
        /// </summary>
        public IEnumerable<IEntryId> LookupItemsByParent(
            IEntryId parent,
            EntryScopeEnum type,
            Guid guidEntryType,
            uint lookupNumber,
            string lookupValue,
            Func<IEntryId, IEntryChunksSet, bool> filterJob)
        {
            var parentId = new IWENTRYID_DOMAIN()
            {
                dwSeqID = parent.Id,
                etEntryType = (ENTRYTYPE_DOMAIN)parent.Scope,
                guidEntryType = parent.Type
            };
            // Example: three matches produce steps at loopIndex 0, 1 and 2 and yield three ids;
            // the fourth step's not-found error ends the sequence.
            var entryIds = ListItems((loopIndex, ctx) =>
            {
                var (foundEntry, returnCtx) = LookupNextByParentLookup(ref loopIndex, ctx, guidEntryType, type, parentId, lookupNumber, lookupValue);
                return (foundEntry, new byte[0], returnCtx);
            },
            filterJob);

            foreach (var entryId in entryIds)
                yield return entryId.Id;
        }

        /// <summary>
        /// Performs one lookup step: loopIndex 0 opens a lookup context on the native store and
        /// later indexes advance it. The context comes back in the tuple so ListItems can keep it
        /// and finally close it.
        /// </summary>
        private unsafe (IWENTRYID_DOMAIN entry, IntPtr newCtx) LookupNextByParentLookup(ref int loopIndex, IntPtr ctx, Guid guidEntryType, EntryScopeEnum type, IWENTRYID_DOMAIN parentId, uint lookupNumber, string lookupValue)
        {
            // Rethrows the generic E_FAIL HRESULT as SM_E_NOTFOUND, which ListItems treats as the
            // end of results; `throw;` rethrows other COM errors unchanged with their stack trace.
            void doEFailToNotFoundErrorTranslationJob(Action job)
            {
                try
                {
                    job();
                }
                catch (COMException ee)
                {
                    if (ee.ErrorCode == unchecked((int) 0x80004005))
                    {
                        throw new COMException(ee.Message, SM_E_NOTFOUND);
                    }
                    throw;
                }
            }

            IWENTRYID_DOMAIN entry = default;
            IntPtr pEType = IntPtr.Zero;
            if (type != EntryScopeEnum.Undefined)
            {
                ENTRYTYPE_DOMAIN tmpEType = (ENTRYTYPE_DOMAIN)type;
                pEType = new IntPtr(&tmpEType);
            }

            if (loopIndex == 0)
            {
                var pTypeGuid = Marshal.AllocHGlobal(sizeof(Guid));
                try
                {
                    Marshal.StructureToPtr(guidEntryType, pTypeGuid, false);
                    var pGuid = guidEntryType == Guid.Empty ? IntPtr.Zero : pTypeGuid;
                    // The lambda captures ctx and entry, so the out arguments written inside it
                    // update this method's variables and reach the returned tuple.
                    doEFailToNotFoundErrorTranslationJob(() => ContainedObject.CtxLookupByParent(
                            out ctx,
                            parentId,
                            (ENTRYTYPE_DOMAIN) type,
                            guidEntryType,
                            lookupNumber,
                            lookupValue,
                            out entry));
                }
                finally
                {
                    Marshal.FreeHGlobal(pTypeGuid);
                }
            }
            else
            {
                doEFailToNotFoundErrorTranslationJob(() => ContainedObject.CtxLookupNextEntry(
                    ctx,
                    out entry));
            }

            return (entry, ctx);
        }

        /// <summary>
        /// Performs one find step among the children of parentId: loopIndex 0 opens a find context,
        /// later indexes advance it, and any entry data is copied out of native memory and freed.
        /// </summary>
        private unsafe (IWENTRYID_DOMAIN entryId, byte[] chunksBuffer, System.IntPtr newCtx) FindNextByParent(
            ref int loopIndex,
            IntPtr ctx,
            Guid guidEntryType,
            EntryScopeEnum type,
            IWENTRYID_DOMAIN parentId)
        {
            IWENTRYID_DOMAIN entryId;
            byte[] buffer = null;
            uint dataSize;
            var ppvData = IntPtr.Zero;
            var pppvData = new IntPtr(&ppvData);
            IntPtr pEType = IntPtr.Zero;
            // A type of Undefined is sent as a null pointer rather than as a value.
            if (type != EntryScopeEnum.Undefined)
            {
                ENTRYTYPE_DOMAIN tmpEType = (ENTRYTYPE_DOMAIN)type;
                pEType = new IntPtr(&tmpEType);
            }

            if (loopIndex == 0)
            {
                // Unmanaged copy of the type GUID, freed in finally once the first-find call
                // returns or throws.
                var pTypeGuid = Marshal.AllocHGlobal(sizeof(Guid));
                try
                {
                    Marshal.StructureToPtr(guidEntryType, pTypeGuid, false);
                    // Guid.Empty is sent as a null pointer instead of a pointer to the 16-byte
                    // copy in pTypeGuid.
                    var pGuid = guidEntryType == Guid.Empty ? IntPtr.Zero : pTypeGuid;
                    ContainedObject.CtxFindFirstByParent(
                        out ctx,
                        parentId,
                        pEType,
                        pGuid,
                        out entryId,
                        out dataSize,
                        pppvData);
                }
                finally
                {
                    Marshal.FreeHGlobal(pTypeGuid);
                }
            }
            else
            {
                ContainedObject.CtxFindNext(
                    ctx,
                    out entryId,
                    out dataSize,
                    pppvData
                    );
            }


            // With no data pointer, the buffer stays null, and ListItems then ends the listing
            // even though an entry id came back.
            if (ppvData == IntPtr.Zero)
                return (entryId, buffer, ctx);

            buffer = new byte[dataSize];
            Marshal.Copy(ppvData, buffer, 0, (int)dataSize);
            if (ppvData != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(ppvData);
                ppvData = IntPtr.Zero;
            }

            return (entryId, buffer, ctx);
        }

        /// <summary>
        /// Performs one store-wide find step by type GUID. Unlike FindNextByParent it always
        /// returns a non-null buffer, zero-filled when no pointer comes back. This listing
        /// therefore ends only on SM_E_NOTFOUND, a rejecting filterJob or cancellation.
        /// </summary>
        private unsafe (IWENTRYID_DOMAIN entryId, byte[] chunksBuffer, System.IntPtr newCtx) FindNextByGuid(
            ref int loopIndex,
            IntPtr ctx,
            Guid guidEntryType)
        {
            IWENTRYID_DOMAIN entryId;
            byte[] buffer;
            uint ppDataSize;
            var ppData = IntPtr.Zero;
            var pppData = new IntPtr(&ppData);

            if (loopIndex == 0)
            {
                ContainedObject.CtxFindFirstByGUID(out ctx, guidEntryType, out entryId, out ppDataSize, pppData);
            }
            else
            {
                ContainedObject.CtxFindNext(ctx, out entryId, out ppDataSize, pppData);
            }

            buffer = new byte[ppDataSize];
            if (ppData != IntPtr.Zero)
            {
                Marshal.Copy(ppData, buffer, 0, (int)ppDataSize);
                Marshal.FreeCoTaskMem(ppData);
                ppData = IntPtr.Zero;
            }

            return (entryId, buffer, ctx);
        }

        /// <summary>
        /// Shared enumeration loop: it calls findNext with a rising index and the current context,
        /// then wraps and yields each non-null buffer with its id. If filterJob returns false the
        /// whole enumeration stops and that entry is not yielded, so it works as a continue
        /// condition rather than a skip filter.
        /// </summary>
        private IEnumerable<IEntryChunksSetWithId> ListItems(
            Func<int, IntPtr, (IWENTRYID_DOMAIN entryId, byte[] chunksBuffer, System.IntPtr newCtx)> findNext,
            Func<IEntryId, IEntryChunksSet, bool> filterJob=null
            )
        {
            IntPtr ctx = IntPtr.Zero;
            // Starts at -1 so the pre-increment hands 0 to the first call, which selects each
            // step's first-find branch.
            var loopIndex = -1;
            filterJob = filterJob ?? ((eid, cs) => true);

            try
            {
                while (true)
                {
                    IEntryChunksSetWithId result = null;
                    try
                    {
                        this._cancellationService.ThrowIfCancellationRequested();
                        // Example: the first pass calls findNext(0, IntPtr.Zero), which opens a
                        // context; the second pass calls findNext(1, thatContext).
                        var (entryId, buffer, newCtx) = findNext(++loopIndex, ctx);
                        // Kept so later steps reuse the context and the finally block can close
                        // it; if the first call throws, ctx stays zero and nothing is closed.
                        ctx = newCtx;
                        if (buffer != null)
                        {
                            result = new ChunksSetWithId(
                                _entryIdFactory.CreateEntryId(entryId),
                                _chunksSetFactory(buffer));
                            if (!filterJob(result.Id, result.Data))
                                break;
                        }
                    }
                    catch (COMException e)
                    {
                        // Not-found is the normal end of results, and yield break still runs the
                        // finally block below.
                        if (e.ErrorCode == SM_E_NOTFOUND)
                        {
                            // No more occurences of the entry.
                            yield break;
                        }

                        throw;
                    }

                    // A null result comes from a step that returned no buffer, and it ends the
                    // enumeration.
                    if (result == null)
                        break;

                    yield return result;
                }
            }
            finally
            {
                // Runs when results run out, on break, on an exception, or when the consumer
                // disposes the enumerator early, for example by leaving a foreach.
                if (ctx != IntPtr.Zero)
                    ContainedObject.CloseCtxHandle(ctx);
            }
        }
    }
}
