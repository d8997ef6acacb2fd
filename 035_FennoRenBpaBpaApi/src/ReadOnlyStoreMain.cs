/*
 * Wraps a store so that reading, searching, locking and transaction calls pass straight to it,
 * while the five entry-changing calls throw before the wrapped store is reached. Out and ref
 * arguments go to the inner call unchanged, so results arrive as if the inner store had been
 * called directly. The wrapper keeps no state besides the inner store, so search cursors and
 * context handles live in the inner store and follow its own order of calls.
 */
using FennoRen.Bpa.BpaApi.InternalInterfaces;
using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Wrapper that forwards reads, lookups, locking and transaction calls to the wrapped store.
    /// CreateEntry, SaveEntry, SaveMultipleEntries, DeleteEntry and RecursiveDelete throw
    /// ApplicationException instead. It also implements IStoreMainDomain, so it can be passed
    /// wherever a full store is expected. Callers must then expect those write calls to throw
    /// rather than do nothing.
    /// </summary>
    class ReadOnlyStoreMain : IReadOnlyStoreMain, IStoreMainDomain
    {
        /// <summary>
        /// Only assigned in the constructor; a null inner store fails on the first forwarded call,
        /// not at construction.
        /// </summary>
        private IStoreMainDomain _inner;

        public ReadOnlyStoreMain(IStoreMainDomain inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Initialisation is forwarded, so the wrapped store can still be initialised through the
        /// wrapper.
        /// </summary>
        public void InitStore(_STORETYPE_DOMAIN StoreType)
        {
            _inner.InitStore(StoreType);
        }

        public void CreateEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, out IWENTRYID_DOMAIN pEntryID)
        {
            // Throws before pEntryID is assigned; C# allows this because a throw need not set out
            // parameters, and the inner store is never called.
            throw new ApplicationException("The store is read-only");
        }

        public void SaveEntry(IWENTRYID_DOMAIN eidEntry, IWENTRYID_DOMAIN eidParent, uint dwUserData, uint cbData, IntPtr lpbData)
        {
            // Rejected without reading lpbData, so nothing is taken from the caller's buffer.
            throw new ApplicationException("The store is read-only");
        }

        public void SaveMultipleEntries(uint dwEntries, IntPtr prgEntries)
        {
            // Rejected before prgEntries is read, however many entries dwEntries claims.
            throw new ApplicationException("The store is read-only");
        }

        public void OpenEntry(IWENTRYID_DOMAIN eidEntry, IntPtr LOCKINFO, ref IWENTRYID_DOMAIN lpeidParent, out uint lpdwUserData, out uint lpcbData, IntPtr lppbData)
        {
            // Every pointer and ref argument goes through as given, so lpeidParent and the out
            // values are filled by the inner store.
            _inner.OpenEntry(eidEntry, LOCKINFO, ref lpeidParent, out lpdwUserData, out lpcbData, lppbData);
        }

        public void DeleteEntry(IWENTRYID_DOMAIN eidEntry)
        {
            // Deletion is refused here, just as RecursiveDelete is refused below.
            throw new ApplicationException("The store is read-only");
        }

        public void LookupEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry)
        {
            _inner.LookupEntry(etEntryType, guidEntryType, dwStringNum, szLookupStr, out lpeidEntry);
        }

        public void FindFirstByGUID(Guid guidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            _inner.FindFirstByGUID(guidEntryType, out lpeidEntry, out lpcbData, lppbData);
        }

        public void FindFirstByParent(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            _inner.FindFirstByParent(eidParent, lpetEntryType, lpguidEntryType, out lpeidEntry, out lpcbData, lppbData);
        }

        /// <summary>
        /// Continues a search started by FindFirstByGUID or FindFirstByParent on the inner store,
        /// because the wrapper keeps no cursor of its own.
        /// </summary>
        public void FindNext(out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            _inner.FindNext(out lpeidEntry, out lpcbData, lppbData);
        }

        public void UnlockEntry(IWENTRYID_DOMAIN eidEntry)
        {
            _inner.UnlockEntry(eidEntry);
        }

        public void GetLockInfo(IWENTRYID_DOMAIN eidEntry, out int lpbLocked, out LOCKINFO_DOMAIN lpLockInfo)
        {
            _inner.GetLockInfo(eidEntry, out lpbLocked, out lpLockInfo);
        }

        /// <summary>
        /// Transaction calls are forwarded even though writes are refused, so callers that bracket
        /// work in BeginTrans and CommitTrans run unchanged.
        /// </summary>
        public void BeginTrans()
        {
            _inner.BeginTrans();
        }

        public void CommitTrans()
        {
            _inner.CommitTrans();
        }

        public void RollbackTrans()
        {
            _inner.RollbackTrans();
        }

        /// <summary>
        /// The handle comes from the inner store; pass it to CtxFindNext and release it with
        /// CloseCtxHandle, which is forwarded as well.
        /// </summary>
        public void CtxFindFirstByGUID(out IntPtr lphCtx, Guid guidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            _inner.CtxFindFirstByGUID(out lphCtx, guidEntryType, out lpeidEntry, out lpcbData, lppbData);
        }

        public void CtxFindFirstByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            _inner.CtxFindFirstByParent(out lphCtx, eidParent, lpetEntryType, lpguidEntryType, out lpeidEntry, out lpcbData, lppbData);
        }

        public void CtxFindNext(IntPtr hCtx, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            _inner.CtxFindNext(hCtx, out lpeidEntry, out lpcbData, lppbData);
        }

        public void CloseCtxHandle(IntPtr hCtx)
        {
            _inner.CloseCtxHandle(hCtx);
        }

        /// <summary>
        /// Starts a context-handle lookup on the inner store; continue it with CtxLookupNextEntry
        /// and release the handle with CloseCtxHandle.
        /// </summary>
        public void CtxLookupEntry(out IntPtr lphCtx, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry)
        {
            _inner.CtxLookupEntry(out lphCtx, etEntryType, guidEntryType, dwStringNum, szLookupStr, out lpeidEntry);
        }

        public void CtxLookupByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry)
        {
            _inner.CtxLookupByParent(out lphCtx, eidParent, etEntryType, guidEntryType, dwStringNum, szLookupStr, out lpeidEntry);
        }

        public void CtxLookupNextEntry(IntPtr hCtx, out IWENTRYID_DOMAIN lpeidEntry)
        {
            _inner.CtxLookupNextEntry(hCtx, out lpeidEntry);
        }

        /// <summary>
        /// The entry type and GUID are passed by ref, so the inner store's updates to them reach
        /// the caller.
        /// </summary>
        public void OpenChildrenByParent(IWENTRYID_DOMAIN eidParent, ref ENTRYTYPE_DOMAIN lpetEntryType, ref Guid lpguidEntryType, out uint lpdwEntries, IntPtr pprgEntries)
        {
            _inner.OpenChildrenByParent(eidParent, ref lpetEntryType, ref lpguidEntryType, out lpdwEntries, pprgEntries);
        }

        public void RecursiveDelete(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType)
        {
            // The whole subtree delete is refused before any entry is visited.
            throw new ApplicationException("The store is read-only");
        }

        public void IsChildEntry(IWENTRYID_DOMAIN eidParent, IWENTRYID_DOMAIN eidEntry)
        {
            _inner.IsChildEntry(eidParent, eidEntry);
        }

        /// <summary>
        /// prgEntryIDs is passed by ref, so the caller sees any change the inner store makes to it.
        /// </summary>
        public void OpenMultipleEntries(uint dwEntries, ref IWENTRYID_DOMAIN prgEntryIDs, IntPtr pprgEntries)
        {
            _inner.OpenMultipleEntries(dwEntries, ref prgEntryIDs, pprgEntries);
        }
    }
}
