/*
 * Acts as the managed host that native step-configuration components call back into while a task
 * step is being configured. It answers their queries about the task, its steps and variables, the
 * server, the user and the stores. Most answers come from the owning ContainerTask or from the
 * session returned by AuthService. Arrays handed to native code are allocated in CoTaskMem and
 * written through caller-supplied pointer slots. BeginConfig sets APConfig and EndConfig or
 * OnDismissDialog clears it; GetParamInfo, ValidateNameUI and OnDismissDialog read APConfig, so
 * they rely on a configuration being in progress.
 */
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Model.Temp;
using BPAClientServices.ViewModelBase.Services;
using IWTYPESLib;
using Internal = FennoRen.Bpa.BpaApi.Internal;
using BPAClientServices.Model.Containers.Script;

namespace BPAClientServices.Model.Containers
{
    /// <summary>
    /// Implements three client callback interfaces in one object, so a single instance is bound to
    /// one ContainerTask and one object selector.
    /// </summary>
    class APConfigCallback : IAPConfigCallback2_Client, IConfigMessageBox_Client, ITaskEventEnumerator_Client
    {
        /// <summary>
        /// COM HRESULT for "not implemented"; the unimplemented callbacks throw a COMException
        /// carrying it, so native callers receive that code.
        /// </summary>
        const int E_NOTIMPL = unchecked((int)0x80004001);
        /// <summary>
        /// Chunk identifiers read from each agent's stored chunk set in EnumAgents: the event
        /// provider GUID, the computer name and the instance name.
        /// </summary>
        const int ChunkEventProviderId = 0x45434944;
        const int ChunkComputerName = 0x434F4D50;
        const int ChunkInstanceName = 0x4E414D45;

        readonly ContainerTask _task;
        IObjectSelector2_Client _browser;
        /// <summary>
        /// Static, so the repository store obtained by the first GetRepositoryStore call is shared
        /// by every instance and reused afterwards.
        /// </summary>
        static IStoreMain _storerep;

        /// <summary>
        /// Win32 SetActiveWindow, used by ActivateTaskWindow to bring the task window forward after
        /// a dialog closes.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetActiveWindow(uint hWnd);

        public APConfigCallback(ContainerTask task, IObjectSelector2_Client browser)
        {
            _task = task;
            _browser = browser;
            // The browser is initialised with a new ObjectSelectorHost here, before any caller can
            // fetch it through GetObjectSelectorObject.
            _browser.Init(new ObjectSelectorHost(), 0);
        }

        /// <summary>
        /// The step being configured; it is non-null only between a successful BeginConfig and the
        /// following EndConfig or OnDismissDialog.
        /// </summary>
        public LegacyToolStepConfig APConfig { get; private set; }

        public void CreateThisStepMethodObjects(out uint pdwObjectCount, IntPtr prgpMethodNodes)
        {
            var methods = ThisStep.Methods;
            unsafe
            {
                // The unmanaged array built by Allocate is stored in the caller's pointer slot,
                // and the method count is reported alongside it.
                var src = (IntPtr*)prgpMethodNodes;
                *src = ThisStepMethodsExtensions.Allocate(methods);
            }
            pdwObjectCount = (uint)methods.Count;
        }

        public void EnableMainWnd(int bEnable, uint dwFlags)
        {
        }

        public static void GetAPDRootData(FennoRen.Bpa.BpaApi.IInternalBpaSession session, Guid guidGlobal, out IWENTRYID lpeid, IntPtr lpcbData, IntPtr lppData)
        {
            APDRoot.Get(session, guidGlobal, out lpeid, lpcbData, lppData);
        }

        public void GetActionMethodIconResource(uint dwResId, out uint pdwhIcon) => throw new COMException("Not implemented", E_NOTIMPL);

        public void GetActionName(IWENTRYID eidAction, out string pbstrActionName)
        {
            IToolStepConfig step;
            // When the active step config carries a default EntryID, that active step supplies the
            // name; otherwise the step is found by entry ID, and First throws if none matches.
            if (_task.ActiveApConfig.APIID == new BPAClientServices.Model.EntryID())
            {
                step = _task.ActiveApConfig;
            }
            else
            {
                step = _task.TaskSteps.First(s => s.APIID == (EntryID)eidAction);
            }
            pbstrActionName = step.DisplayName;
        }

        public void GetActionPropIcon(ushort vt, out uint lpdwhIcon)
        {
            // The variant type code itself is returned as the icon handle.
            lpdwhIcon = vt;
        }

        public void GetActiveDialoghWnd(out uint pulhWndDialog) => throw new COMException("Not implemented", E_NOTIMPL);

        public void GetClientConnector(out IClientConnector ppClientConnector)
        {
            ppClientConnector = (IClientConnector)((FennoRen.Bpa.BpaApi.IInternalBpaSession)AuthService.Instance.GetSession()).InternalServices.ClientConnector;
        }

        public void GetFolderName(out string pbstr)
        {
            pbstr = _task.GetFolderName();
        }

        public void GetGlobalOptionsData(out uint pcbData, IntPtr ppbData) => throw new COMException("Not implemented", E_NOTIMPL);

        public void GetOEMString(string bstrType, out string pbstrVal
        )
        {
            // Only the ProductName type is answered; any other type raises NotSupportedException.
            if (bstrType == "ProductName")
            {
                pbstrVal = OemService.Instance.ClientName;
            }
            else
            {
                throw new NotSupportedException("OEM Type not supported");
            }
        }

        /// <summary>
        /// Exception with a fixed HResult, thrown by GetProviderUnk when no history step matches
        /// the requested entry ID.
        /// </summary>
        class APCC_E_ACTIONNOTFOUND_Exception : Exception
        {
            public APCC_E_ACTIONNOTFOUND_Exception()
            {
                HResult = unchecked((int)0x800403F0);
            }
        }

        public void GetObjectSelectorObject(out IObjectSelector2_Client pObjectSelector)
        {
            pObjectSelector = _browser;
        }

        public void GetParamInfo(out uint lpdwCount, IntPtr ppParamInfo
        )
        {
            APConfig.GetParamInfo(out lpdwCount, ppParamInfo);
        }

        public unsafe void GetProviderUnk(IWENTRYID eidEntry, Guid iid, IntPtr ppUnk)
        {
            // A null history lookup is turned into the action-not-found exception before any COM
            // call is made.
            var step = (LegacyToolStepConfig)_task.GetHistoryStep(eidEntry);
            if (step == null)
            {
                throw new APCC_E_ACTIONNOTFOUND_Exception();
            }

            var pUnk = IntPtr.Zero;
            var hr = 0;
            // QueryInterface on the step's native object runs on the UI dispatcher thread, and its
            // HRESULT and pointer come back through the captured locals.
            Application.Current.Dispatcher.Invoke(() =>
            {
                hr = Marshal.QueryInterface(step._native.IUnknown, ref iid, out pUnk);
            });

            // A non-zero HRESULT is rethrown as a COMException; on success the interface pointer
            // is written into the caller's slot.
            if (hr != 0)
            {
                throw new COMException("Unable to obtain COM interface", hr);
            }

            *(IntPtr*)ppUnk.ToPointer() = pUnk;
        }

        public void GetRepositoryStore(out IStoreMain ppReposStore)
        {
            // The first call caches the session's repository store in the static field, and later
            // calls from any instance return that cached store.
            if (_storerep == null)
            {
                var session = (FennoRen.Bpa.BpaApi.IInternalBpaSession)AuthService.Instance.GetSession();
                ppReposStore = (IStoreMain)session.InternalServices.RepositoryStore;
                _storerep = ppReposStore;
            }
            else
            {
                ppReposStore = _storerep;
            }
        }

        public void GetServerName(out string pbstr)
        {
            var session = (FennoRen.Bpa.BpaApi.IInternalBpaSession)AuthService.Instance.GetSession();
            pbstr = session.ServerStatus.GetServerMachineName();
        }

        public bool BeginConfig(LegacyToolStepConfig config)
        {
            // Refuses a second configuration while one is in progress, returning false so the
            // caller knows APConfig was not replaced.
            if (APConfig != null) return false;
            APConfig = config;
            return true;
        }

        public void EndConfig()
        {
            APConfig = null;
        }

        public unsafe void GetStandardActionProps(string bstrActionName, IWENTRYID eidAction, uint dwStartCustomPropCount, uint dwEndCustomPropCount, out uint lpdwNumPropEntries, IntPtr ppParam, out uint lpdwNumStandardProps)
        {
            // Builds the standard parameter list and passes it through WithCustom with the start
            // and end custom counts, then materialises it.
            var list = StandardActionParameters.Create(bstrActionName, eidAction).WithCustom((int)dwStartCustomPropCount, (int)dwEndCustomPropCount).ToList();

            // The array is allocated only when the caller supplied a destination pointer; both
            // counts are reported either way.
            if (ppParam != IntPtr.Zero)
            {
                *(IntPtr*)ppParam = list.Allocate();
            }

            // The standard count is the list size minus both custom counts; for example, 15
            // entries with start 2 and end 1 gives 15 - 3 = 12 standard props.
            var customextraValueCount = (int)dwStartCustomPropCount + (int)dwEndCustomPropCount;
            lpdwNumStandardProps = (uint)list.Count - (uint)customextraValueCount;

            lpdwNumPropEntries = (uint)list.Count;
        }

        public void GetTaskID(out uint pdwID)
        {
            pdwID = _task.ApiTask.EntryId.Id;
        }

        public void GetTaskName(out string pbstr)
        {
            pbstr = _task.DisplayName;
        }

        /// <summary>
        /// Managed mirror of the native task-variable descriptor; ByValTStr fields are fixed-size
        /// inline character buffers, so Marshal.SizeOf gives the stride of the array built by
        /// GetTaskItems.
        /// </summary>
        internal struct TASKVARIABLELEGACY
        {
            /// <summary>
            /// Filled by GetTaskItems with the structure's own marshalled size.
            /// </summary>
            public uint cbStruct;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szDescription;

            public _TASKVARIABLECATEGORY category;

            public _TASKVARIABLETYPE type;

            public _TASKPARAMFLAGS flags;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szValue;

            public bool bPersisted;

            public Guid guidInstance;

            public Guid guidStructVarType;

            public _TASKVARIABLEOPTIONS Options;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string szReserved;

            public uint dwReserved2;
            public uint dwReserved3;
            public uint dwReserved4;
        }

        /// <summary>
        /// Packs the given items into one contiguous CoTaskMem block of TASKVARIABLELEGACY entries
        /// and stores its address through pprgParams; each item is cast to SystemVariableItem.
        /// </summary>
        public void GetTaskItems(out uint pdwCount, IntPtr pprgParams, IEnumerable<ISystemItem> sysItems)
        {
            // Maps one variable: a non-local scope counts as persisted, IsParameter selects the
            // parameter category, and the type and flags are cast directly from the variable's own
            // values.
            TASKVARIABLELEGACY CreateVarDesc(SystemVariableItem var)
            {
                return new TASKVARIABLELEGACY
                {
                    cbStruct = (uint)Marshal.SizeOf(typeof(TASKVARIABLELEGACY)),
                    bPersisted = var.Scope != SystemVariableScope.Local,
                    category = var.IsParameter ? _TASKVARIABLECATEGORY.TASKVARIABLECATEGORY_PARAM : _TASKVARIABLECATEGORY.TASKVARIABLECATEGORY_VARIABLE,
                    type = (_TASKVARIABLETYPE)var.VarType,
                    szName = var.DisplayName,
                    guidStructVarType = var.CustomVariableType,
                    flags = (_TASKPARAMFLAGS)var.ParamType
                };
            }

            //Marshal variables directly to unmanaged.
            var vars = sysItems;
            // The block size is element size times item count; with 3 items, three descriptors sit
            // back to back and the cursor advances one element size after each write.
            var vlist = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(TASKVARIABLELEGACY)) * vars.Count());
            var vdest = vlist;
            foreach (var var in vars)
            {
                // fDeleteOld is false because the destination is freshly allocated and holds no
                // earlier structure.
                Marshal.StructureToPtr(CreateVarDesc((SystemVariableItem)var), vdest, false);
                vdest += Marshal.SizeOf(typeof(TASKVARIABLELEGACY));
            }

            unsafe
            {
                var src = (IntPtr*)pprgParams;
                *src = vlist;
            }

            // The count comes from enumerating the sequence again.
            pdwCount = (uint)vars.Count();
        }

        public void GetTaskParameters(out uint pdwCount, IntPtr pprgParams)
        {
            // Only task items flagged as parameters are passed on.
            GetTaskItems(out pdwCount, pprgParams, _task.Variables.ChildItems.Where(v => (v as SystemVariableTaskItem).IsParameter));
        }

        public void GetTaskVariables(out uint pdwCount, IntPtr pprgParams)
        {
            // Task-local items come first, followed by global variables.
            var vars = _task.Variables.ChildItems.Concat(_task.GetGlobalVariables());
            GetTaskItems(out pdwCount, pprgParams, vars);
        }

        public void GetUserEntryID(out IWENTRYID peidUser)
        {
            var user = AuthService.ConnectedUser;
            // The connected user's entry ID fields are copied into the native entry-ID structure.
            peidUser = new IWENTRYID
            {
                etEntryType = (ENTRYTYPE)user.EntryId.Scope,
                dwSeqID = user.EntryId.Id,
                guidEntryType = user.EntryId.Type
            };
        }

        public void OnDismissDialog(IWENTRYID eidEntry, DISMISS_DLG_FLAGS DlgFlags, string bstrDisplayName, string bstrDescription)
        {
            // Runs on the UI dispatcher: OK updates the step and reports it saved, any other flag
            // reports it cancelled; then the close command runs and APConfig is cleared so
            // BeginConfig accepts the next step.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (DlgFlags == DISMISS_DLG_FLAGS.DISMISS_DLG_OK)
                {
                    APConfig.UpdateStep();
                    _task.OnStepConfigSaved(APConfig);
                }
                else
                {
                    _task.OnStepConfigCancelled(APConfig);
                }
                APConfig.CmdClose?.Execute(null);
                APConfig = null;

                // Un-disabling the task window will cause it to come to the front, so this function must activate the task
                // window (after un-disabling or not) to prevent the Launch Page from appearing above the task window.
                ActivateTaskWindow();
            });
        }

        /// <summary>
        /// Takes the handle from GetTaskWnd, which is 0 when the task has no display-id delegate,
        /// and activates that window.
        /// </summary>
        void ActivateTaskWindow()
        {
            uint wnd = 0;
            GetTaskWnd(ref wnd);
            SetActiveWindow(wnd);
        }

        public void RequestServerTime(uint dwReserved1, IntPtr pSystemTime, IntPtr pLocalTime, IntPtr pTzi
        )
        {
            var session = (FennoRen.Bpa.BpaApi.IInternalBpaSession)AuthService.Instance.GetSession();
            var serverTime = session.ServerStatus.RequestServerTime();

            // Both times are converted to FILETIME values, and each is written as a 64-bit value
            // only when its pointer is non-null; pTzi is not written.
            var systime = serverTime.UtcTime.ToFileTime();
            var localtime = serverTime.LocalTime.ToFileTime();
            unsafe
            {
                long* dest;

                if (pSystemTime != IntPtr.Zero)
                {
                    dest = (long*)pSystemTime.ToPointer();
                    *dest = systime;
                }

                if (pLocalTime != IntPtr.Zero)
                {
                    dest = (long*)pLocalTime.ToPointer();
                    *dest = localtime;
                }
            }
        }

        public void SetActiveDialoghWnd(uint ulhWndDialog, out uint pulhWndDialogPrevious) => throw new COMException("Not implemented", E_NOTIMPL);

        /// <summary>
        /// Checks the name in order: empty, containing a backslash or double quote, longer than 127
        /// characters, then duplicated; the first failing rule sets lpbValid to 0 and picks the
        /// message.
        /// </summary>
        public void ValidateNameUI(uint ulWnd, IWENTRYID eidAction, ref string strActionName, out int lpbValid)
        {
            {
                var stepname = strActionName;

                var sErr = string.Empty;
                lpbValid = 1;

                if (string.IsNullOrEmpty(stepname))
                {
                    sErr = "Step name must be provided." ;
                    lpbValid = 0;
                }
                else if (stepname.Contains("\\") || stepname.Contains("\""))
                {
                    sErr = "Invalid character in Step name.";
                    lpbValid = 0;
                }
                else if (stepname.Length > 127)
                {
                    sErr = "Name specified is too long.";
                    lpbValid = 0;
                }
                else
                {
                    // Second, check for duplicate action names within the current task.
                    var currtask = _task;
                    // A duplicate is another step, with a different entry ID, whose name matches
                    // ignoring case under the current culture, so keeping a step's own name stays
                    // valid.
                    var dupFound = currtask.TaskSteps.FirstOrDefault(s => s.APIID != (EntryID)eidAction && s.DisplayName.Equals(stepname, StringComparison.CurrentCultureIgnoreCase));
                    lpbValid = dupFound == null ? 1 : 0;
                    sErr = lpbValid == 0 ? "There is already another Step with the same name." : string.Empty;
                }

                // The warning caption joins the main window title with the configured step's tool
                // name, so APConfig must be set while validation runs.
                if (lpbValid == 0)
                {
                    //show error
                    BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - " + APConfig.ToolName, sErr, MessageBoxButton.OK);
                }
            }
        }

        public void GetTaskWnd(ref uint pulWnd)
        {
            // Uses the task's display-id delegate when present, otherwise 0.
            pulWnd = (uint)(_task.GetDisplayId?.Invoke() ?? 0);
        }

        /// <summary>
        /// Delegates to the static GetAPDRootData with the current session.
        /// </summary>
        public void GetAPDRoot(Guid guidGlobal, out IWENTRYID lpeid, IntPtr lpcbData, IntPtr lppData)
        {
            var session = (FennoRen.Bpa.BpaApi.IInternalBpaSession)AuthService.Instance.GetSession();
            GetAPDRootData(session, guidGlobal, out lpeid, lpcbData, lppData);
        }

        public void GetStore(int storetype, out IStoreMain store)
        {
            var session = (FennoRen.Bpa.BpaApi.IInternalBpaSession)AuthService.Instance.GetSession();
            store = (IStoreMain)session.InternalServices.ConfigStore;
        }

        /// <summary>
        /// Reads agent entries from the config store and keeps only those whose event-provider
        /// chunk equals guidEvProv. It returns them as a CoTaskMem AGENTINFO array through
        /// pprgAgentInfo, with the kept count in pdwAgentCount.
        /// </summary>
        public unsafe void EnumAgents(Guid guidEvProv, out uint pdwAgentCount, IntPtr pprgAgentInfo)
        {
            pdwAgentCount = 0;
            var session = (FennoRen.Bpa.BpaApi.IInternalBpaSession)AuthService.Instance.GetSession();
            var configstore = (IStoreMain)session.InternalServices.ConfigStore;
            var item = new IWENTRYID { etEntryType = 0, guidEntryType = Guid.Empty, dwSeqID = 0 };
            var type = ENTRYTYPE.ENTRYTYPE_Agent;
            var guid = new Guid("fcde15ac-f8ad-4925-9804-0c781571232c");
            uint c;
            IntPtr entryPtr = IntPtr.Zero;
            // The store writes the address of its _STOREENTRY array into entryPtr through x, and
            // the entry count into c.
            var x = new IntPtr(&entryPtr);
            configstore.OpenChildrenByParent(item, ref type, ref guid, out c, x);

            if (c > 0)
            {
                // The buffer is sized for all c entries, but only matching entries are written, so
                // count can be smaller than the capacity.
                var buffer = Marshal.AllocCoTaskMem((int)(Marshal.SizeOf(typeof(AGENTINFO)) * c));
                var src = entryPtr;
                var dest = buffer;
                uint count = 0;
                for (uint i = 0; i < c; i++)
                {
                    var storeEntry = Marshal.PtrToStructure<_STOREENTRY>(src);

                    // Each entry's data bytes are copied into managed memory and parsed as a chunk
                    // set to read its provider GUID.
                    var managedArray2 = new byte[storeEntry.cbData];
                    Marshal.Copy(storeEntry.pData, managedArray2, 0, (int)storeEntry.cbData);
                    var store_chunks = session.InternalServices.CreateChunksSetFromBytes(managedArray2);
                    var guidEvProv2 = new Guid(store_chunks.GetChunk(ChunkEventProviderId));
                    if (guidEvProv2 == guidEvProv) //only list for given provider
                    {
                        //Fill in the other fields and pass count back
                        var agentInfo = Marshal.PtrToStructure<AGENTINFO>(dest);
                        // The structure read from the unwritten buffer supplies its fixed-size
                        // name arrays, which are cleared so bytes past a copied name are zero.
                        ZeroArray(agentInfo.szComputerName);
                        ZeroArray(agentInfo.szEPAInstanceName);

                        agentInfo.eidAgent = storeEntry.eidEntry;
                        agentInfo.guidEvProv = guidEvProv2;

                        if (store_chunks.IsChunkPresent(ChunkComputerName))
                        {
                            var chunk = store_chunks.GetChunk(ChunkComputerName);
                            // Name bytes are reinterpreted as signed bytes and copied into the
                            // start of the fixed array.
                            Array.ConvertAll(chunk, b => unchecked((sbyte)b)).CopyTo(agentInfo.szComputerName, 0);
                        }
                        if (store_chunks.IsChunkPresent(ChunkInstanceName))
                        {
                            var chunk_inst = store_chunks.GetChunk(ChunkInstanceName);
                            Array.ConvertAll(chunk_inst, b => unchecked((sbyte)b)).CopyTo(agentInfo.szEPAInstanceName, 0);
                        }

                        Marshal.StructureToPtr(agentInfo, dest, false);
                        dest += Marshal.SizeOf(typeof(AGENTINFO));
                        count++;

                    }
                    // The source cursor advances and the entry's data block is freed for every
                    // entry, matched or not.
                    src += Marshal.SizeOf(typeof(_STOREENTRY));

                    if (storeEntry.pData != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(storeEntry.pData);
                    }
                }
                pdwAgentCount = count;

                // Without a destination pointer the buffer is freed instead of returned; the
                // store's entry array is freed afterwards when non-null.
                if (buffer != IntPtr.Zero)
                {
                    if (pprgAgentInfo != IntPtr.Zero)
                    {
                        var dest3 = (byte**)pprgAgentInfo.ToPointer();
                        *dest3 = (byte*)buffer.ToPointer();
                    }
                    else
                    {
                        Marshal.FreeCoTaskMem(buffer);
                    }
                }

                if (entryPtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(entryPtr);
                }

            }
        }

        /// <summary>
        /// Clears an array in place; used on the AGENTINFO name buffers before names are copied in.
        /// </summary>
        internal static void ZeroArray(sbyte[] array)
        {
            for (var i = 0; i < array.Length; i++)
            {
                array[i] = 0;
            }
        }

        /// <summary>
        /// The button bits of dwType give the button enum and its icon bits the image enum; the
        /// box is owned by the caller's hWnd.
        /// </summary>
        int IConfigMessageBox_Client.Show(uint hWnd, string strText, string strCaption, uint dwType)
        {
            var result = BpaMessageBox.ShowWindow(strCaption, strText, string.Empty, (MessageBoxButton)(dwType & 0x0F), (MessageBoxImage)(dwType & 0xF0), MessageBoxResult.OK, window =>
            {
                var helper = new System.Windows.Interop.WindowInteropHelper(window);
                helper.Owner = new IntPtr(hWnd);
            });

            // The MessageBoxResult value is returned to the native caller as an int.
            return (int)result;
        }

        public void EnumTaskEvents(out uint lpdwEventCount, out IWENTRYID[] pprgEventEntries)
        {
            // Only steps whose entry IDs are event IDs are returned, in task-step order, each
            // converted to the native entry-ID structure.
            var eidEvents = _task.TaskSteps.Select(s => (EntryID)s.APIID).Where(i => i.IsEvent).ToList();
            lpdwEventCount = (uint)eidEvents.Count;
            pprgEventEntries = eidEvents.Select(i => new IWENTRYID { dwSeqID = i.Id, guidEntryType = i.Type, etEntryType = (ENTRYTYPE)i.Scope }).ToArray();
        }
    }
}
