/*
 * Serves as the configuration callback that a tool configuration component calls back into. It
 * hands out a client connector, an object selector, the repository store and the current user's
 * entry id. GetAPDRoot looks up the globals entry for a GUID in the configuration store. Store,
 * selector and factories come in through the constructor, and each call reads them with no other
 * state kept between calls.
 */
using System;
using FennoRen.Bpa.BpaApi.TksxStorage;
using FennoRen.Common.Infrastructure;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class APConfigCallback : IAPConfigCallback2
    {
        /// <summary>
        /// Created once per callback, so every GetObjectSelectorObject call returns this same
        /// instance.
        /// </summary>
        private readonly Selector _selector;
        /// <summary>
        /// Invoked on each GetClientConnector call, so the connector is resolved at call time
        /// rather than at construction.
        /// </summary>
        private readonly Func<IClientConnector> _getClientConnector;
        private readonly ICurrentUserProvider _userProvider;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly IInProcessComRepositoryStoreProvider _repositoryProvider;
        /// <summary>
        /// The provider's Store is read once in the constructor, whereas the repository provider's
        /// Store is read on every GetRepositoryStore call.
        /// </summary>
        private readonly IStoreMain _configStore;

        public APConfigCallback(Func<IClientConnector> getClientConnector, ICurrentUserProvider userProvider, IEntryIdFactory entryIdFactory, IInProcessComRepositoryStoreProvider repositoryProvider, IInProcessComConfigStoreProvider store)
        {
            _selector = new Selector();
            _getClientConnector = getClientConnector;
            _entryIdFactory = entryIdFactory;
            _userProvider = userProvider;
            _repositoryProvider = repositoryProvider;
            _configStore = store.Store;
        }

        /// <summary>
        /// Reports zero method objects and leaves prgpMethodNodes untouched.
        /// </summary>
        public void CreateThisStepMethodObjects(out uint pdwObjectCount, IntPtr prgpMethodNodes)
        {
            pdwObjectCount = 0;
        }

        public void EnableMainWnd(int bEnable, uint dwFlags)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Finds the first BP_ENTRY_GLOBALS entry whose parent is guidGlobal, returning its entry
        /// id and writing its data pointer through lppData.
        /// </summary>
        public unsafe void GetAPDRoot(Guid guidGlobal, out IWENTRYID lpeid, IntPtr lpcbData, IntPtr lppData)
        {
            IntPtr pCtxt;
            var entryType = ENTRYTYPE.BP_ENTRY_GLOBALS;
            // The type and GUID are passed as pointers to locals on this stack frame, so they stay
            // valid only for the duration of the lookup call.
            var entryTypePtr = new IntPtr(&entryType);
            var guidPtr = new IntPtr(&guidGlobal);
            _configStore.CtxFindFirstByParent(out pCtxt, default, entryTypePtr, guidPtr, out lpeid, out var cbData, lppData);
            try
            {
                // The length is written only when the caller supplied a destination; a null
                // lpcbData just skips it.
                if (lpcbData != IntPtr.Zero)
                {
                    *(int*)lpcbData.ToPointer() = (int)cbData;
                }
            }
            finally
            {
                // The search context opened by CtxFindFirstByParent is closed here even if writing
                // the length throws.
                _configStore.CloseCtxHandle(pCtxt);
            }
        }

        public void GetActionMethodIconResource(uint dwResId, out uint pdwhIcon)
        {
            throw new NotImplementedException();
        }

        public void GetActionName(IWENTRYID eidAction, out string pbstrActionName)
        {
            throw new NotImplementedException();
        }

        public void GetActionPropIcon(ushort vt, out uint lpdwhIcon)
        {
            throw new NotImplementedException();
        }

        public void GetActiveDialoghWnd(out uint pulhWndDialog)
        {
            throw new NotImplementedException();
        }

        public void GetClientConnector(out IClientConnector ppClientConnector)
        {
            ppClientConnector = _getClientConnector();
        }

        public void GetFolderName(out string pbstr)
        {
            throw new NotImplementedException();
        }

        public void GetGlobalOptionsData(out uint pcbData, IntPtr ppbData)
        {
            throw new NotImplementedException();
        }

        public void GetOEMString(string bstrType, out string pbstrVal)
        {
            throw new NotImplementedException();
        }

        public void GetObjectSelectorObject(out IObjectSelector2 pObjectSelector)
        {
            pObjectSelector = _selector;
        }

        public void GetParamInfo(out uint lpdwCount, IntPtr ppParamInfo)
        {
            throw new NotImplementedException();
        }

        public void GetProviderUnk(IWENTRYID eidEntry, Guid iid, IntPtr ppUnk)
        {
            throw new NotImplementedException();
        }

        public void GetRepositoryStore(out IStoreMain ppReposStore)
        {
            ppReposStore = _repositoryProvider.Store;
        }

        public void GetServerName(out string pbstr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports no standard properties. The entry count is the sum of the two custom counts, and
        /// the count times 512 bytes is allocated as one CoTaskMem block whose address is stored at
        /// ppParam. For example, 2 start and 3 end properties give 5 entries and a 2560-byte block.
        /// Under COM rules the caller owns the block and frees it with CoTaskMemFree.
        /// </summary>
        public unsafe void GetStandardActionProps(string bstrActionName, IWENTRYID eidAction, uint dwStartCustomPropCount, uint dwEndCustomPropCount, out uint lpdwNumPropEntries, IntPtr ppParam, out uint lpdwNumStandardProps)
        {
            lpdwNumStandardProps = 0;
            lpdwNumPropEntries = dwStartCustomPropCount + dwEndCustomPropCount;
            var blockPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem((int)lpdwNumPropEntries * 512);
            var unmanagedPointer = (IntPtr*)ppParam.ToPointer();
            *unmanagedPointer = blockPtr;
        }

        public void GetTaskID(out uint pdwID)
        {
            throw new NotImplementedException();
        }

        public void GetTaskName(out string pbstr)
        {
            throw new NotImplementedException();
        }

        public void GetTaskParameters(out uint pdwCount, IntPtr pprgParams)
        {
            throw new NotImplementedException();
        }

        public void GetTaskVariables(out uint pdwCount, IntPtr pprgParams)
        {
            throw new NotImplementedException();
        }

        public void GetUserEntryID(out IWENTRYID peidUser)
        {
            // Looks up the current user on every call and converts the user id into an interop
            // entry id.
            peidUser = _entryIdFactory.CreateTcIwEntryId(_userProvider.GetCurrentUser().UserId).ToInterop();
        }

        /// <summary>
        /// Dismissing a dialog has no effect here.
        /// </summary>
        public void OnDismissDialog(IWENTRYID eidEntry, DISMISS_DLG_FLAGS DlgFlags, string bstrDisplayName, string bstrDescription)
        {
        }

        public void RequestServerTime(uint dwReserved1, IntPtr pSystemTime, IntPtr pLocalTime, IntPtr pTzi)
        {
            throw new NotImplementedException();
        }

        public void SetActiveDialoghWnd(uint ulhWndDialog, out uint pulhWndDialogPrevious)
        {
            throw new NotImplementedException();
        }

        public void ValidateNameUI(uint ulWnd, IWENTRYID eidAction, ref string strActionName, out int lpbValid)
        {
            // Every proposed name is accepted, and strActionName is left as passed.
            lpbValid = 1;
        }
    }
}
