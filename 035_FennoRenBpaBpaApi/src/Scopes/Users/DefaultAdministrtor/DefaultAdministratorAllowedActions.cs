/*
 * Presents an allowed-actions list that cannot be changed through this wrapper. All four Add and
 * Delete overloads throw InvalidOperationException, while enumeration and ToByteArray pass
 * straight to the wrapped list. Any change made to the wrapped list directly is still visible
 * here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Providers;

namespace FennoRen.Bpa.BpaApi.Scopes.Users.DefaultAdministrtor
{
    internal class DefaultAdministratorAllowedActions : IAllowedActions
    {
        private readonly IAllowedActions _inner;

        public DefaultAdministratorAllowedActions(IAllowedActions inner)
        {
            _inner = inner;
        }

        public void Add(Guid configGuid)
        {
            throw new InvalidOperationException();
        }

        public void Add(IProvider provider)
        {
            throw new InvalidOperationException();
        }

        public void Delete(Guid configGuid)
        {
            throw new InvalidOperationException();
        }

        public void Delete(IProvider provider)
        {
            throw new InvalidOperationException();
        }

        public IEnumerator<IProvider> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        public byte[] ToByteArray()
        {
            return _inner.ToByteArray();
        }

        /// <summary>
        /// The non-generic enumerator comes from the same inner call as the generic one, so both
        /// yield the same sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _inner.GetEnumerator();
        }
    }
}
