/*
 * Mirrors a native entry store. Entries are addressed by IWENTRYID_DOMAIN ids, have a parent, a
 * user data word and a byte buffer passed as a pointer and a length, and can be created, saved,
 * opened, looked up, deleted and locked. There are two ways to enumerate: FindFirst and FindNext
 * keep their position inside the store object, while the Ctx methods hand out a context handle
 * that CtxFindNext or CtxLookupNextEntry advance. BeginTrans, CommitTrans and RollbackTrans group
 * changes.
 */
using System;
using FennoRen.Bpa.BpaApi.InternalInterfaces;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IReadOnlyStoreMain
    {
        void InitStore(_STORETYPE_DOMAIN StoreType);
        void CreateEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, out IWENTRYID_DOMAIN pEntryID);
        void SaveEntry(IWENTRYID_DOMAIN eidEntry, IWENTRYID_DOMAIN eidParent, uint dwUserData, uint cbData, IntPtr lpbData);
        void SaveMultipleEntries(uint dwEntries, IntPtr prgEntries);
        void OpenEntry(IWENTRYID_DOMAIN eidEntry, IntPtr LOCKINFO, ref IWENTRYID_DOMAIN lpeidParent, out uint lpdwUserData, out uint lpcbData, IntPtr lppbData);
        void DeleteEntry(IWENTRYID_DOMAIN eidEntry);
        void LookupEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry);
        void FindFirstByGUID(Guid guidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData);
        void FindFirstByParent(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData);
        /// <summary>
        /// Continues the enumeration begun by the last FindFirstByGUID or FindFirstByParent call;
        /// because no handle is passed, the implementer holds the position.
        /// </summary>
        void FindNext(out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData);
        void UnlockEntry(IWENTRYID_DOMAIN eidEntry);
        void GetLockInfo(IWENTRYID_DOMAIN eidEntry, out int lpbLocked, out LOCKINFO_DOMAIN lpLockInfo);
        /// <summary>
        /// CommitTrans or RollbackTrans ends the transaction that BeginTrans starts.
        /// </summary>
        void BeginTrans();
        void CommitTrans();
        void RollbackTrans();
        void CtxFindFirstByGUID(out IntPtr lphCtx, Guid guidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData);
        void CtxFindFirstByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData);
        void CtxFindNext(IntPtr hCtx, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData);
        /// <summary>
        /// Releases a handle obtained from CtxFindFirstByGUID, CtxFindFirstByParent, CtxLookupEntry
        /// or CtxLookupByParent.
        /// </summary>
        void CloseCtxHandle(IntPtr hCtx);
        void CtxLookupEntry(out IntPtr lphCtx, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry);
        void CtxLookupByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry);
        void CtxLookupNextEntry(IntPtr hCtx, out IWENTRYID_DOMAIN lpeidEntry);
        void OpenChildrenByParent(IWENTRYID_DOMAIN eidParent, ref ENTRYTYPE_DOMAIN lpetEntryType, ref Guid lpguidEntryType, out uint lpdwEntries, IntPtr pprgEntries);
        void RecursiveDelete(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType);
        void IsChildEntry(IWENTRYID_DOMAIN eidParent, IWENTRYID_DOMAIN eidEntry);
        void OpenMultipleEntries(uint dwEntries, ref IWENTRYID_DOMAIN prgEntryIDs, IntPtr pprgEntries);
    }
}
