/*
 * Wraps an IAllowedActions so that it can be enumerated and serialized but not changed. Each Add
 * and Delete overload throws SecurityException without touching the inner list, while enumeration
 * and ToByteArray pass straight through to the wrapped object. Changes made through the inner
 * object are still seen through this wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Read only decorator 
    /// </summary>
    class ReadOnlyAllowedActions : IAllowedActions
    {
        private readonly IAllowedActions _inner;
        public ReadOnlyAllowedActions(IAllowedActions inner)
        {
            _inner = inner;
        }
        public void Add(Guid configGuid)
        {
            throw new System.Security.SecurityException();
        }

        public void Add(IProvider provider)
        {
            throw new System.Security.SecurityException();
        }

        public void Delete(Guid configGuid)
        {
            throw new System.Security.SecurityException();
        }

        public void Delete(IProvider provider)
        {
            throw new System.Security.SecurityException();
        }

        public IEnumerator<IProvider> GetEnumerator()
        {
            // The enumerator comes from the inner list, so callers see its current contents rather
            // than a copy.
            return ((IEnumerable<IProvider>)_inner).GetEnumerator();
        }

        public byte[] ToByteArray()
        {
            return _inner.ToByteArray();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IProvider>)_inner).GetEnumerator();
        }
    }
}
