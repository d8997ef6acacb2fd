/*
 * Wraps the store, entry-id and data-crypt pointers it receives in its constructor as a token
 * manager, with its own native token manager pointer starting at null. Disposal, with either flag,
 * ends in TearDown, directly or through UninitialiseUnmanagedResources.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RALVANO.StrongTypes;

internal partial class TokenManagerWrapper : ITokenManager, IDisposable
{
    unsafe IStoreMain* _pCfgStore;
    unsafe IWENTRYID* _peidAPDRoot;
    unsafe IDataCrypt* _pDataCrypt;
    unsafe ITokenManagerNative* _pTokenManagerNative;
    bool _initialised;
    public unsafe TokenManagerWrapper(IStoreMain* pStore, IWENTRYID* peidAPDRoot, IDataCrypt* pDataCrypt)
    {
        this._pCfgStore = pStore;
        this._peidAPDRoot = peidAPDRoot;
        this._pDataCrypt = pDataCrypt;
        this._pTokenManagerNative = null;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            UninitialiseUnmanagedResources();
            return;
        }
        this.TearDown();
    }

    /// <summary>
    /// Runs the disposing path, then tells the runtime not to call a finalizer for this object.
    /// </summary>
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
