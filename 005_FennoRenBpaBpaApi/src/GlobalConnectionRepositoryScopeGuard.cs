/*
 * Wraps an IGlobalConnectionRepository and checks each id-based call against an expected scope
 * GUID before passing it on. Add, Update, Delete and Exists run ValidateScope on the id first, and
 * a mismatch throws before the inner repository is reached. GetAll and the configuration helpers
 * pass straight through. Disposing the wrapper disposes the inner repository.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalConnectionRepositoryScopeGuard : IGlobalConnectionRepositoryScopeGuard, IGlobalConnectionRepository, IDisposable
    {
        private readonly IGlobalConnectionRepository _inner;
        /// <summary>
        /// The LocalKeyScope that every checked id must carry. Guid.Empty turns checking off.
        /// </summary>
        private readonly Guid _inProviderGlobalClassGuid;

        public GlobalConnectionRepositoryScopeGuard(Guid inProviderGlobalClassGuid, IGlobalConnectionRepository inner)
        {
            _inner = inner;
            _inProviderGlobalClassGuid = inProviderGlobalClassGuid;
        }

        public void Add(IToolConnection entity)
        {
            // The id is read from the entity header, so an entity from another scope is rejected
            // before it is stored.
            ValidateScope(entity.Header.Id);
            _inner.Add(entity);
        }

        public void Delete(IToolConnectionId id)
        {
            ValidateScope(id);
            _inner.Delete(id);
        }
        public void Dispose()
        {
            // Dispose logic is handled by the inner object.
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        public bool Exists(IToolConnectionId id)
        {
            ValidateScope(id);
            return _inner.Exists(id);
        }

        public IEnumerable<IToolConnection> GetAll()
        {
            // No scope filtering happens here; the inner result is returned as is.
            return _inner.GetAll();
        }

        public string GetDisplayNameFromConfiguration(object settings)
        {
            return _inner.GetDisplayNameFromConfiguration(settings);
        }

        public string GetKeyFromConfiguration(object settings)
        {
            return _inner.GetKeyFromConfiguration(settings);
        }

        public bool IsConfiguration(object obj)
        {
            return _inner.IsConfiguration(obj);
        }

        public object NewSettingsInstance()
        {
            return _inner.NewSettingsInstance();
        }

        public void SetDisplayNameInConfiguration(object settings, string newDisplayName)
        {
            _inner.SetDisplayNameInConfiguration(settings, newDisplayName);
        }

        public void SetKeyInConfiguration(object settings, string newKey)
        {
            _inner.SetKeyInConfiguration(settings, newKey);
        }

        public void Update(IToolConnection entity)
        {
            ValidateScope(entity.Header.Id);
            _inner.Update(entity);
        }

        ~GlobalConnectionRepositoryScopeGuard()
        {
            // The finalizer passes false, so the inner object is not touched from this path.
            Dispose(false);
        }

        private void ValidateScope(IToolConnectionId id)
        {
            if (_inProviderGlobalClassGuid == Guid.Empty)
            {
                // Don't check anything when the optional parameter was not passed,
                return;
            }


            var expectedGuid = _inProviderGlobalClassGuid;
            var givenGuid = id.LocalKeyScope;
            // For example, if the expected scope is A and the id's scope is B, an
            // ArgumentException naming both is thrown. If the scopes match, the method returns and
            // the caller forwards the call.
            if (expectedGuid != id.LocalKeyScope)
            {
                throw new ArgumentException(string.Format("Invalid scope key, got: {0} but expected: {1}", givenGuid, expectedGuid));
            }
        }
        private void Dispose(bool disposing)
        {
            // Only the explicit Dispose path reaches the inner object, through a cast to
            // IDisposable.
            if (disposing)
            {
                ((IDisposable)_inner).Dispose();
            }
        }
    }
}
