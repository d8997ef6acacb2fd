/*
 * Hands out token managers built over the store, entry-id and data-crypt pointers held by the
 * factory, and ends in TearDown on disposal. GetTokenManager wraps the three pointers in a new
 * wrapper and returns it only when its native creation reports success.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RALVANO.StrongTypes;

namespace TokenManager
{
  public partial class TokenManagerFactory : ITokenManagerFactory, IDisposable
    {
        unsafe IStoreMain* _pCfgStore;
        unsafe IWENTRYID* _peidAPDRoot;
        unsafe IDataCrypt* _pDataCrypt;
        bool _initialised;
        public virtual unsafe ITokenManager GetTokenManager()
        {
            TokenManagerWrapper tokenManagerWrapper = new TokenManagerWrapper(this._pCfgStore, this._peidAPDRoot, this._pDataCrypt);
            if (tokenManagerWrapper == null)
            {
                return null;
            }
            // A negative status from native creation counts as failure and yields null instead of
            // a wrapper.
            if (tokenManagerWrapper.CreateTokenManagerNative() < 0)
            {
                return null;
            }
            return (ITokenManager)tokenManagerWrapper;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches reach TearDown, so disposing and non-disposing calls release the same
            // resources.
            if (disposing)
            {
                UninitialiseUnmanagedResources();
                return;
            }
            UninitialiseUnmanagedResources();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void UninitialiseUnmanagedResources()
        {
            this.TearDown();
        }


    }
}
