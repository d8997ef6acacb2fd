using System;
using System.Runtime.InteropServices;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    // The rest of SmtpClientNative (SmtpNativeC.cs): finding the tool's APD root in the config
    // store it was given.
    public partial class SmtpClientNative
    {
        private const int E_POINTER = unchecked((int)0x80004003);

        /// <summary>
        /// The APD root of a tool is its globals entry (the tool's GUID) in the config store, found
        /// the way the tool config callback finds it. Returns the HRESULT of the search.
        /// </summary>
        private unsafe int SetAPDRoot(Guid toolGuid)
        {
            if (_pCfgStore == null)
                return E_POINTER;

            try
            {
                var configStore = (IStoreMain)Marshal.GetObjectForIUnknown((IntPtr)_pCfgStore);
                var entryType = ENTRYTYPE.BP_ENTRY_GLOBALS;
                configStore.CtxFindFirstByParent(out var ctx, default, new IntPtr(&entryType), new IntPtr(&toolGuid), out var eidAPDRoot, out _, IntPtr.Zero);
                configStore.CloseCtxHandle(ctx);

                if (_peidAPDRoot == null)
                    _peidAPDRoot = (IWENTRYID*)Marshal.AllocHGlobal(sizeof(IWENTRYID));
                *_peidAPDRoot = eidAPDRoot;
                return 0;
            }
            catch (COMException e)
            {
                return e.ErrorCode;
            }
        }

        unsafe ~SmtpClientNative()
        {
            if (_peidAPDRoot != null)
                Marshal.FreeHGlobal((IntPtr)_peidAPDRoot);
        }
    }
}
