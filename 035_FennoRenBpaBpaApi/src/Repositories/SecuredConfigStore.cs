/*
 * Wraps an unsecured config store and puts security checks in front of it. Delete, open,
 * open-parent and save calls first ask the store-security object, and both list calls pass their
 * results through ApplySecurity. Creation, existence checks, lookups and GetParent go straight to
 * the wrapped store with no check. Several calls cast the wrapped store to INativeStore, so it
 * must also implement that interface or the cast throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Interfaces;
using FennoRen.Bpa.BpaApi.Domain.Repositories.ScopedConfigStore;

namespace FennoRen.Bpa.BpaApi.Repositories
{
    internal class SecuredConfigStore : ISecuredConfigStore
    {
        private readonly IUnsecuredConfigStore _unsecuredStore;
        private readonly IStoreSecurity _storeSecurity;
        private readonly ScopedConfigStoreFactory _scopedConfigStoreFactory;

        /// <summary>
        /// The security object is built from the same unsecured store it guards, so both act on one
        /// store.
        /// </summary>
        public SecuredConfigStore(IUnsecuredConfigStore unsecuredStore, StoreSecurityFactory storeSecurityFactory, ScopedConfigStoreFactory scopedConfigStoreFactory)
        {
            this._unsecuredStore = unsecuredStore;
            this._scopedConfigStoreFactory = scopedConfigStoreFactory;
            this._storeSecurity = storeSecurityFactory(unsecuredStore);
        }

        #region Unsecured Members

        public IStoreMainDomain ContainedObject =>
            _unsecuredStore.ContainedObject;

        public bool AreGlobalsSupported => _unsecuredStore.AreGlobalsSupported;

        #endregion

        public IEntryId CreateEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType)
        {
            return ((INativeStore)_unsecuredStore).CreateEntry(etEntryType, guidEntryType);
        }
        public IEntryId CreateEntry(IEntryId sampleEntryId)
        {
            return ((INativeStore)_unsecuredStore).CreateEntry(sampleEntryId);
        }

        public void DeleteEntry(IEntryId entryId)
        {
            // Checked first, so the wrapped store is asked to delete only after the security
            // object returns without raising.
            _storeSecurity.RaiseIfDeleteEntryNotAllowed(entryId);
            _unsecuredStore.DeleteEntry(entryId);
        }

        public bool DoesEntryExist(IEntryId entryId)
        {
            return _unsecuredStore.DoesEntryExist(entryId);
        }

        public IEnumerable<IEntryChunksSetWithId> ListItemsByParent(IEntryId parentId, EntryScopeEnum type, Guid guidEntryType, Func<IEntryId, IEntryChunksSet, bool> onEntryJob = null)
        {
            // onEntryJob is forwarded as the listing's filter, and security is applied to whatever
            // that listing produces.
            var result = ((INativeStore)_unsecuredStore).ListItemsByParent(parentId, type, guidEntryType, onEntryJob);
            return _storeSecurity.ApplySecurity(result);
        }

        public IEnumerable<IEntryChunksSetWithId> ListItemsByType(Guid guidEntryType, Func<IEntryId, IEntryChunksSet, bool> filterJob = null)
        {
            var result = ((INativeStore)_unsecuredStore).ListItemsByType(guidEntryType, filterJob);
            return _storeSecurity.ApplySecurity(result);
        }

        public IEnumerable<IEntryId> LookupItemsByParent(IEntryId parent, EntryScopeEnum type, Guid guidEntryType, uint lookupNumber, string lookupValue, Func<IEntryId, IEntryChunksSet, bool> filterJob = null)
        {
            var result = ((INativeStore)_unsecuredStore).LookupItemsByParent(parent, type, guidEntryType, lookupNumber, lookupValue, filterJob: filterJob);
            return result;
        }

        public IEntryChunksSet OpenEntry(IEntryId entryId)
        {
            _storeSecurity.RaiseIfOpenEntryNotAllowed(entryId);
            return _unsecuredStore.OpenEntry(entryId);
        }

        public IEntryId GetParent(IEntryId childId)
        {
            var parentOpenEntry = _unsecuredStore.GetParent(childId);
            return parentOpenEntry;
        }

        public(IEntryId parentId, IEntryChunksSet parentChuncks) OpenParent(IEntryId childId)
        {
            // The parent's data is read before the permission check but is returned only if the
            // check on the parent id returns without raising.
            var (parentId, parentChuncks) = _unsecuredStore.OpenParent(childId);
            _storeSecurity.RaiseIfOpenEntryNotAllowed(parentId);
            return (parentId, parentChuncks);
        }

        public void RecursiveDelete(IEntryId entryId)
        {
            _storeSecurity.RaiseIfDeleteEntryNotAllowed(entryId);
            _unsecuredStore.RecursiveDelete(entryId);
        }

        public void SaveEntry(IEntryId entryId, IEntryId parentId, uint userData, IEntryChunksSet data)
        {
            // The save is checked against both the entry and its intended parent before it is
            // forwarded.
            _storeSecurity.RaiseIfSaveEntryNotAllowed(entryId, parentId);
            ((INativeStore)this._unsecuredStore).SaveEntry(entryId, parentId, userData, data);
        }

        public void SaveEntry(IEntryId entryId, uint userData, IEntryChunksSet data)
        {
            // Only the entry id is checked, because this overload leaves the choice of parent to
            // the wrapped store.
            _storeSecurity.RaiseIfSaveEntryNotAllowed(entryId);
            ((INativeStore)this._unsecuredStore).SaveEntry(entryId, userData, data);
        }

        /// <summary>
        /// The factory is called on every request for a scoped store; this class keeps no cache of
        /// them.
        /// </summary>
        public IScopedConfigStore GetScopedConfigStore(IEntryId scope) => this._scopedConfigStoreFactory(scope);
    }
}
