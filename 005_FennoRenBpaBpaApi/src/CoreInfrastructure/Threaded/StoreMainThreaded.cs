/*
 * Wraps an IStoreMain so that each store operation is handed to ThreadedBase's RunVoid or
 * RunFunction with the shared ComThreadScheduler, instead of being called directly on the caller's
 * thread. A lambda may not capture out or ref parameters. So every method with out or ref
 * arguments copies them into locals, lets the lambda fill those, and copies them back once RunVoid
 * returns. That copy only carries the result if RunVoid has finished the inner call by then. Raw
 * IntPtr buffer arguments are forwarded as they are, and this class never copies what they point
 * to.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class StoreMainThreaded : ThreadedBase<IStoreMain>, IStoreMain
	{
		public StoreMainThreaded(IStoreMain inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		/// <summary>
		/// Casts the same inner object to IStorePagingCustom inside RunFunction, so that the
		/// interface cast on the COM object also goes through the scheduler. The result is wrapped
		/// with this wrapper's scheduler. An inner object without that interface makes the cast
		/// throw InvalidCastException.
		/// </summary>
		public IStorePagingCustom GetStorePagingCustom()
		{
			return this.RunFunction(() => new StorePagingCustomThreaded(
				(IStorePagingCustom)this.Inner,
				this.TaskScheduler));
		}

		public void InitStore(_STORETYPE StoreType)
		{
			this.RunVoid(() => this.Inner.InitStore(StoreType));
		}

		public void CreateEntry(ENTRYTYPE etEntryType, Guid guidEntryType, out IWENTRYID pEntryID)
		{
			// Initialised here because the compiler cannot see the out assignment made inside the
			// lambda, so the local must be definitely assigned before it is copied to pEntryID
			// below.
			var pEntryIDOut = default(IWENTRYID);
			this.RunVoid(() => this.Inner.CreateEntry(etEntryType, guidEntryType, out pEntryIDOut));
			pEntryID = pEntryIDOut;
		}

		public void SaveEntry(IWENTRYID eidEntry, IWENTRYID eidParent, uint dwUserData, uint cbData, IntPtr lpbData)
		{
			this.RunVoid(() => this.Inner.SaveEntry(eidEntry, eidParent, dwUserData, cbData, lpbData));
		}

		public void SaveMultipleEntries(uint dwEntries, IntPtr prgEntries)
		{
			this.RunVoid(() => this.Inner.SaveMultipleEntries(dwEntries, prgEntries));
		}

		public void OpenEntry(IWENTRYID eidEntry, IntPtr LOCKINFO, IntPtr lpeidParent, IntPtr lpdwUserData, IntPtr lpcbData,
			IntPtr lppbData)
		{
			this.RunVoid(() => this.Inner.OpenEntry(eidEntry, LOCKINFO, lpeidParent, lpdwUserData, lpcbData, lppbData));
		}

		public void DeleteEntry(IWENTRYID eidEntry)
		{
			this.RunVoid(() => this.Inner.DeleteEntry(eidEntry));
		}

		public void LookupEntry(ENTRYTYPE etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr,
			out IWENTRYID lpeidEntry)
		{
			var lpeidEntryOut = default(IWENTRYID);
			this.RunVoid(() => this.Inner.LookupEntry(etEntryType, guidEntryType, dwStringNum, szLookupStr, out lpeidEntryOut));
			lpeidEntry = lpeidEntryOut;
		}

		public void FindFirstByGUID(Guid guidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lpcbDataOut = 0u;
			// lppbData is not an out parameter, so it enters the lambda unchanged; only the entry
			// id and the byte count come back through locals.
			this.RunVoid(() => this.Inner.FindFirstByGUID(guidEntryType, out lpeidEntryOut, out lpcbDataOut, lppbData));
			lpcbData = lpcbDataOut;
			lpeidEntry = lpeidEntryOut;
		}

		public void FindFirstByParent(IWENTRYID eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID lpeidEntry,
			out uint lpcbData, IntPtr lppbData)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lpcbDataOut = 0u;
			this.RunVoid(() => this.Inner.FindFirstByParent(eidParent, lpetEntryType, lpguidEntryType, out lpeidEntryOut,
				out lpcbDataOut, lppbData));
			lpeidEntry = lpeidEntryOut;
			lpcbData = lpcbDataOut;
		}

		public void FindNext(out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lpcbDataOut = 0u;
			this.RunVoid(() => this.Inner.FindNext(out lpeidEntryOut, out lpcbDataOut, lppbData));
			lpeidEntry = lpeidEntryOut;
			lpcbData = lpcbDataOut;
		}

		public void UnlockEntry(IWENTRYID eidEntry)
		{
			this.RunVoid(() => this.Inner.UnlockEntry(eidEntry));
		}

		public void GetLockInfo(IWENTRYID eidEntry, out int lpbLocked, out LOCKINFO lpLockInfo)
		{
			var lpbLockedOut = 0;
			var lpLockInfoOut = default(LOCKINFO);
			this.RunVoid(() => this.Inner.GetLockInfo(eidEntry, out lpbLockedOut, out lpLockInfoOut));
			lpbLocked = lpbLockedOut;
			lpLockInfo = lpLockInfoOut;
		}

		/// <summary>
		/// Each transaction step is a separate RunVoid call, and nothing here ties BeginTrans to
		/// its CommitTrans or RollbackTrans, so pairing them is left to the caller.
		/// </summary>
		public void BeginTrans()
		{
			this.RunVoid(() => this.Inner.BeginTrans());
		}

		public void CommitTrans()
		{
			this.RunVoid(() => this.Inner.CommitTrans());
		}

		public void RollbackTrans()
		{
			this.RunVoid(() => this.Inner.RollbackTrans());
		}

		public void CtxFindFirstByGUID(out IntPtr lphCtx, Guid guidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData,
			IntPtr lppbData)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lphCtxOut = IntPtr.Zero;
			var lpcbDataOut = 0u;
			// The context handle comes back through a local like the other outputs; this class
			// keeps no record of it, and later CtxFindNext and CloseCtxHandle calls forward
			// whatever handle the caller passes.
			this.RunVoid(() => this.Inner.CtxFindFirstByGUID(out lphCtxOut, guidEntryType, out lpeidEntryOut, out lpcbDataOut, lppbData));
			lphCtx = lphCtxOut;
			lpeidEntry = lpeidEntryOut;
			lpcbData = lpcbDataOut;
		}

		public void CtxFindFirstByParent(out IntPtr lphCtx, IWENTRYID eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType,
			out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lphCtxOut = IntPtr.Zero;
			var lpcbDataOut = 0u;
			this.RunVoid(() => this.Inner.CtxFindFirstByParent(out lphCtxOut, eidParent, lpetEntryType, lpguidEntryType,
				out lpeidEntryOut, out lpcbDataOut, lppbData));
			lphCtx = lphCtxOut;
			lpeidEntry = lpeidEntryOut;
			lpcbData = lpcbDataOut;
		}

		public void CtxFindNext(IntPtr hCtx, out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lpcbDataOut = 0u;
			this.RunVoid(() => this.Inner.CtxFindNext(hCtx, out lpeidEntryOut, out lpcbDataOut, lppbData));
			lpeidEntry = lpeidEntryOut;
			lpcbData = lpcbDataOut;
		}

		public void CloseCtxHandle(IntPtr hCtx)
		{
			this.RunVoid(() => this.Inner.CloseCtxHandle(hCtx));
		}

		public void CtxLookupEntry(out IntPtr lphCtx, ENTRYTYPE etEntryType, Guid guidEntryType, uint dwStringNum,
			string szLookupStr, out IWENTRYID lpeidEntry)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lphCtxOut = IntPtr.Zero;
			this.RunVoid(() => this.Inner.CtxLookupEntry(out lphCtxOut, etEntryType, guidEntryType, dwStringNum, szLookupStr,
				out lpeidEntryOut));
			lphCtx = lphCtxOut;
			lpeidEntry = lpeidEntryOut;
		}

		public void CtxLookupByParent(out IntPtr lphCtx, IWENTRYID eidParent, ENTRYTYPE etEntryType, Guid guidEntryType,
			uint dwStringNum, string szLookupStr, out IWENTRYID lpeidEntry)
		{
			var lpeidEntryOut = default(IWENTRYID);
			var lphCtxOut = IntPtr.Zero;
			this.RunVoid(() => this.Inner.CtxLookupByParent(out lphCtxOut, eidParent, etEntryType, guidEntryType, dwStringNum,
				szLookupStr, out lpeidEntryOut));
			lphCtx = lphCtxOut;
			lpeidEntry = lpeidEntryOut;
		}

		public void CtxLookupNextEntry(IntPtr hCtx, out IWENTRYID lpeidEntry)
		{
			var lpeidEntryOut = default(IWENTRYID);
			this.RunVoid(() => this.Inner.CtxLookupNextEntry(hCtx, out lpeidEntryOut));
			lpeidEntry = lpeidEntryOut;
		}

		public void OpenChildrenByParent(IWENTRYID eidParent, ref ENTRYTYPE lpetEntryType, ref Guid lpguidEntryType,
			out uint lpdwEntries, IntPtr pprgEntries)
		{
			// Both ref arguments enter with the caller's values, and whatever the inner call
			// leaves in these locals is written back afterwards, so the caller sees any change the
			// call makes to the entry type or guid.
			var lpetEntryTypeRef = lpetEntryType;
			var lpguidEntryTypeRef = lpguidEntryType;
			var lpdwEntriesOut = 0u;
			this.RunVoid(() => this.Inner.OpenChildrenByParent(eidParent, ref lpetEntryTypeRef, ref lpguidEntryTypeRef,
				out lpdwEntriesOut,
				pprgEntries));
			lpetEntryType = lpetEntryTypeRef;
			lpguidEntryType = lpguidEntryTypeRef;
			lpdwEntries = lpdwEntriesOut;
		}

		public void RecursiveDelete(IWENTRYID eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType)
		{
			this.RunVoid(() => this.Inner.RecursiveDelete(eidParent, lpetEntryType, lpguidEntryType));
		}

		public void IsChildEntry(IWENTRYID eidParent, IWENTRYID eidEntry)
		{
			this.RunVoid(() => this.Inner.IsChildEntry(eidParent, eidEntry));
		}

		public void OpenMultipleEntries(uint dwEntries, ref IWENTRYID prgEntryIDs, IntPtr pprgEntries)
		{
			// All dwEntries elements starting at the ref are copied into an array, passed by ref
			// on the COM thread, and copied back so the caller's array sees any changes.
			var prgEntryIDsRef = new IWENTRYID[Math.Max(dwEntries, 1u)];
			// Unsafe.Add(ref prgEntryIDs, i) is the element i places after the referenced one,
			// treating the ref as the start of a contiguous array; for dwEntries 3 this reads
			// elements 0, 1 and 2. Math.Max keeps at least one slot so prgEntryIDsRef[0] exists
			// for the ref argument, so with dwEntries 0 one element is still read here and written
			// back afterwards.
			for (var i = 0; i < prgEntryIDsRef.Length; i++) prgEntryIDsRef[i] = Unsafe.Add(ref prgEntryIDs, i);
			this.RunVoid(() => this.Inner.OpenMultipleEntries(dwEntries, ref prgEntryIDsRef[0], pprgEntries));
			// Runs after RunVoid returns and writes each array slot back to the same offset from
			// the caller's ref.
			for (var i = 0; i < prgEntryIDsRef.Length; i++) Unsafe.Add(ref prgEntryIDs, i) = prgEntryIDsRef[i];
		}
	}
}
