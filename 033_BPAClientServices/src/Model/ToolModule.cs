/*
 * Wraps a tool that is built from COM classes identified by global, config and user CLSIDs, and
 * creates instances of them through activators when needed. The category list and the connections
 * are built on first access and then cached, while Version and ModuleName query a fresh global
 * instance on every read. Configure checks administrator rights, locks the tool's APD root entry,
 * and initializes whichever of three global-config interfaces the instance supports with stores,
 * user, OEM data and license. It then shows that interface's UI and unlocks and releases the
 * instance. A descriptor base, a helper that reloads steps matching a config GUID, a link holder
 * and a fixed-layout parameter struct complete the set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using BPAClientServices.Communications;
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Exceptions;
using BPAClientServices.Helpers;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.Model.Containers;
using BPAClientServices.UIExtensions;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Internal;
using Microsoft.Win32;
using RALVANO.StrongTypes;
using IWTYPESLib;
using BPAClientServices.Model.Containers.Script;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Evaluating this display in a debugger reads ToolCategories[0], which forces the lazy
    /// category factory to run and create a COM instance.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ToolModule {DisplayName} ({ToolCategories[0].ToolPosition})")]
    public class ToolModule : ToolModuleBase, IToolModule, IIconIndexProvider
    {
        /// <summary>
        /// Each activator holds the CLSID passed to the constructor, exposes it as CLSID, and
        /// produces COM objects through CreateInstance.
        /// </summary>
        private readonly ToolClassActivator _globalActivator;
        private readonly ToolClassActivator _configActivator;
        private readonly ToolClassActivator _userActivator;
        private readonly ICategoriesIcons _categoriesIcons;
        private readonly IToolLicenses _licenses;
        /// <summary>
        /// License for the tool's key type, or ToolLicense.Missing when the license info for the
        /// global CLSID records no key type.
        /// </summary>
        private readonly IToolLicense _license;
        private readonly IGlobalProvidersIcons _globalProvidersIcons;
        private readonly IConfigProvidersIcons _configProvidersIcons;
        /// <summary>
        /// Lazy so that no COM activation happens until the categories are first read.
        /// </summary>
        private readonly Lazy<IList<ToolCategory>> _providerCategories;
        private readonly Lazy<ToolConnections> _connections;
        private readonly ToolLicenseInfo _toolLicenseInfo;

        public ToolModule(string name, Guid global, Guid config, Guid user, Guid runtime,
            IToolConnectionsFactory toolConnectionsFactory,
            IGlobalProvidersIcons globalProvidersIcons,
            IConfigProvidersIcons configProvidersIcons,
            ICategoriesIcons categoriesIcons,
            ToolLicenseInfos toolLicenseInfos,
            IToolLicenses licenses)
        {
            // License info is keyed by the global CLSID. For example, a KeyType of null skips the
            // license lookup entirely and leaves _license as ToolLicense.Missing.
            _toolLicenseInfo = toolLicenseInfos.Get(global);
            _license = _toolLicenseInfo.KeyType.HasValue
                ? licenses.Get(_toolLicenseInfo.KeyType.Value)
                : ToolLicense.Missing;
            _globalActivator = new ToolClassActivator(global);
            _configActivator = new ToolClassActivator(config);
            _userActivator = new ToolClassActivator(user);
            _categoriesIcons = categoriesIcons;
            _licenses = licenses;
            _globalProvidersIcons = globalProvidersIcons;
            _configProvidersIcons = configProvidersIcons;

            RuntimeGuid = runtime;
            DisplayName = name.TranslateHashString();
            // Lazy<T> in its default mode caches a thrown exception, so once the empty-CLSID check
            // fails, every later read of ToolCategories rethrows the same
            // InvalidComObjectException.
            _providerCategories = new Lazy<IList<ToolCategory>>(() =>
            {
                if (_globalActivator.CLSID == Guid.Empty)
                    throw new InvalidComObjectException($"Missing global configuration for {DisplayName}");

                // If the global instance does not implement IToolCategory, an empty list is cached
                // instead of the General fallback.
                if (_globalActivator.CreateInstance() is IToolCategory global_tool_category)
                {
                    // Each native entry maps to a ToolCategory of name, tool priority and
                    // priority, with the unsigned priorities cast to int.
                    var categories = global_tool_category
                        .GetCategories()
                        .Select(e => new ToolCategory(
                            e.szName,
                            (int)e.dwToolPriority,
                            (int)e.dwPriority)
                        ).ToList();

                    // A provider that reports zero categories still gets one, "General" with both
                    // priorities 2000, so it can be placed somewhere.
                    if (categories.Count == 0)
                        categories.Add(new ToolCategory("General", 2000, 2000));

                    return categories;
                }

                return new List<ToolCategory>();
            });

            // Connections are keyed by the config CLSID, not the global one, and are built only on
            // first access to Connections.
            _connections = new Lazy<ToolConnections>(() => toolConnectionsFactory.Create(config));
        }

        /// <summary>
        /// The callback decides permission from the global CLSID alone.
        /// </summary>
        public override bool CheckActionPermission(Func<Guid, bool> cb)
        {
            return cb(_globalActivator.CLSID);
        }

        /// <summary>
        /// Returns a new config-class object for the caller to use and dispose of.
        /// </summary>
        public object CreateConfig()
        {
            return _configActivator.CreateInstance();
        }

        /// <summary>
        /// Icons are looked up by CLSID in separate global and config icon providers.
        /// </summary>
        public override object ToolIcon =>
            _globalProvidersIcons.Get(_globalActivator.CLSID);

        public object StepToolIcon =>
            _configProvidersIcons.Get(_configActivator.CLSID);

        public override string DisplayName { get; set; }

        public DateTime? ExpiryDate => _license?.ExpiryDate;

        public string License => _license?.LicenseInfo;

        /// <summary>
        /// Prefers the version reported by the tool's IQueryToolInfo. Otherwise it reads
        /// FileVersion from the in-process server DLL registered for the global CLSID.
        /// </summary>
        public override string Version
        {
            get
            {
                string moduleVersion = null;

                var tool = _globalActivator.CreateInstance();
                if (tool is IQueryToolInfo queryToolInfo)
                    queryToolInfo.GetToolVersionInfo(ref moduleVersion);
                else
                    moduleVersion = FileVersionInfo.GetVersionInfo(GetCOMModulePath()).FileVersion;

                return moduleVersion;
            }
        }

        /// <summary>
        /// Same strategy as Version. When no InprocServer32 key exists, the path is empty and
        /// Path.GetFileName returns an empty name.
        /// </summary>
        public override string ModuleName
        {
            get
            {
                var tool = _globalActivator.CreateInstance();
                string moduleName = null;
                if (tool is IQueryToolInfo queryToolInfo)
                    queryToolInfo.GetToolModuleFilename(ref moduleName);
                else
                    moduleName = Path.GetFileName(GetCOMModulePath());

                return moduleName;
            }
        }

        public override IList<ToolCategory> ToolCategories => _providerCategories.Value;

        public Guid ToolGuid => _globalActivator.CLSID;

        public Guid ConfigGuid => _configActivator.CLSID;

        public Guid RuntimeGuid { get; }

        public ToolConnections Connections => _connections.Value;

        /// <summary>
        /// Example: the OLE DB memory provider's GUID gives 62, and any GUID outside the four known
        /// ones gives 999.
        /// </summary>
        public int IconIndex => GetMemoryProviderIconIndex(ToolGuid);

        /// <summary>
        /// Reads HKEY_CLASSES_ROOT\CLSID\{guid}\InprocServer32 and returns its default value, or an
        /// empty string when the InprocServer32 subkey is absent.
        /// </summary>
        private string GetCOMModulePath()
        {
            using (RegistryKey classIdHKCU = Registry.ClassesRoot.OpenSubKey(@"CLSID"))
            {
                // The triple braces produce the registry key form, a GUID in "D" format wrapped in
                // literal braces.
                var toolGuidString = $"{{{_globalActivator.CLSID}}}";
                using (RegistryKey guid = classIdHKCU.OpenSubKey(toolGuidString, false))
                using (RegistryKey server = guid.OpenSubKey("InprocServer32", false))
                {
                    if (server != null)
                    {
                        // Passing null to GetValue reads the key's unnamed default value, which
                        // holds the DLL path.
                        string value = (string)server.GetValue(null);
                        return value;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The parent task makes the step name unique from DisplayName, then builds a legacy step
        /// config that calls cb.
        /// </summary>
        public override IToolStepConfig CreateStep(IContainerTask parentTask, Action<IToolStepConfig> cb)
        {
            var name = parentTask.GenerateStepName(DisplayName);
            var configStep = parentTask.CreateLegacyToolStepConfig(this, name, cb);
            return configStep;
        }

        public override object GetCategoryIcon(string category)
        {
            return _categoriesIcons.Get(category);
        }

        /// <summary>
        /// Maps the four memory-provider GUIDs to fixed icon indexes 62 to 65. Each comparison
        /// parses the GUID string from the enum description.
        /// </summary>
        private static int GetMemoryProviderIconIndex(Guid toolGuid)
        {
            if (toolGuid == new Guid(WellKnownGuidsEnum.OleDbMemoryProvider.Desc()))
                return 62;
            if (toolGuid == new Guid(WellKnownGuidsEnum.InternalMemory.Desc()))
                return 63;
            if (toolGuid == new Guid(WellKnownGuidsEnum.CallStoredProcedureOleDbMemoryProvider.Desc()))
                return 64;
            if (toolGuid == new Guid(WellKnownGuidsEnum.OdbcMemoryProvider.Desc()))
                return 65;

            return 999;
        }

        /// <summary>
        /// Resolves the APD root entry for guidEntry in the given session, passing zero pointers
        /// for the two optional arguments.
        /// </summary>
        internal static IWENTRYID GetRootEntry(IInternalBpaSession session, Guid guidEntry)
        {
            APDRoot.Get(session, guidEntry, out var iweidApdRoot, IntPtr.Zero, IntPtr.Zero);
            return iweidApdRoot;
        }

        public override ISystemItem Clone()
        {
            throw new NotImplementedException();
        }

        public override void Configure()
        {
            // Rights are checked before any COM instance exists, so an unauthorized user gets a
            // UIValidationException and nothing is created or locked.
            var session = (IInternalBpaSession)AuthService.Instance.GetSession();
            if (!session.CurrentUser.NativeUser.IsToolAdministrator)
                throw new UIValidationException(
                    "Configuration of Tools requires either System or Tool administrative privileges.");

            // Created outside the try so the outer finally can release it on every path. A
            // COMException with the specific HRESULT caught below ends the method without error,
            // and other COM errors propagate.
            var global = _globalActivator.CreateInstance();
            try
            {
                var globalCfg1 = global as IAPGlobalConfig;
                var globalCfg2 = global as IEVPGlobalConfig;
                var globalCfg3 = global as IMPGlobalConfig;
                // This NotImplementedException, and any other raised inside the try, is caught
                // below and shown as the message that the tool needs no configuration.
                if (globalCfg1 == null && globalCfg2 == null && globalCfg3 == null)
                    throw new NotImplementedException();

                // A proxy tool may substitute another CLSID, and that CLSID is then used to find
                // the APD root data.
                var globalCLSID = _globalActivator.CLSID;
                (global as IProxyAPDRoot)?.GetProxyGlobalCLSID(out globalCLSID);

                Containers.APConfigCallback.GetAPDRootData(session, globalCLSID,
                    out var iweidApdRoot, IntPtr.Zero, IntPtr.Zero);
                // Converts the native entry ID into the EntryID form that the session lock API
                // expects.
                var idApdRoot = new EntryID((EntryScopeEnum)iweidApdRoot.etEntryType, iweidApdRoot.guidEntryType, iweidApdRoot.dwSeqID);

                // When the entry is already locked, the last callback reports who holds it and on
                // which machine, using the innermost exception of a PublicOperationException.
                var taskLock = new TaskLock(
                    () => session.Locks.Lock(idApdRoot),
                    () => session.Locks.Unlock(idApdRoot),
                    () => session.Locks.GetLockInfo(idApdRoot),
                    ex => (ex as PublicOperationException)?.MostInnerException,
                    (data, ex) => { throw new Exception($"'{DisplayName}' is locked by '{data.User}' on '{data.Machine}'.", ex); });
                // Locks before the inner try, so Unlock runs only if the lock was actually taken.
                taskLock.Lock();

                try
                {
                    // The creator entry is a registry-typed ID with sequence 0 and an empty type
                    // GUID.
                    IWENTRYID iweidApdCreator = new IWENTRYID
                    {
                        dwSeqID = 0,
                        etEntryType = ENTRYTYPE.ET_REGISTRY,
                        guidEntryType = Guid.Empty
                    };
                    var eidUserId = session.CurrentUser.NativeUser.EntryId;
                    // Copies the current user's EntryId into the native struct field by field.
                    var iweidUser = new IWENTRYID
                    {
                        dwSeqID = eidUserId.Id,
                        etEntryType = (ENTRYTYPE)eidUserId.Scope,
                        guidEntryType = eidUserId.Type
                    };
                    IStoreMain configStore = (IStoreMain)session.InternalServices.ConfigStore;
                    IStoreMain perfmonStore = (IStoreMain)session.InternalServices.LogStore;

                    // Yields length 0 and a zero pointer when no key type exists or extraction
                    // fails, and Init receives these values.
                    TryExtractOemData(out uint oemLength, out IntPtr oemData);
                    // The license key is applied before Init, so the tool is already licensed when
                    // it initializes.
                    TrySetLicense(global);

                    if (globalCfg1 != null)
                    {
                        globalCfg1.Init(configStore, perfmonStore, iweidUser, iweidApdCreator, oemData, oemLength);
                        // The process main window handle, truncated to 32 bits, serves as the
                        // parent for the tool's config dialog.
                        globalCfg1.ConfigUI(iweidApdRoot, (uint)Process.GetCurrentProcess().MainWindowHandle.ToInt32());
                    }
                    else if (globalCfg2 != null)
                    {
                        globalCfg2.Init(configStore, perfmonStore, iweidUser, iweidApdCreator, oemData, oemLength);
                        globalCfg2.ConfigUI(iweidApdRoot, (uint)Process.GetCurrentProcess().MainWindowHandle.ToInt32());
                    }
                    else if (globalCfg3 != null)
                    {
                        globalCfg3.Init(configStore, perfmonStore, iweidUser, iweidApdCreator, oemData, oemLength);
                        globalCfg3.ConfigUI(iweidApdRoot, (uint)Process.GetCurrentProcess().MainWindowHandle.ToInt32());
                    }
                }
                finally
                {
                    // Releases the APD root lock even if Init or ConfigUI throws.
                    taskLock.Unlock();
                }
            }
            catch (COMException ex) when (ex.HResult == unchecked((int)0x800403A0))
            {
            }
            catch (NotImplementedException)
            {
                // Covers both the unsupported-interface case above and a NotImplementedException
                // thrown by the tool itself.
                throw new UIValidationException("This tool requires no configuration.");
            }
            finally
            {
                // Runs after either catch, so the global instance is released after success, the
                // quietly ignored HRESULT, or an error.
                Marshal.ReleaseComObject(global);
            }
        }

        private void TryExtractOemData(out uint oemLength, out IntPtr oemData)
        {
            uint length = 0;
            IntPtr data = IntPtr.Zero;
            try
            {
                // KeyType is narrowed to a byte for the OEM service. Any exception is swallowed
                // and leaves the zero defaults.
                if (_toolLicenseInfo.KeyType != null)
                    OemService.Instance.ExtractOEMAPData((byte)_toolLicenseInfo.KeyType, ref data, ref length);
            }
            catch (Exception)
            {
            }

            oemLength = length;
            oemData = data;
        }

        /// <summary>
        /// Only instances that implement ISetLicInfo, and only tools with a key type, get a key.
        /// Licenses are refreshed before _license.Exists is read.
        /// </summary>
        private void TrySetLicense(object globalCfg)
        {
            if (globalCfg is ISetLicInfo licInfo && _toolLicenseInfo.KeyType != null)
            {
                _licenses.Refresh();
                if (_license.Exists)
                {
                    try
                    {
                        // COM and not-implemented errors from SetLicenseKey are ignored, so
                        // configuration continues without a key.
                        licInfo.SetLicenseKey(_license.Key);
                    }
                    catch (Exception ex) when (ex is COMException || ex is NotImplementedException)
                    {
                    }
                }
            }
        }

        public override void Save()
        {
            throw new NotImplementedException();
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public abstract class ToolModuleDescriptorBase : SystemItem
    {
        /// <summary>
        /// Subclasses supply the factory that builds the concrete tool module described by this
        /// item.
        /// </summary>
        public abstract ToolModuleBase CreateToolModule();
        protected ToolModuleDescriptorBase(string name) : base(name)
        {
        }
    }

    public static class ToolsConnections
    {
        public static void ReloadRelated(IEnumerable<IToolStepGlobalConfig> steps, Guid configGuid)
        {
            // The config GUID is substituted once, and every step is matched against the
            // substituted value.
            var substitutedConfigGuid = ConnectionsHelper.Substitute(configGuid);
            // ToList runs the matching over all steps before any reload starts.
            var affected = steps.Where(e => e.MatchesGlobalConfig(substitutedConfigGuid)).ToList();
            foreach (IToolStepGlobalConfig step in affected)
            {
                step.ReloadGlobalConfig();
            }
        }
    }

    /// <summary>
    /// Pairs a target step config with the link-target API used to reach it.
    /// </summary>
    public class LinkOut
    {
        public ToolStepConfig Target;
        public IStepLinkTarget Api;
    }

    /// <summary>
    /// Fixed native layout: a 24-byte entry ID, then three 128-byte inline strings at 24, 152 and
    /// 280, then the fields from 408 on.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ParameterInfo
    {
        [FieldOffset(0)] public IWENTRYID eidAction;
        [FieldOffset(24)][MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string szActionName;
        [FieldOffset(152)][MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string szParamName;
        [FieldOffset(280)][MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string szParamDispName;
        [FieldOffset(408)] public int dwInstanceID;
        [FieldOffset(412)] public int dwFlags;
        /// <summary>
        /// A bool marshals by default as a 4-byte Win32 BOOL, which fills offsets 416 to 419 before
        /// iid.
        /// </summary>
        [FieldOffset(416)] public bool bByValue;
        [FieldOffset(420)] public _IIDDEF iid;

        /// <summary>
        /// Overlaps iid at offset 420, so vt reads the first two bytes of the same storage.
        /// </summary>
        [FieldOffset(420)] public ushort vt;

        /// <summary>
        /// DisplayName and ToString return szParamName, not szParamDispName.
        /// </summary>
        public string DisplayName => szParamName;
        
        public override string ToString() => DisplayName;
    }
}
