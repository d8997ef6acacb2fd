/*
 * Wraps a native tool configuration object, either an action provider (IAPConfig2) or an event
 * provider (IEVPConfig), so it can act as the configuration of one task step. The constructor
 * builds native entry ids, creates a database step when none is given, and imports stored chunk
 * data. It then creates and initialises the native object on the UI dispatcher, either as a new
 * step or from the stored bytes. InnerConfigure opens the native configuration UI and forwards
 * keyboard messages to it while the UI is open. UpdateStep pulls the native bytes back into the
 * step, and Save writes the name and description to both sides. If the step is deleted while the
 * UI is open, disposal waits until the UI returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Exceptions;
using BPAClientServices.Helpers;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.Model.Containers;
using BPAClientServices.Scopes.Users;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.Wrappers;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Internal;
using IWTYPESLib;
using MessageBoxResult = System.Windows.MessageBoxResult;
using UserRoles = BPAClientServices.Scopes.Users.UserRoles;

namespace BPAClientServices.Model
{
	/// <summary>
	/// Init, data load, new-step setup, data read-back and accelerator handling all check APConfig
	/// first and use EVPConfig only when it is null. The class also serves as an object selector
	/// node for its own step.
	/// </summary>
	public class LegacyToolStepConfig
        : ToolStepConfig
        , Interfaces.CompatibilityLayer.IObjectSelectorProvider_Client
        , IDisposable
        , ILegacyToolStepConfig
    {
        private readonly IInternalServices _services;
        /// <summary>
        /// One shared "..." node list, returned by RebuildBrowserNodes when loadBrowserNodes is
        /// false, instead of asking the native object for nodes.
        /// </summary>
        private static readonly List<BrowserNode> BrowserNodesPlaceholder = new List<BrowserNode>() { new BrowserNode("...", null) };

        private readonly LegacyToolStepPreview _stepViewPreviewModel;
        public override IStepPreview StepPreviewModel => _stepViewPreviewModel;
        /// <summary>
        /// Set only at the end of InitStep; InnerConfigureImpl returns without showing any UI while
        /// this is false.
        /// </summary>
        private bool _initialised = false;
        private readonly IToolModule _toolModule;
        private Action _globalConfigChanged;
        private Action _onChanged;

        //Need to delay dispose because there is an entry in the native code which is referenced by every object that gets dropped from the treeview
        //in the future this *could* be changed to call OnDelete on every item after pressing save but in the meantime this is safer
        private bool _delayDispose;
        /// <summary>
        /// Set by OnStepDeleted while _delayDispose is true; InnerConfigure then disposes once the
        /// configuration UI has returned.
        /// </summary>
        private bool _dispose;
        /// <summary>
        /// Counts calls to RebuildBrowserNodes that are running at once, so that only the outermost
        /// call replaces _browsernodes.
        /// </summary>
        private int _rebuildingNodes = 0;
        /// <summary>
        /// Internal so OnDuplicated can reach the duplicate's native object. ReloadGlobalConfig
        /// replaces it, and Dispose(true) sets it to null.
        /// </summary>
        internal NativeConfigWrapper _native;
        private bool _disposedValue;
        public LegacyToolStepConfig( string name, ContainerTask task, IStepEditor step, ITaskEditor taskEditor, IToolModule toolModule, IToolModuleBase toolModuleBase, Action globalConfigChanged, Action onChanged, IBpaSession session, IApplicationWrapper applicationWrapper)
            : base(session, task, step, toolModuleBase, name)
        {
            _globalConfigChanged = globalConfigChanged;
            _onChanged = onChanged;
            // obtain internal service references.
            _services = ((IInternalBpaSession)session).InternalServices;
            _toolModule = toolModule;

            {
                // The API entry id is copied field by field into the native IWENTRYID struct, with
                // its scope cast to ENTRYTYPE.
                var task_entry_id = _task.ApiTask.EntryId;
                TaskEntryId = new IWENTRYID()
                {
                    dwSeqID = task_entry_id.Id,
                    etEntryType = (ENTRYTYPE)task_entry_id.Scope,
                    guidEntryType = task_entry_id.Type
                };
            }
            {
                var user_entry_id = _session.CurrentUser.NativeUser.EntryId;
                UserEntryId = new IWENTRYID()
                {
                    dwSeqID = user_entry_id.Id,
                    etEntryType = (ENTRYTYPE)user_entry_id.Scope,
                    guidEntryType = user_entry_id.Type
                };
            }

            _stepViewPreviewModel = new LegacyToolStepPreview(this);

            // create a new db step instance if this was constructed without an existing entry.
            var createdStep = _step == null;
            if (createdStep)
            {
                // First throws if no registered step type has this module's ConfigGuid, so no step
                // is added in that case.
                var sType = _session.Steps.Types.First(t => t.Type == toolModule.ConfigGuid);
                // A fresh GUID string serves as the new step's name until the user names it.
                _step = taskEditor.AddNewStep(Guid.NewGuid().ToString(), sType);
            }

            try
            {
                StepEntryId = new IWENTRYID
                {
                    dwSeqID = _step.EntryId.Id,
                    etEntryType = (ENTRYTYPE)_step.EntryId.Scope,
                    guidEntryType = _step.EntryId.Type
                };

                // A new step has no stored data, so data is null. InitStep then takes the
                // NewProvider path, and SetProviderData never receives null.
                byte[] data = _isnewstep ? null : _services.ChunksSetExporter.Import(_step.ExportData(), _step.EntryId.Scope, _step.EntryId.Type).GetChunkData();
                
                // Invoke runs InitInternal synchronously, so its exceptions reach the catch below
                // and the step created here is removed.
                applicationWrapper.Dispatcher?.Invoke(() => InitInternal(data));
            }
            catch
            {
                // if we've created a step but then failed at some point, we delete the step that we've created.
                if (createdStep)
                {
                    taskEditor.DeleteStep(_step);
                }
                throw;
            }
        }

        private void InitInternal(byte[] data)
        {
            // Throws unless called on the application's UI thread, where the native objects must
            // live.
            Application.Current.Dispatcher.VerifyAccess();
            try
            {
                _native = new NativeConfigWrapper(() => _toolModule.CreateConfig());
                InitStep(data);
            }
            catch (COMException ex) when (ex.HResult == unchecked((int)0x800403A1))
            {
                throw new OperationCanceledException();
            }
        }

        public override IReadOnlyCollection<BrowserNode> BrowserNodes
        {
            get
            {
                // Built lazily. If the native object has no object selector provider, the field
                // stays null and the getter returns null.
                if (_browsernodes == null)
                {
                    var provider = GetObjectSelectorProvider();
                    if( provider != null)
                    {
                        // The provider gets the task browser pointer before any nodes are read
                        // from it.
                        provider.SetObjSelPtr(_task.Browser);
                        RebuildBrowserNodes();
                    }
                }
                return _browsernodes;
            }
        }

        public override void UpdateNode(Interfaces.CompatibilityLayer.IObjectSelectorProvider_Client pProvider, bool bRebuildChildren)
        {
            bool IsThisStepNodeUpdate() => GetObjectSelectorProvider() == pProvider;
            // A full rebuild happens when children must change or when the update came from some
            // other provider. An update of this step's own node only refreshes the name.
            if (bRebuildChildren || !IsThisStepNodeUpdate())
            {
                if (RebuildBrowserNodes())
                {
                    OnPropertyChanged(nameof(BrowserNodes));
                }
            }
            else
            {
                pProvider.GetNodeName(out var name);

                // An empty or null native name keeps the current DisplayName.
                if (!string.IsNullOrEmpty(name))
                {
                    DisplayName = name;
                }
                OnPropertyChanged(nameof(BrowserNodes));
            }
        }

        private bool RebuildBrowserNodes()
        {
            try
            {
                // Example: the outer call moves the count from 0 to 1 and rebuilds. A nested call
                // moves it from 1 to 2 and returns false without touching the nodes, and its
                // finally brings the count back to 1.
                if (Interlocked.Increment(ref _rebuildingNodes) == 1)
                {
                    // Each child provider the native object creates is handed the task browser
                    // pointer as it is built.
                    _browsernodes = loadBrowserNodes ? _native.GetBrowserNodes(p => { p.SetObjSelPtr(_task.Browser); }) : BrowserNodesPlaceholder;
                    return true;
                }
            }
            finally
            {
                // Runs on every path, including a failed GetBrowserNodes, so the counter cannot
                // stay raised.
                Interlocked.Decrement(ref _rebuildingNodes);
            }
            return false;
        }

        public override IList<ParameterInfo> Parameters
        {
            get
            {
                // Works only on the UI thread. When there is no dispatcher, the check is skipped.
                Application.Current.Dispatcher?.VerifyAccess();
                var parameters = new List<ParameterInfo>();
                unsafe
                {
                    var ppParamInfo = IntPtr.Zero;
                    uint lpdwCount = 0;
                    // The native side stores a CoTaskMem array address in ppParamInfo and sets the
                    // count. If APConfig is null, the count stays 0 and the list comes back empty.
                    _native.APConfig?.GetOutParamInfo(out lpdwCount, (IntPtr)(&ppParamInfo));

                    var manNamePtr = ppParamInfo;
                    for (int i = 0; i < lpdwCount; i++)
                    {
                        // The array is read by struct size; for example, a count of 3 reads at
                        // offsets 0, size and 2×size.
                        var structInfo = (ParameterInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(manNamePtr, typeof(ParameterInfo));
                        manNamePtr += System.Runtime.InteropServices.Marshal.SizeOf(typeof(ParameterInfo));
                        parameters.Add(structInfo);
                    }
                    // The native array is freed once, after every struct has been copied into
                    // managed memory.
                    if (ppParamInfo != IntPtr.Zero) System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ppParamInfo);
                }
                
                return parameters;
            }
        }

        public object StepIcon => _toolModule.StepToolIcon;

        /// <summary>
        /// Passes the caller's out-pointer straight through, so the caller handles and frees
        /// whatever the native side allocates.
        /// </summary>
        internal void GetParamInfo(out uint lpdwCount, IntPtr ppParamInfo)
        {
            _native.APConfig.GetOutParamInfo(out lpdwCount, ppParamInfo);
        }

        /// <summary>
        /// InitProvider must run before NewProvider or SetProviderData, because both rely on the
        /// provider already having its stores and callback.
        /// </summary>
        private void InitStep(byte[] data)
        {
            var ap = _native.APConfig;
            var ep = _native.EVPConfig;

            InitProvider(ap, ep);
            if (_isnewstep)
            {
                NewProvider(ap, ep);
            }
            else
            {
                SetProviderData(data, ap, ep);
            }

            _initialised = true;
        }

        private void SetProviderData(byte[] data, IAPConfig2 ap, IEVPConfig ep)
        {
            // The bytes are copied into CoTaskMem and freed in finally, so the pointer is valid
            // only for the duration of the native call.
            var ppbData = AllocateNativeData(data);
            try
            {
                if (ap != null)
                {
                    ap.SetActionData(TaskEntryId, StepEntryId, (uint)data.Length, ppbData);
                }
                else if (ep != null)
                {
                    ep.SetEventData(TaskEntryId, StepEntryId, (uint)data.Length, ppbData);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(ppbData);
            }
        }

        private IWENTRYID TaskEntryId { get; }
        private IWENTRYID StepEntryId { get; }

        /// <summary>
        /// checks whether any connections are present for this tool
        /// </summary>
        /// <returns></returns>
        private bool ConnectionExists()
        {
            // For each provider info whose config CLSID matches this module's substituted
            // ConfigGuid, the query checks whether any connection XML exists for that provider's
            // global CLSID.
            var connections = from connection in _session.ToolConnectionXmls.ConnectionXmlProviderInfos
                              where connection.RelatedProviderConfigCLSID == ConnectionsHelper.Substitute(this.ToolModule.ConfigGuid)
                              select new { connection, providerGlobalUids = connection.RelatedProviderGlobalCLSID.ToString() } into a
                              select _session.ToolConnectionXmls.All(a.providerGlobalUids) into connectionXmlCollection
                              select connectionXmlCollection.Any();
            // Only the first matching provider's answer counts; with no matching provider, the
            // result is false.
            var result = connections.FirstOrDefault();
            return result;
        }

        /// <summary>
        /// checks whether a connection is needed for this tool
        /// </summary>
        /// <returns></returns>
        private bool ConnectionNeeded()
        {
            // True as soon as any provider info refers to this module's config, whether or not
            // connections exist yet.
            var connections = from connection in _session.ToolConnectionXmls.ConnectionXmlProviderInfos
                              where connection.RelatedProviderConfigCLSID == ConnectionsHelper.Substitute(this.ToolModule.ConfigGuid)
                              select true;
            return connections.Any();
        }

        /// <summary>
        /// Returns true when nothing needs doing: the user is not a tool administrator, there is no
        /// module, no connection is needed, or one already exists. Otherwise it asks the user, and
        /// Yes opens the global configuration and checks again. The result is false when the user
        /// declines or no connection exists afterwards. dirtyCb runs only when a connection now
        /// exists.
        /// </summary>
        protected bool SetupGlobalIfNeeded(Action dirtyCb)
        {
            bool isUserAdmin = _session.CheckSecurity(UserRoles.ToolAdministrator.Desc());

            if (!isUserAdmin)
                return true;

            if (this.ToolModule == null)
                return true;

            // Only test connections if they are relevant for this tool
            if (!ConnectionNeeded())
                return true;

            bool exists = ConnectionExists();

            if (exists)
                return true;

            uint taskwnd = 0;
            // The task window handle is used as the owner of the message box below.
            _task.ConfigCallback.GetTaskWnd(ref taskwnd);
            // Invoke is synchronous, so any change to exists made inside the dialog flow is seen
            // by the return below.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var dialogResult = BpaMessageBox.Show(ToolName, $"No connections exist. Do you want to create a connection for this tool?",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question, MessageBoxResult.Yes, (Window)HwndSource.FromHwnd(new IntPtr(taskwnd)).RootVisual);

                if (dialogResult == MessageBoxResult.Yes)
                {
                    _module.Configure();
                    exists = ConnectionExists();
                    if (exists)
                        dirtyCb?.Invoke();
                }
            });

            return exists;
        }

        private void NewProvider(IAPConfig2 ap, IEVPConfig ep)
        {
            if (ap != null)
            {
                // A decline throws the HRESULT that InitInternal turns into
                // OperationCanceledException, which also makes the constructor remove the step.
                if (SetupGlobalIfNeeded(null))
                    ap.NewAction(TaskEntryId, StepEntryId, DisplayName, string.Empty, _module.DisplayName);
                else
                    throw new COMException("No connections defined", unchecked((int)0x800403A1));
            }
            else if (ep != null)
            {
                // Event providers are created without the connection check.
                ep.NewEvent(TaskEntryId, StepEntryId, DisplayName, string.Empty, _module.DisplayName);
            }
        }

        private void InitProvider(IAPConfig2 ap, IEVPConfig ep)
        {
            GetMainThreadStores(out var config, out var log);
            if (ap != null)
            {
                ((IAPConfig)ap).Init(config, log, (IAPConfigCallback)_task.ConfigCallback, UserEntryId, 1, IntPtr.Zero, 0);
            }
            else if (ep != null)
            {
                ep.Init(config, log, (IAPConfigCallback)_task.ConfigCallback, UserEntryId, 1, IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// The stores come from the session held by AuthService rather than from _services, and
        /// they are read on the UI thread.
        /// </summary>
        private static void GetMainThreadStores(out IStoreMain config, out IStoreMain log)
        {
            Application.Current.Dispatcher?.VerifyAccess();
            var session = ((IInternalBpaSession)AuthService.Instance.GetSession()).InternalServices;
            config = (IStoreMain)session.ConfigStore;
            log = (IStoreMain)session.LogStore;
        }

        private IWENTRYID UserEntryId { get; }

        /// <summary>
        /// The caller owns the returned block and must free it with FreeCoTaskMem; here it is freed
        /// only when the copy fails.
        /// </summary>
        private static IntPtr AllocateNativeData(byte[] data)
        {
            var ppbData = Marshal.AllocCoTaskMem(data.Length);
            try
            {
                Marshal.Copy(data, 0, ppbData, data.Length);
            }
            catch
            {
                Marshal.FreeCoTaskMem(ppbData);
                throw;
            }
            return ppbData;
        }

        private void OnGlobalConfigChanged()
        {
            _globalConfigChanged?.Invoke();
        }

        public override bool MatchesGlobalConfig(Guid configGuid)
        {
            // The module guid passes through the same Substitute mapping that the connection
            // checks use before it is compared.
            return configGuid == ConnectionsHelper.Substitute(_toolModule.ConfigGuid);
        }
        /// <summary>
        /// The current native data is read before the old object is disposed, because disposal
        /// would lose it. The object is then rebuilt, and the node cache is cleared so the next
        /// BrowserNodes read rebuilds it.
        /// </summary>
        public override void ReloadGlobalConfig()
        {
            Application.Current.Dispatcher.VerifyAccess();
            var data = GetDataFromNativeConfig();
            _native?.Dispose();
            InitInternal(data);
            _browsernodes = null;
            OnPropertyChanged(nameof(BrowserNodes));
        }

        /// <summary>
        /// The bytes are read on the UI thread, then turned into a chunk set and imported into the
        /// step through CallApiAndWait. The name and description are read back because the import
        /// may change them, and Save then pushes them to the native side.
        /// </summary>
        public void UpdateStep()
        {
            Application.Current.Dispatcher?.VerifyAccess();
            var data = GetDataFromNativeConfig();
            WaitForApiCall(() =>
            {
                var chunks = _services.CreateChunksSetFromBytes(data);
                _step.ImportData(_services.ChunksSetExporter.Export(chunks, _step.EntryId.Scope, _step.EntryId.Type), null, false);
                DisplayName = _step.Name;
                Description = _step.Description;
            });
            Save();
            OnPropertyChanged(nameof(APIItemBinding));
        }

        private void WaitForApiCall(Action execute)
        {
            _task.CallApiAndWait(execute);
        }

        protected override void InnerConfigure()
        {
            // Whatever happens in the UI, the finally block carries out a dispose that
            // OnStepDeleted deferred. _dispose is reset even when Dispose throws.
            try
            {
                InnerConfigureImpl();
            }
            finally
            {
                if (_dispose)
                {
                    try
                    {
                        Dispose();
                    }
                    finally
                    {
                        _dispose = false;
                    }
                }
            }
        }

        private void InnerConfigureImpl()
        {
            Application.Current.Dispatcher?.VerifyAccess();
            // The permission check runs before the _initialised check, so a user without rights
            // gets an error even on an uninitialised step.
            if (!_module.CheckActionPermission(_task.CheckActionPermission))
                throw new UIValidationException($@"You do not have the permissions required to edit '{_module.DisplayName}' step.");

            if (!_initialised)
                return;

            var ap = _native.APConfig;
            // Only existing action steps check connections here, because new ones were already
            // checked in NewProvider. A decline reports the step's configuration as cancelled.
            if (ap != null && !_isnewstep)
            {
                if (!SetupGlobalIfNeeded(OnGlobalConfigChanged))
                {
                    _task.OnStepConfigCancelled(this);
                    return;
                }
            }

            // When BeginConfig refuses, the method returns before the message hook is added.
            if (!_task.ConfigCallback.BeginConfig(this))
                return;

            // Keyboard messages go to the native accelerators while the UI is open. The hook is
            // removed in the catch below or by CmdClose.
            ComponentDispatcher.ThreadPreprocessMessage += ComponentDispatcher_ThreadPreprocessMessage;
            try
            {
                Action<uint> showAction = null;
                if (ap != null)
                {
                    var parameters = _task.TaskParameters.ToArray();
                    // The parameter block is freed as soon as SetParamInfo returns, before the UI
                    // is shown, so the native side must not keep the pointer.
                    var taskParameters = parameters.Allocate();
                    try
                    {
                        try
                        {
                            ((IAPConfig)ap).SetParamInfo((uint)parameters.Length, taskParameters);
                        }
                        catch (NotImplementedException) { }

                        showAction = (taskWnd) =>
                        {
                            // The action provider shows its UI first and then refreshes the object
                            // selector; the event provider below does the reverse.
                            ap.ShowConfigUI(taskWnd, _isnewstep? 1: 0, 1, out _);
                            UpdateObjectSelector();
                        };
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(taskParameters);
                    }
                }
                else
                {
                    var ep = _native.EVPConfig;
                    if (ep != null)
                    {
                        showAction = (taskWnd) =>
                        {
                            UpdateObjectSelector();
                            ep.ShowConfigUI(taskWnd, _isnewstep ? 1 : 0, 1, out _);
                        };
                    }
                }

                if (showAction != null)
                {
                    uint taskHandle = 0;
                    _task.ConfigCallback.GetTaskWnd(ref taskHandle);
                    ToolModule.GetRootEntry((IInternalBpaSession)AuthService.Instance.GetSession(), _toolModule.ToolGuid);

                    try
                    {
                        // required for "New..."
                        _delayDispose = true;
                        showAction(taskHandle);
                    }
                    finally
                    {
                        _delayDispose = false;
                    }
                }
            }
            catch (Exception e)
            {
                // On any failure the configuration is ended and the hook removed. These three
                // HRESULTs count as a cancel; every other error is rethrown.
                _task.ConfigCallback.EndConfig();
                ComponentDispatcher.ThreadPreprocessMessage -= ComponentDispatcher_ThreadPreprocessMessage;
                unchecked
                {
                    int code = e.HResult;
                    if (code == (int)0x800403A0 ||
                        code == (int)0x800403A1 ||
                        code == (int)0x800403A2)
                    {
                        _task.OnStepConfigCancelled(this);
                        return;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Each read of the property builds a new command, which opens the global configuration and
        /// then raises the global-change callback.
        /// </summary>
        public override ICommand CmdOpenGlobal => new RelayCommand(() =>
        {
            _module.Configure();
            OnGlobalConfigChanged();
        });

        public override ICommand CmdClose => new RelayCommand<object>(_ =>
        {
            // Closing only removes the accelerator hook.
            ComponentDispatcher.ThreadPreprocessMessage -= ComponentDispatcher_ThreadPreprocessMessage;
        }, _ => true);

        public override ICommand CmdSave => throw new NotSupportedException();

        /// <summary>
        /// An empty name shows a warning titled with the main window title and the tool name, and
        /// fails validation.
        /// </summary>
        public override bool Validate()
        {
            if (string.IsNullOrEmpty(DisplayName))
            {
                var mainWindow = Application.Current.MainWindow;
                BpaMessageBox.ShowWarning(
                    mainWindow?.Title + " - " + ToolName,
                    "Step name must be provided.", MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        public override void Save()
        {
            // If the preview has edits that fail validation, the method returns before anything is
            // written to the step.
            if (_stepViewPreviewModel.HasChanged)
            {
                if (!_stepViewPreviewModel.Validate())
                {
                   return;
                }
                _stepViewPreviewModel.CommitChanges();
            }

            // Do this before name setting, because changing the name may also cause a move
            // and new location may override designLocation.
            _step.DesignLocation = DesignLocation;

            try
            {
                // A rejected name is reverted in DisplayName. A non-unique name becomes a
                // UIValidationException; other failures are rethrown.
                _step.Name = DisplayName;
            }
            catch(PublicOperationException e)
            {
                DisplayName = _step.Name;
                if (e.InnerException is NameNotUniqueException)
                {
                    throw new UIValidationException("There is already another step with the same name", "Step");
                }
                throw;
            }
            _step.Description = Description;
            // Both provider kinds get the new attributes on the UI thread, whichever one exists.
            Application.Current.Dispatcher?.Invoke(() =>
            {
                _native.APConfig?.UpdateActionAttributes(_step.Name, _step.Description, null);
                _native.EVPConfig?.UpdateEventAttributes(_step.Name, _step.Description, null);
            });
            // The change flags are cleared and listeners notified only after both sides hold the
            // saved values.
            if (APIItemBinding != null) APIItemBinding.ChangesDetected = false;
            _onChanged?.Invoke();
            _stepViewPreviewModel?.DiscardChanges();
        }

        internal void SaveFromPreview()
        {
            // Saving from the preview also tells the task the step was saved.
            Save();
            _task.OnStepConfigSaved(this);
        }

        private void UpdateObjectSelector()
        {
            var provider = GetObjectSelectorProvider();
            if (provider == null)
                return;

            var browser = _task.Browser;
            provider.SetObjSelPtr(browser);
        }

        private Interfaces.CompatibilityLayer.IObjectSelectorProvider_Client GetObjectSelectorProvider()
        {
            // Returns null when the native object has no this-object node support, and callers
            // treat that as having no provider.
            var thisObject = _native.ThisObjectNodeSupport;
            if (thisObject == null)
                return null;

            Interfaces.CompatibilityLayer.IObjectSelectorProvider_Client provider = null;
            thisObject.GetThisObjectProviderObj(ref provider);

            return provider;
        }

        private unsafe byte[] GetDataFromNativeConfig()
        {
            Application.Current.Dispatcher?.VerifyAccess();
            var ap = _native.APConfig;
            var ep = _native.EVPConfig;
            uint len = 0;
            IntPtr data = IntPtr.Zero;
            // The address of the local variable data is passed so the native call can write the
            // buffer address into it; the bytes are then copied into a managed array of len bytes.
            IntPtr pbData = new IntPtr(&data);
            if (ap != null)
            {
                ap.GetActionData(out _, out _, out len, pbData);
            }
            else if (ep != null)
            {
                ep.GetEventData(out _, out _, out len, pbData);
            }

            var dataCopy = new byte[len];
            Marshal.Copy(data, dataCopy, 0, (int)len);
            return dataCopy;
        }



        private void ComponentDispatcher_ThreadPreprocessMessage(ref System.Windows.Interop.MSG msg, ref bool handled)
        {
            // A zero message is ignored. Otherwise the native TranslateAccelerator is asked, and a
            // return of 0 marks the message handled so WPF does not process it further.
            if (msg.message == 0) return;
            int retVal = 1;
            if (_native.APConfig != null)
            {
                retVal = _native.APConfigLoc.TranslateAccelerator(ref msg);
            }
            else if (_native.EVPConfig != null)
            {
                retVal = _native.EVPConfigLoc.TranslateAccelerator(ref msg);
            }

            handled = retVal == 0;
        }

        #region IDisposable Support

        /// <summary>
        /// Runs only once. The native object is disposed on the UI dispatcher and only from
        /// Dispose(), never from the finalizer path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing && _native != null)
                {
                    Application.Current.Dispatcher?.Invoke(() => _native.Dispose());
                    _native = null;
                }

                _disposedValue = true;
            }
        }

        ~LegacyToolStepConfig()
        {
            Dispose(false);
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public void GetNodeIcon(out uint lpdwhIcon)
        {
            throw new NotImplementedException();
        }

        public void GetNodeName(out string pbStrNodeName)
        {
            // For example, a step named Copy File gives the node name Steps("Copy File").
            pbStrNodeName = $@"Steps(""{DisplayName}"")";
        }

        public void GetChildCount(out uint lpdwCount)
        {
            // This step's node has no children and no flags; the members that would need them
            // throw NotImplementedException.
            lpdwCount = 0u;
        }

        public void GetChildProvider(uint dwIndex, out Interfaces.CompatibilityLayer.IObjectSelectorProvider_Client ppProvider)
        {
            throw new NotImplementedException();
        }

        public void GetFlags(out uint lpdwFlags)
        {
            lpdwFlags = 0u;
        }

        public void SetObjSelPtr(Interfaces.CompatibilityLayer.IObjectSelector2_Client pObjSel)
        {
            throw new NotImplementedException();
        }

        public void NotifyNodeEvent(OSNODEEVENT dwEventID, uint dwhWndTreeViewCtrl, _UISTATEMASK uiStateMask, uint dwParam1, uint dwParam2)
        {
            throw new NotImplementedException();
        }

        public override void NotifyPostSave()
        {
            // Providers that do not implement NotifyPostSave are skipped silently; both provider
            // kinds are notified.
            void IgnoreNotImplemented(Action cb)
            {
                try
                {
                    cb();
                }
                catch (NotImplementedException)
                {
                }
            }
            Application.Current.Dispatcher?.VerifyAccess();
            IgnoreNotImplemented(() => _native.APConfig?.NotifyPostSave(0));
            IgnoreNotImplemented(() => _native.EVPConfig?.NotifyPostSave(0));
        }

        internal override void OnDuplicated(IToolStepConfig duplicate)
        {
            // When both native objects support duplication, this step's duplicate data is passed
            // to the copy. The copy is marked for deletion if its configuration is cancelled, and
            // its configuration then opens.
            if (duplicate is LegacyToolStepConfig duplicateLegacy)
            {
                var @this = _native.ProviderDuplicate;
                if (@this != null)
                {
                    var createNew = duplicateLegacy._native.ProviderDuplicate;
                    if (createNew != null)
                    {
                        unsafe
                        {
                            IntPtr pbData = IntPtr.Zero;
                            @this.GetDuplicateData(out uint cbData, new IntPtr(&pbData));
                            createNew.SetDuplicateData(cbData, pbData);
                        }
                    }
                }

                //this step now has same name and doesn't matter if name is duplicate in this task.
                duplicateLegacy._deleteOnCancel = true;
            }
            // Runs for every duplicate, whether or not it is a legacy step.
            duplicate.Configure();
        }

        public override void OnStepDeleted()
        {
            // The step is already gone, so cancelling must not delete it again. Disposal waits
            // while the configuration UI is open.
            _deleteOnCancel = false;
            if (_delayDispose) _dispose = true; else Dispose();
        }
    }
}
