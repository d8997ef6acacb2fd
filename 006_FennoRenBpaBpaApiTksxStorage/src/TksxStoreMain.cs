/*
 * Implements the store-main interface over one TKSX entry set. Creation, saving, opening and
 * deletion of entries go to IAllEntriesNative, while property-type entries get ids but are never
 * stored. Searches run eagerly: each Ctx search filters the entry set with LINQ and materializes
 * the matches into an EntriesQueue. It returns the first match at once and registers the queue
 * under a new handle in _ctxs, so CtxFindNext and CtxLookupNextEntry can continue from there. The
 * non-Ctx search wrappers close their handle immediately, so they return only the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.Interfaces;
using fake_base_security_api_manager;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
	/// <summary>
	/// This is not a self-made IWSTOREMAIN but something adapting a TKSX file to it,
	/// so, a much more simple store on top of a single file
	/// </summary>
	internal class TksxStoreMain: ITksxStoreMain
	{
		readonly byte[] NOT_SAVED_ENTRY = new byte[0];

		/// <summary>
		/// Wildcard guid matching any entry type
		/// </summary>
		private readonly Guid   GUID_ANY = new Guid("ffffffff-ffff-ffff-ffff-ffffffffffff");

        /// <summary>
        /// Null until InitStore runs; a second InitStore call is refused.
        /// </summary>
        private _STORETYPE_DOMAIN? _storeType;

		// If MT-driven callers I can use ConcurrentDictionary
		private readonly Dictionary<IntPtr, IEntriesQueue> _ctxs = new Dictionary<IntPtr, IEntriesQueue>();
		/// <summary>
		/// Handles are this counter wrapped in an IntPtr, starting at 10 and incremented once per
		/// new cursor: the first handle is 10, the next 11.
		/// </summary>
		private uint _ctxSequenceId = 10;
		private uint _globalSequenceId = 10;

		private readonly IAllEntriesNative _entriesSet;
		private readonly IEntryIdFactory _entryIdFactory;
		private readonly IEntryIdComparer _entryIdComparer;
        private readonly IEntryDataService _entryDataService;
        private readonly EntriesQueueFactory _entriesQueueFactory;

        public TksxStoreMain(
                IAllEntriesNative entriesSet,
                IEntryIdFactory entryIdFactory,
                IEntryIdComparer entryIdComparer,
                IEntryDataService entryDataService,
                EntriesQueueFactory entriesQueueFactory
          )
        {
            _entriesSet = entriesSet;
            _entryIdFactory = entryIdFactory;
            _entryIdComparer = entryIdComparer;
            _entryDataService = entryDataService;
            _entriesQueueFactory = entriesQueueFactory;
        }

        /// <summary>
        /// ST_PUBLIC is rejected, and so is any call after the store type has been set; any other
        /// type is recorded.
        /// </summary>
        public void InitStore(_STORETYPE_DOMAIN StoreType)
		{
			if(StoreType == _STORETYPE_DOMAIN.ST_PUBLIC) 
			{
				throw new ArgumentNullException(
					string.Format("Unsupported store type: {0}", StoreType));
			}

            if(_storeType.HasValue)
			    throw new InvalidOperationException("The store is already initialized");
            
            _storeType = StoreType;
		}

		public void CreateEntry(
			ENTRYTYPE_DOMAIN etEntryType, 
			Guid guidEntryType, 
			out IWENTRYID_DOMAIN pEntryID)
		{
            // Property entries get an id from the factory with a fixed third argument of 1 and are
            // not added to the entry set.
            if (etEntryType == ENTRYTYPE_DOMAIN.PROPERTY)
            {
                var entryIdBase = _entryIdFactory.CreateEntryId(etEntryType, guidEntryType, 1);
                pEntryID = _entryIdFactory.CreateTcIwEntryId(entryIdBase);
                return;
            }

            // Every other type is created in the entry set, casting ENTRYTYPE_DOMAIN to
            // EntryScopeEnum by numeric value.
            var entryIdBase2 = _entriesSet.CreateEntry((EntryScopeEnum)etEntryType, guidEntryType);
            pEntryID = entryIdBase2;
        }

		public void SaveEntry(
			IWENTRYID_DOMAIN eidEntry,
			IWENTRYID_DOMAIN eidParent,
			uint dwUserData, 
			uint cbData,
			IntPtr lpbData)
		{
			// Saving a property entry is accepted and ignored, matching CreateEntry, which never
			// stores such entries.
			if (eidEntry.etEntryType == ENTRYTYPE_DOMAIN.PROPERTY)
			{
				return;
			}

			// The native buffer is copied into a managed array of cbData bytes; when cbData is
			// zero, lpbData is not read and an empty array is saved.
			byte[] data = new byte[cbData];
			if (cbData > 0)
			{
				Marshal.Copy(lpbData, data, 0, data.Length);
			}

			_entriesSet.SaveEntry(eidEntry, eidParent, dwUserData, data);
		}


		public void SaveMultipleEntries(uint dwEntries, IntPtr prgEntries)
		{
			throw new NotImplementedException();
		}


		public void OpenEntry(
			IWENTRYID_DOMAIN eidEntry,
			IntPtr LOCKINFO,
			// NOTE: OpenEntry may reference user provided parentId
			// that is why non const
			ref IWENTRYID_DOMAIN lpeidParent,
			out uint lpdwUserData,
			out uint lpcbData,
			IntPtr lppbData)
		{
			var allItems = _entriesSet;
			
			// A linear scan of all entries, matching ids through AreEqual.
			ITksxEntryLazyDataNative entry = 
				allItems
					.Where(e => AreEqual(e.Id, eidEntry))
					.FirstOrDefault();

			if (entry == null)
			{
				throw _entryDataService.NewNotFoundException();
			}

			// The caller's parent id is overwritten with the stored parent.
			lpeidParent = entry.ParentId;

			lpdwUserData = entry.UserData;
			var data = entry.Data;

            // ToOutputData rewrites lpdwUserData and returns the data in a newly allocated COM
            // task buffer.
            _entryDataService.ToOutputData(entry, out lpdwUserData, out lpcbData, lppbData);
		}
        
		public void DeleteEntry(IWENTRYID_DOMAIN eidEntry)
		{
			_entriesSet.DeleteEntryTree(eidEntry);
		}


		public void LookupEntry(
			ENTRYTYPE_DOMAIN etEntryType, 
			Guid guidEntryType,
			uint dwStringNum, 
			String szLookupStr, 
			out IWENTRYID_DOMAIN lpeidEntry)
		{
			IntPtr hCtx;
            // NOTE: we restrict max number of entries to 1
            //       due to expensive enumeration in LINQ
			CtxLookupEntryInternal(out hCtx, etEntryType, guidEntryType, dwStringNum, szLookupStr, out lpeidEntry, 1);
			// The handle is closed at once, so only the first match is returned.
			CloseCtxHandle(hCtx);
		}

		public void FindFirstByGUID(
			Guid guidEntryType, 
			out IWENTRYID_DOMAIN lpeidEntry,
			out uint lpcbData, 
			IntPtr lppbData)
		{
			IntPtr hCtx;
			// Like LookupEntry, this wraps the cursor version and closes its handle immediately,
			// returning only the first match.
			CtxFindFirstByGUID(out hCtx, guidEntryType, out lpeidEntry, out lpcbData, lppbData);
			CloseCtxHandle(hCtx);
		}

		public void FindFirstByParent(
			IWENTRYID_DOMAIN eidParent,
			IntPtr lpetEntryType,
			IntPtr lpguidEntryType,
			out IWENTRYID_DOMAIN lpeidEntry,
			out uint lpcbData, 
			IntPtr lppbData)
		{
			IntPtr hCtx;
			CtxFindFirstByParent(out hCtx, eidParent, lpetEntryType, lpguidEntryType,
				out lpeidEntry, out lpcbData, lppbData);
			CloseCtxHandle(hCtx);
		}

		public void FindNext(
			out IWENTRYID_DOMAIN lpeidEntry, 
			out uint lpcbData,
			IntPtr lppbData)
		{
			throw new NotImplementedException();
		}

		public void UnlockEntry(IWENTRYID_DOMAIN eidEntry)
		{
			// do nothing
		}
	

		/// <summary>
		/// Always reports the entry as unlocked, with a default-constructed lock info.
		/// </summary>
		public void GetLockInfo(IWENTRYID_DOMAIN eidEntry, out int lpbLocked, out LOCKINFO_DOMAIN lpLockInfo)
		{
			lpbLocked = 0;
			lpLockInfo = new LOCKINFO_DOMAIN();
		}


		public void BeginTrans()
		{
			throw new NotImplementedException();
		}

		public void CommitTrans()
		{
			throw new NotImplementedException();
		}

		public void RollbackTrans()
		{
			throw new NotImplementedException();
		}

		#region Cursors
		public void CtxFindFirstByGUID(
			out IntPtr lphCtx,
			Guid guidEntryType,
			out IWENTRYID_DOMAIN lpeidEntry, 
			out uint lpcbData, 
			IntPtr lppbData)
		{
			// The handle number is consumed even when the search then finds nothing.
			lphCtx = new IntPtr(_ctxSequenceId++);

			// GUID_ANY as the requested type matches every type guid. ToList snapshots the
			// matches, so later additions to or removals from the entry set do not change this
			// cursor.
			var entries = _entriesSet
                            .Where(e => e.Data != NOT_SAVED_ENTRY && (e.Id.guidEntryType == guidEntryType || guidEntryType == GUID_ANY))                                
                            .ToList();

            IEntriesQueue entriesQueue = _entriesQueueFactory(entries);

            // With no match, this throws before the queue is stored in _ctxs, so no cursor is left
            // registered.
            entriesQueue.DequeueToValues(out lpeidEntry, out lpcbData, lppbData);            
			_ctxs[lphCtx] = entriesQueue;
		}

		public void CtxFindFirstByParent(
			out IntPtr lphCtx, 
			IWENTRYID_DOMAIN eidParent,
			IntPtr lpetEntryType,
			IntPtr lpguidEntryType,
			out IWENTRYID_DOMAIN lpeidEntry, 
			out uint lpcbData, 
			IntPtr lppbData)
		{
			lphCtx = new IntPtr(_ctxSequenceId++);

			// Each filter defaults to accepting everything; a null pointer for the type guid or
			// the entry type means no filtering on it.
			Guid typeGuid = Guid.Empty;
			Predicate<ITksxEntry> guidTypePredicate = 
				(e) => true;
			if (lpguidEntryType != IntPtr.Zero)
			{
				typeGuid = (Guid)Marshal.PtrToStructure(lpguidEntryType, typeof(Guid));
				guidTypePredicate = 
					(e) => e.Id.guidEntryType == typeGuid;
			}

			ENTRYTYPE_DOMAIN entryType = 0;
			Predicate<ITksxEntry> scopeTypePredicate =
				(e) => true;
			if (lpetEntryType != IntPtr.Zero)
			{
				// The entry type is read from the pointed-to memory as a 32-bit integer.
				entryType = (ENTRYTYPE_DOMAIN)Marshal.ReadInt32(lpetEntryType);
				scopeTypePredicate = 
					(e) => e.Id.etEntryType == entryType;
			}



			var entries = _entriesSet
							.ListByParent(eidParent)
							.Where(e => e.Data != NOT_SAVED_ENTRY 
								&& guidTypePredicate(e)
								&& scopeTypePredicate(e))
							.ToList();

            IEntriesQueue entriesQueue = _entriesQueueFactory(entries);

            entriesQueue.DequeueToValues(out lpeidEntry, out lpcbData, lppbData);
            _ctxs[lphCtx] = entriesQueue;
		}


		public void CtxFindNext(
			IntPtr hCtx, 
			out IWENTRYID_DOMAIN lpeidEntry, 
			out uint lpcbData, 
			IntPtr lppbData)
		{
			// An unknown handle throws ArgumentException; an exhausted cursor throws the not-found
			// COM exception and stays registered until it is closed.
			var entriesQueue = GetEntriesQueue(hCtx);
            entriesQueue.DequeueToValues(out lpeidEntry, out lpcbData, lppbData);
		}

		public void CloseCtxHandle(IntPtr hCtx)
		{
			// Closing an unknown or already closed handle does nothing.
			if (_ctxs.ContainsKey(hCtx))
			{
				_ctxs.Remove(hCtx);
			}
		}

		public void CtxLookupEntry(
			out IntPtr lphCtx, 
			ENTRYTYPE_DOMAIN etEntryType, 
			Guid guidEntryType, 
			uint dwStringNum,
			String szLookupStr, 
			out IWENTRYID_DOMAIN lpeidEntry)
		{
			CtxLookupEntryInternal(out lphCtx, etEntryType, guidEntryType, dwStringNum, szLookupStr, out lpeidEntry);
		}

		public void CtxLookupByParent(
			out IntPtr lphCtx, 
			IWENTRYID_DOMAIN eidParent, 
			ENTRYTYPE_DOMAIN etEntryType, 
			Guid guidEntryType,
			uint dwStringNum, 
			String szLookupStr, 
			out IWENTRYID_DOMAIN lpeidEntry)
		{
			throw new NotImplementedException();
		}

		public void CtxLookupNextEntry(IntPtr hCtx, out IWENTRYID_DOMAIN lpeidEntry)
		{
			var  entriesWithCusorOffset = GetEntriesQueue(hCtx);
            entriesWithCusorOffset.DequeueToValues(out lpeidEntry);
		}



		#endregion CURSORS

		public void OpenChildrenByParent(
			IWENTRYID_DOMAIN eidParent,
			ref ENTRYTYPE_DOMAIN lpetEntryType,
			ref Guid lpguidEntryType,
			out uint lpdwEntries,
			IntPtr pprgEntries)
		{
			throw new NotImplementedException();
		}

		public void RecursiveDelete(
			IWENTRYID_DOMAIN eidParent,
			IntPtr lpetEntryType,
			IntPtr lpguidEntryType)
		{
			// Any non-null type pointer is rejected before anything is deleted.
			if (lpetEntryType != IntPtr.Zero || lpguidEntryType != IntPtr.Zero)
			{
				// In TKSX code, all children are removed no matter what 
				// entry type is provided
				throw new NotSupportedException(
					"Entry type must be set to 0/NULL - other values are not supported by TKSX");
			}

			// The children are copied into a list first, so the deletions below do not run while
			// ListByParent is still being enumerated.
			var items = _entriesSet
				.ListByParent(eidParent)
				.ToList();

			foreach (var child in items)
			{
				this._entriesSet.DeleteEntryTree(child.Id);
			}

			// With no type given the entry itself goes too, as the callers (data repositories)
			// expect: "the entry together with everything under it".
			this._entriesSet.DeleteEntryTree(eidParent);
		}

		public void IsChildEntry(IWENTRYID_DOMAIN eidParent, IWENTRYID_DOMAIN eidEntry)
		{
			throw new NotImplementedException();
		}

		public void OpenMultipleEntries(uint dwEntries, ref IWENTRYID_DOMAIN prgEntryIDs, IntPtr pprgEntries)
		{
			throw new NotImplementedException();
		}

		public void Close()
		{
			_entriesSet.Close();
		}

		public void Flush()
		{
			_entriesSet.Flush();
		}


		uint NextId()
		{
			return _globalSequenceId++;
		}

		/// <summary>
		/// Only sequence id, entry type and type guid are compared; any other fields of the ids are
		/// ignored.
		/// </summary>
		bool AreEqual(IWENTRYID_DOMAIN eid1, IWENTRYID_DOMAIN eid2)
		{
			return eid1.dwSeqID == eid2.dwSeqID
					  && eid1.etEntryType == eid2.etEntryType
					  && eid1.guidEntryType == eid2.guidEntryType;
		}

		private IEntriesQueue GetEntriesQueue(IntPtr hCtx)
		{
			if (!_ctxs.ContainsKey(hCtx))
				throw new ArgumentException("hCtx");
			return _ctxs[hCtx];
		}

		private void CtxLookupEntryInternal(
			out IntPtr lphCtx,
			ENTRYTYPE_DOMAIN etEntryType,
			Guid guidEntryType,
			uint dwStringNum,
			String szLookupStr,
			out IWENTRYID_DOMAIN lpeidEntry,
            int maxItems = -1)
		{
			lphCtx = new IntPtr(_ctxSequenceId++);

			// A null lookup value equals only a null szLookupStr, because both sides of the
			// comparison are then null.
			bool IsLookupMatch(IBase64EncodedString lookupValue)
			{
				return lookupValue?.DecodeValue() == szLookupStr;
			}

			Predicate<ITksxEntryLazyDataNative> doesLookupMatch =
				(e) => false;
			// dwStringNum selects Lookup1 or Lookup2; any other value throws ArgumentException,
			// after the handle number has already been consumed.
			switch (dwStringNum)
			{
				case 1:
					doesLookupMatch = 
						e => IsLookupMatch(e.Lookup1);
					break;
				case 2:
					doesLookupMatch =
						e => IsLookupMatch(e.Lookup2);
					break;
				default:
					throw new ArgumentException(
						"szLookupStr - " 
						+ (szLookupStr??"NULL"));
			}


            var entriesProvider = _entriesSet
                                    .Where(e => e.Id.guidEntryType == guidEntryType)
                                    .Where(e => e.Id.etEntryType == etEntryType)
                                    .Where(e => doesLookupMatch(e))
                                    .Where(e => e.Data != NOT_SAVED_ENTRY);

            // maxItems of -1 (the default) means no limit; LookupEntry passes 1, so enumeration
            // stops after the first match.
            if(maxItems > -1)
            {
                entriesProvider = entriesProvider.Take(maxItems);
            }
            
            var entries = entriesProvider
                                .ToList();
            
            IEntriesQueue entriesQueue = _entriesQueueFactory(entries);
            
			// With no match, this throws before the queue is stored, so no cursor is left
			// registered.
			entriesQueue.DequeueToValues(out lpeidEntry);

			_ctxs[lphCtx] = entriesQueue;
		}
	}
}
