/*
 * Declares the interop layouts and wiring signatures that the API layer builds on: fixed-layout
 * structs and enums that mirror native records, delegate signatures that create domain objects
 * from entry data, and small service interfaces for agents, the recycle bin, shortcuts, licensing
 * and configuration. Entry data comes in either as a native struct filled by the marshaler or as
 * an IEntryChunksSet, and the factory delegates wrap those inputs in typed objects. Many factories
 * take a Func that returns the current chunk set rather than a set itself, so the built object
 * fetches its data when it uses it. The native structs have no methods; their field order, types
 * and SizeConst values fix the byte layout that crosses the interop boundary.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using FennoRen.Bpa.BpaApi.Scopes.Tasks;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// The callback receives a whole chunk set of server option data and returns nothing, so any
    /// outcome has to be kept by the target it is bound to.
    /// </summary>
    internal delegate void UpdateServerOptionsDelegate(IEntryChunksSet data);
    /// <summary>
    /// Time is passed as three getters rather than as values, so the created object can read the
    /// current UTC time, local time and zone name on each request instead of keeping the values
    /// from creation time.
    /// </summary>
    internal delegate IServerTime ServerTimeFactory(Func<DateTime> getUtcTime, Func<DateTime> getLocalTime, Func<string> getLocalizedTimeZoneName);
    /// <summary>
    /// The step is tied to its task through taskId, and the trailing entryId is a separate
    /// argument, so the step and the task it belongs to are identified independently.
    /// </summary>
    internal delegate IInternalStepEditor StepEditorFactory(IEntryId taskId, string name, IStepType stepType, ITaskControlFlow controlFlow, IEntryChunksSet stepData, IEntryId entryId);
    /// <summary>
    /// A single allowed object is built from raw bytes by the next factory, and this factory takes
    /// a list of those already built objects, so the bytes are decoded one object at a time before
    /// the objects are grouped.
    /// </summary>
    internal delegate IScriptAllowedObjects ScriptAllowedObjectsFactory(List<IScriptAllowedObject> allowedObjects);
    internal delegate IScriptAllowedObject ScriptAllowedObjectFactory(byte[] scriptObjectData);
    internal delegate IScriptObjects ScriptObjectsFactory(IEntryChunksSet userData, bool isNewUser);
    /// <summary>
    /// There are two ways to make a store edge id: from an entry plus its parent, or, in the next
    /// factory, from the entry alone when no parent id is passed.
    /// </summary>
    internal delegate IStoreEdgeId StoreEdgeFactory(IEntryId entryId, IEntryId parentId);
    internal delegate IStoreEdgeId StoreEdgeFromEntryIdFactory(IEntryId entryId);
    /// <summary>
    /// Each of these two factories takes the store object it will sit over as its only argument and
    /// returns a different interface around it.
    /// </summary>
    internal delegate IStoreSecurity StoreSecurityFactory(IConfigStore unsecuredStore);
    internal delegate IReadOnlyStoreMain ReadOnlyStoreMainFactory(IStoreMainDomain inner);
    internal delegate ISystemRegistry32 SystemRegistry32Factory(string prefixPath);
    /// <summary>
    /// Every solution wrapper below takes an ISolutionRootFolder, so a root must be created from a
    /// plain folder before any sub folder, task design, task or task list can be wrapped.
    /// </summary>
    internal delegate ISolutionRootFolder SolutionRootFolderFactory(IRegularFolder inner);
    internal delegate ISolutionSubFolder SolutionSubFolderFactory(ISolutionRootFolder solutionRoot, IRegularFolder inner);
    internal delegate ISolutionTaskDesign SolutionTaskDesignFactory(ISolutionRootFolder solutionRoot, ITaskDesign inner);
    internal delegate ISolutionTask SolutionTaskFactory(IStandardTask standardTask, ISolutionRootFolder solutionRoot);
    internal delegate ISolutionFolderTasks SolutionFolderTasksFactory(ISolutionRootFolder solutionRoot, IEnumerable<IStandardTask> tasks);
    /// <summary>
    /// This variant and the next differ only by an explicit IFolderMode, which callers pass when
    /// they do not want the default this overload implies.
    /// </summary>
    internal delegate IRegularFolder RegularFolderFactory(IStoreEdgeId folderEdgeId, IEntryChunksSet chunksSet);
    internal delegate IRegularFolder RegularFolderFactoryWithMode(IStoreEdgeId folderEdgeId, IEntryChunksSet chunksSet, IFolderMode folderMode);
    /// <summary>
    /// Parameterless factories like this one and TaskControlFlowFactory produce a fresh, empty
    /// object on each call.
    /// </summary>
    internal delegate IStepsGraph StepsGraphFactory();
    internal delegate ITaskAdvanced TaskAdvancedFactory(Func<ITaskChunksSet> getTaskChunksSet);
    internal delegate ITaskChunksSet TaskChunksSetFactory(IEntryChunksSet taskData);
    internal delegate ITaskControlFlow TaskControlFlowFactory();
    internal delegate ITaskEditor TaskEditorFactory(IEntryId taskId, ITaskControlFlow controlFlow, ITaskFlowRepository taskScriptModelRepository, bool isAutoChoosingStart);
    internal delegate IStandardTask TaskFactory(IStoreEdgeId taskEdgeId, ITaskChunksSet taskData);
    /// <summary>
    /// Formulas and functions share one pattern: a data repository reads the task chunk set through
    /// a getter, an items repository combines that data repository with a subroutine event
    /// aggregator, and the collection factory takes the data repository, a per-item factory from
    /// the native struct, and a creation service typed with the same item and native struct.
    /// </summary>
    internal delegate ITaskFormula TaskFormulaFactory(TASKFORMULA nativeData, ITaskFormulaItemsRepository itemsRepository);
    internal delegate ITaskFormulaItemsRepository TaskFormulaItemsRepositoryFactory(ITaskFormulasDataRepository dataRepository, ITaskSubroutineEventAggregator eventAggregator);
    internal delegate ITaskFormulasDataRepository TaskFormulasDataRepositoryFactory(Func<ITaskChunksSet> getTaskChunksSet);
    internal delegate ITaskFormulas TaskFormulasFactory(ITaskFormulasDataRepository dataRepository, Func<TASKFORMULA, ITaskFormula> objectFactory, ITaskSubroutineCreationService<ITaskFormula, TASKFORMULA> creatorService);
    internal delegate ITaskFunction TaskFunctionFactory(TASKFUNCTION_DOMAIN nativeData, ITaskFunctionItemsRepository itemsRepository);
    internal delegate ITaskFunctionItemsRepository TaskFunctionItemsRepositoryFactory(ITaskFunctionsDataRepository dataRepository, ITaskSubroutineEventAggregator eventAggregator);
    internal delegate ITaskFunctionsDataRepository TaskFunctionsDataRepositoryFactory(Func<ITaskChunksSet> getTaskChunksSet);
    internal delegate ITaskFunctions TaskFunctionsFactory(ITaskFunctionsDataRepository dataRepository, Func<TASKFUNCTION_DOMAIN, ITaskFunction> objectFactory, ITaskSubroutineCreationService<ITaskFunction, TASKFUNCTION_DOMAIN> creatorService);
    internal delegate ITaskImpersonationSettings TaskImpersonationSettingsFactory(Func<IEntryChunksSet> getChunksSet);
    internal delegate ITaskLastRun TaskLastRunFactory(Func<IEntryId> getParentId);
    /// <summary>
    /// The exception factories here and at TaskRunExceptionImplFactory and
    /// StepTypeNotFoundExceptionFactory return concrete exception types, so callers can throw the
    /// result directly.
    /// </summary>
    internal delegate TaskLockedException TaskLockedExceptionFactory(string taskName, string user, string machineName);
    internal delegate ITaskOptions TaskOptionsFactory(Func<ITaskChunksSet> getTaskChunksSet);
    internal delegate TaskRunException TaskRunExceptionImplFactory(string message, Exception innerException);    
    internal delegate ITaskRun TaskRunFactory(ITaskRunState initialState);
    internal delegate ITaskRunTimeSettings TaskRunTimeAndMaintSettingsFactory(Func<ITaskChunksSet> getTaskChunksSet);
    /// <summary>
    /// The factory is generic over the wrapper type and its native struct, and TObject must be a
    /// reference type; its only input is the function that turns a native item into its wrapper,
    /// which is the same Func shape the formula and function collection factories take.
    /// </summary>
    internal delegate ITaskSubroutineCreationService<TObject, TNativeItem> TaskSubroutineCreationServiceFactory<TObject, TNativeItem>(Func<TNativeItem, TObject> objectFactory) where TObject : class;
    /// <summary>
    /// The variable value is not passed directly but through a provider that takes a bool, so it is
    /// computed when asked for rather than at creation.
    /// </summary>
    internal delegate ITaskVariableChunksSet TaskVariableChunksSetFactory(TASKVARIABLE_DOMAIN taskVariableConfiguration, Func<bool, object> taskVariableValueProvider);
    internal delegate ITaskVariableConfigurationDataRepository TaskVariableConfigurationDataRepositoryFactory(Func<ITaskChunksSet> getTaskChunksSet);
    internal delegate ITaskVariableCreationService TaskVariableCreationServiceFactory(Func<TASKVARIABLE_DOMAIN, bool, ITaskVariable> taskVariableFactory);
    /// <summary>
    /// Each variable gets both a configuration items repository and a separate value data
    /// repository, so its settings and its value are read and written through different
    /// repositories of the same task.
    /// </summary>
    internal delegate ITaskVariable TaskVariableFactory(IEntryId taskId, ITaskVariableChunksSet taskVariableModel, bool isNew, ITaskVariableConfigurationItemsRepository itemsRepository, ITaskVariableValueDataRepository valueDataRepository);
    internal delegate ITaskVariableRawValueDataRepository TaskVariableRawValueDataRepositoryFactory(Func<ITaskChunksSet> getTaskChunksSet);
    internal delegate ITaskVariableValueDataRepository TaskVariableValueDataRepositoryFactory(Func<ITaskChunksSet> getTaskChunksSet);    
    /// <summary>
    /// The accessor is keyed only by the owning task id, unlike the other variable factories, which
    /// take a chunk set getter.
    /// </summary>
    internal delegate ITaskVariablesAccessor TaskVariablesAccessorFactory(IEntryId ownerTaskId);
    internal delegate ITaskVariables TaskVariablesFactory(ITaskVariableConfigurationDataRepository dataRepository, Func<TASKVARIABLE_DOMAIN, bool, ITaskVariable> objectFactory, ITaskVariableCreationService taskVariableCreationSerivce);
    internal delegate ITaskVariableConfigurationItemsRepository TaskVariablesItemsRepositoryFactory(ITaskVariableConfigurationDataRepository dataRepository);
    internal delegate IUser UserFactory(IEntryId entryId, IEntryChunksSet userData);
    internal delegate IUser UserFactoryWithCurrentUserProvider(IEntryId entryId, IEntryChunksSet userData, ICurrentUserProvider currentUserProvider);
    /// <summary>
    /// The configuration works on serialized bytes that it reaches through a getter and setter pair
    /// supplied by its owner.
    /// </summary>
    internal delegate IVariableConfiguration VariableConfigurationFactory(Func<byte[]> getConfig, Action<byte[]> setConfig);
    internal delegate IVariableValueChunksSet VariableValueChunksSetFactory(byte[] data);
    /// <summary>
    /// The argument order is both setters first, then both getters; all setters share the type
    /// Action&lt;byte[]&gt; and all getters share Func&lt;byte[]&gt;, so swapping the plain and
    /// encrypted delegates still compiles but stores data in the wrong chunk.
    /// </summary>
    internal delegate IVariantVariableValue VariableValueFactory(Action<byte[]> setStreamPlainChunk, Action<byte[]> setEncryptedStreamChunk, Func<byte[]> getStreamPlainChunk, Func<byte[]> getEncryptedStreamChunk);
    internal delegate IRuntimeConnectionHeader RuntimeConnectionHeaderFactory(IToolConnectionHeader inner);
    internal delegate StepTypeNotFoundException StepTypeNotFoundExceptionFactory(string stepName, string toolName);    
    internal delegate IStringVariableValue StringVariableValueFactory();   
    /// <summary>
    /// These are named error codes for task runs, each a negative int whose readable text sits on
    /// its ErrorDisplayDescription attribute, so the code and its message are declared side by
    /// side.
    /// </summary>
    internal static class WellKnownRunTaskErrors
    {
        [ErrorDisplayDescription("Agent license expired")]
        internal const int CH_E_AGENTLICENSEEXPIRED = -2147216176;
        [ErrorDisplayDescription("Server inactive")]
        internal const int GH_E_SVRINACTIVE = -2147216779;
        [ErrorDisplayDescription("Server too busy - too many running tasks")]
        internal const int TPM_E_TPMTOOBUSY = -2147216574;
        [ErrorDisplayDescription("Task transient error")]
        internal const int TPM_E_TASKTRANSIENTERR = -2147216572;
        [ErrorDisplayDescription("Task is disabled")]
        internal const int TPM_E_TASKDISABLED = -2147216571;
        [ErrorDisplayDescription("Out of permitted system run times")]
        internal const int TPM_E_NOTPERMITTEDSYSRT = -2147216570;
        [ErrorDisplayDescription("Out of permitted task run times")]
        internal const int TPM_E_NOTPERMITTEDTSKRT = -2147216569;
        [ErrorDisplayDescription("Evaluation expired")]
        internal const int TPM_E_EVALEXPIRED = -2147216568;
        [ErrorDisplayDescription("Product terminated")]
        internal const int TPM_E_PRODUCTTERMINATED = -2147216567;
        [ErrorDisplayDescription("National holiday")]
        internal const int TPM_E_NATIONALHOLIDAY = -2147216566;
        /// <summary>
        /// This value differs from TPM_E_TASKDISABLED, so a check for a disabled task has to
        /// compare against both codes.
        /// </summary>
        [ErrorDisplayDescription("Task is disabled(TCAPI)")]
        internal const int TCAPI_E_TASKDISABLED = -2147216000;
        [ErrorDisplayDescription("Access denied")]
        internal const int E_ACCESSDENIED = -2147024891;
        [ErrorDisplayDescription("End date exceeded")]
        internal const int IW_E_END_DATE_EXCEEDED = -2147218630;
        [ErrorDisplayDescription("End of grace period")]
        internal const int TPM_E_ENDOFGRACEPERIOD = -2147216563;
    }
    /// <summary>
    /// The members take the implicit values 0, 1 and 2; reordering them changes the numbers that
    /// are exchanged with native code.
    /// </summary>
    internal enum TASKOBJECTTYPE { TT_ACTION, TT_TOOL, TT_EVENT }
    /// <summary>
    /// The two halves form one 64-bit value as (dwHighDateTime &lt;&lt; 32) | dwLowDateTime; for
    /// example, high 1 and low 0 give 4294967296.
    /// </summary>
    public struct _FILETIME_DOMAIN
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;
    }
    /// <summary>
    /// The names are raw 8-bit arrays that the caller must encode and decode. When marshaled to
    /// native, each ByValArray must have exactly 256 elements, which gives 256 + 256 + 4 = 516
    /// bytes.
    /// </summary>
    public struct _ITEM_CATEGORY_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
        public sbyte[] szName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
        public sbyte[] szDescription;
        public uint dwReserved;
    }
    /// <summary>
    /// The names are stored as ushort arrays of 32 UTF-16 units, so the layout is 4 + 64 + 16 + 4 +
    /// 64 + 16 + 4 = 172 bytes, the same bytes that IW_TIME_ZONE_INFORMATION_DOMAIN below exposes
    /// as strings.
    /// </summary>
    public struct _IW_TIME_ZONE_INFORMATION_DOMAIN
    {
        public int Bias;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
        public ushort[] StandardName;
        public _SYSTEMTIME_DOMAIN StandardDate;
        public int StandardBias;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
        public ushort[] DaylightName;
        public _SYSTEMTIME_DOMAIN DaylightDate;
        public int DaylightBias;
    }
    /// <summary>
    /// The license key and expiry are nested inline, and their bytes sit inside this struct between
    /// the 256-byte arrays; bEvalVer is a plain int, so the marshaler does not convert it.
    /// </summary>
    public struct _LICENSEENTRY_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
        public sbyte[] szUsage;
        public _TEXTLICENSEKEY_DOMAIN LicenseKey;
        public uint dwKeyType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
        public sbyte[] szDetails;
        public int bEvalVer;
        public _FILETIME_DOMAIN ftExpiry;
    }
    /// <summary>
    /// The members have the implicit values 0 for server and 1 for client.
    /// </summary>
    public enum _LI_ORIGINATOR_DOMAIN
    {
        LI_ORIGINATOR_SERVER,
        LI_ORIGINATOR_CLIENT,
    }
    public struct _SID_IDENTIFIER_AUTHORITY_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
        public byte[] Value;
    }
    /// <summary>
    /// The implicit values are STYP_CONFIG 0, STYP_LOG 1, STYP_REPOSITORY 2 and ST_PUBLIC 3, so a
    /// member inserted before ST_PUBLIC would shift its value.
    /// </summary>
    public enum _STORETYPE_DOMAIN
    {
        STYP_CONFIG,
        STYP_LOG,
        STYP_REPOSITORY,
        // The names other callers use.
        ST_PUBLIC,
    }
    /// <summary>
    /// Four uints plus two 256-byte arrays give 16 + 512 = 528 bytes; both arrays must have exactly
    /// 256 elements when marshaled.
    /// </summary>
    public struct _SYSTASKPARAMS_DOMAIN
    {
        public uint dwParam1;
        public uint dwParam2;
        public uint dwParam3;
        public uint dwParam4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
        public sbyte[] szParam5;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
        public sbyte[] szParam6;
    }
    /// <summary>
    /// Eight ushorts in this order make a 16-byte record, which matches the layout of the Win32
    /// SYSTEMTIME.
    /// </summary>
    public struct _SYSTEMTIME_DOMAIN
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
    /// <summary>
    /// With no CharSet given, ByValTStr defaults to ANSI, so the field takes 32 bytes and holds at
    /// most 31 characters plus a terminating null; longer strings are cut off.
    /// </summary>
    public struct _TEXTLICENSEKEY_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
        public string szLicenseKey;
    }
    /// <summary>
    /// The field is a fixed array of 336 ints, or 1344 bytes, and it must have exactly that many
    /// elements when marshaled to native.
    /// </summary>
    public struct _TIMEGRID_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=336)]
        public int[] rgbAllowedTimeSlice;
    }
    /// <summary>
    /// The layout is 1 + 1 + 6 bytes followed by 15 uints starting at offset 8, for 68 bytes; the
    /// array always marshals all 15 entries, and SubAuthorityCount is stored separately.
    /// </summary>
    public struct SIDMAX_DOMAIN
    {
        public byte Revision;
        public byte SubAuthorityCount;
        public _SID_IDENTIFIER_AUTHORITY_DOMAIN IdentifierAuthority;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public uint[] SubAuthority;
    }
    /// <summary>
    /// The members have the implicit values 0 for NTLM and 1 for LOGIN.
    /// </summary>
    public enum SMTPAUTHTYPE_DOMAIN
    {
        SMTPAUTH_NTLM,
        SMTPAUTH_LOGIN,
    }
}

namespace FennoRen.Bpa.BpaApi.Data
{
    /// <summary>
    /// GetProviders returns the general provider list, and the three typed methods return memory,
    /// event and filter provider info; GetProvider looks one up by its Guid.
    /// </summary>
    internal interface IActionProvidersEnumerator
    {
        IRegistryProviderInfo GetProvider(Guid provider);

        IEnumerable<IRegistryProviderInfo> GetProviders();

        IEnumerable<IRegistryMemoryProviderInfo> GetMemoryProviders();

        IEnumerable<IRegistryEventProviderInfo> GetEventProviders();

        IEnumerable<IRegistryFilterProviderInfo> GetFilterProviders();
    }
    internal interface IFileTimeServices
    {
        /// <summary>
        /// The nullable return lets a conversion produce no DateTime rather than a value.
        /// </summary>
        DateTime? ToDateTime(FILETIME fileTime);
    }
    internal interface ISpecializedEntryDataFactory
    {
        /// <summary>
        /// The same entry data can be built from raw bytes here or, through EntryDataFactory, from
        /// an already parsed chunk set; both take the tool path.
        /// </summary>
        IEntryData NewEntryData(byte[] data, string toolPath);
    }
    internal delegate IEntryData EntryDataFactory(IEntryChunksSet cdata, string toolPath);
}

namespace FennoRen.Bpa.BpaApi.Domain
{
    internal interface IProductInstallationPaths
    {
        string OEMExePath { get; }
        string InsDefPath { get; }
    }
    internal interface IServerLicenseMeta
    {
        string LicenseKey { get; }
        int EditionCode { get; }        
    }
    /// <summary>
    /// License metadata is built from the key string alone, so the edition code has to be derived
    /// from that key.
    /// </summary>
    internal delegate IServerLicenseMeta ServerLicenseMetaFactory(string licenseKey);
}

namespace FennoRen.Bpa.BpaApi.Domain.Repositories.ScopedConfigStore
{
    /// <summary>
    /// This takes the same scope id as ISecuredConfigStore.GetScopedConfigStore.
    /// </summary>
    internal delegate IScopedConfigStore ScopedConfigStoreFactory(IEntryId scopeEntryId);
}

namespace FennoRen.Bpa.BpaApi.Domain.Scopes.RecycleBin
{
    /// <summary>
    /// The typed properties over a recycled task's chunk set are all read/write, so code can set
    /// the deletion time, name and original path on a recycled entry.
    /// </summary>
    public interface IRecycleBinTaskChunksSet
    {
        IEntryId TaskEid { get; set; }
        DateTime DeletedOn { get; set; }
        string Name { get; set; }
        string Path { get; set; }
    }
    /// <summary>
    /// The repository yields IRecycleBinRepositoryTask items, RecycleBinTaskFactory turns each one
    /// into an IRecycleBinTask, and this factory reads typed fields from a raw chunk set.
    /// </summary>
    internal delegate IRecycleBinTaskChunksSet RecycleBinTaskChunksSetFactory(IEntryChunksSet entryChunksSet);
    internal delegate IRecycleBinTask RecycleBinTaskFactory(IRecycleBinRepositoryTask recycleBinRepositoryTask);
    /// <summary>
    /// Recycle returns the new bin item for a task. Restore needs the name, the recycled entry id
    /// and a target id, so the item can go back to a different place than where it was deleted
    /// from.
    /// </summary>
    internal interface IRecycleBinRepository
    {
        IEnumerable<IRecycleBinRepositoryTask> ListItems();
        IRecycleBinRepositoryTask Recycle(IEntryId task);
        void Restore(string name, IEntryId recycled, IEntryId target);
        void Delete(IEntryId eid);
    }
    internal interface IRecycleBinRepositoryTask
    {
        IEntryChunksSetWithId EntryChunksSetWithId { get; }
    }
}

namespace FennoRen.Bpa.BpaApi.Internal
{
    /// <summary>
    /// The main license is exposed as the same IServerLicenseMeta that ServerLicenseMetaFactory
    /// builds from a key.
    /// </summary>
    internal interface IInternalServerMeta
    {
        Domain.IServerLicenseMeta MainLicenseKey { get; }
    }
}

namespace FennoRen.Bpa.BpaApi.NativeStructures
{
    public struct ACTIONVISUALS_DOMAIN
    {
        public int m_dwx;
        public int m_dwy;
    }
    /// <summary>
    /// bHiddenUser has no MarshalAs attribute, so it marshals as a 4-byte BOOL by default;
    /// szComputerName is ANSI, so it takes 128 bytes and holds at most 127 characters.
    /// </summary>
    internal struct ACTIVEUSERENTRY_DOMAIN
    {
        public IWENTRYID_DOMAIN eidEntry;
        public int dwSessionID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szComputerName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] szReserved1;
        public int ulPeerAddr;
        public bool bHiddenUser;
    }
    /// <summary>
    /// One user's rights on a folder are stored as ten 4-byte BOOL flags after the user's entry id.
    /// </summary>
    internal struct FOLDER_PERMISSIONS_DOMAIN
    {
        public IWENTRYID_DOMAIN eidUser;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bFullControl;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bVisible;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bCreateFolder;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bCreate;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bRead;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bExecute;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bEditOwn;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bEditAll;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bDeleteOwn;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bDeleteAll;
    }
    /// <summary>
    /// bByVal marshals as a 4-byte BOOL by default; the name is ANSI and holds at most 255
    /// characters.
    /// </summary>
    internal struct FUNCTIONPARAMETER_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
        public string szName;
        public bool bByVal;
        public uint dwReserved;
    }
    /// <summary>
    /// With no CharSet given, each string is an ANSI buffer of 256 bytes, and bSpecified is a
    /// separate flag next to the strings.
    /// </summary>
    internal struct IMPERSONATEDUSERDETAILS_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
        public string szUser;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
        public string szDomain;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
        public string szPassword;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bSpecified;
        public uint dwReserved1;
        public uint dwReserved2;
        public uint dwReserved3;
    }
    /// <summary>
    /// With CharSet.Unicode, each name is 32 UTF-16 units, or 64 bytes, so the struct is 172 bytes,
    /// byte for byte the same as _IW_TIME_ZONE_INFORMATION_DOMAIN.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    internal struct IW_TIME_ZONE_INFORMATION_DOMAIN
    {
        public int Bias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
        public string StandardName;
        public _SYSTEMTIME_DOMAIN StandardDate;
        public int StandardBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
        public string DaylightName;
        public _SYSTEMTIME_DOMAIN DaylightDate;
        public int DaylightBias;
    }
    internal struct NATIONAL_HOLIDAY_SEL_CATEGORY_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
        public string szCategory;
        public uint dwReserved1;
    }
    /// <summary>
    /// The struct mixes raw byte arrays for the name, password and email address with an ANSI
    /// string for the domain. The byte arrays must be encoded and decoded by callers and must have
    /// exactly their SizeConst length when marshaled; MarshalAs(I4) keeps the uint fields at 4
    /// bytes.
    /// </summary>
    internal struct TCUSER_DOMAIN
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
        public byte[] szName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
        public string szDomain;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=128)]
        public byte[] szPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=128)]
        public byte[] szEmailAddr;
        [MarshalAs(UnmanagedType.Struct)]
        public FILETIME ftLastLoggedIn;
        [MarshalAs(UnmanagedType.Struct)]
        public IWENTRYID_DOMAIN eid;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bSystemAdministrator;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bSecurityAdministrator;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bServerAdministrator;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bActionAdministrator;
        [MarshalAs(UnmanagedType.I4)]
        public uint dwGlobalObjAdministrator;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bReserved2;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bReserved3;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bHiddenUser;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bDisableAccount;
        [MarshalAs(UnmanagedType.I4)]
        public int uat;
        [MarshalAs(UnmanagedType.Struct)]
        public SIDMAX_DOMAIN sid;
        [MarshalAs(UnmanagedType.I4)]
        public uint dwReserved;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bDefaultAdministratorAccount;
    }
    /// <summary>
    /// StandardDate and DaylightDate are private but still take their place in the sequential
    /// layout, so the fields after them land at the right offsets. Only code inside the struct can
    /// read them, and the total is 172 + 256 + 4 = 432 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct TIME_ZONE_INFORMATION_DOMAIN
    {
        public int Bias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string StandardName;
        private _SYSTEMTIME_DOMAIN StandardDate;
        public int StandardBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DaylightName;
        private _SYSTEMTIME_DOMAIN DaylightDate;
        public int DaylightBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string TimeZoneKeyName;
        public bool DynamicDaylightTimeDisabled;
    }
}

namespace FennoRen.Bpa.BpaApi.NativeStructures.Variables
{
    /// <summary>
    /// The values are single bits, so TPF_IN | TPF_OUT gives 3, a valid value even though no member
    /// has that name.
    /// </summary>
    internal enum TASKPARAMFLAGS_DOMAIN
    {
        TPF_IN = 1,
        TPF_OUT = 2,
    }
    internal enum TASKVARIABLECATEGORY_DOMAIN
    {
        TVC_VARIABLE,
        TVC_PARAMETER,
    }
    /// <summary>
    /// As with the parameter flags, TVO_ENCRYPTED | TVO_ARRAY gives 3, which describes an encrypted
    /// array.
    /// </summary>
    internal enum TASKVARIABLEOPTIONS_DOMAIN
    {
        TVO_ENCRYPTED = 1,
        TVO_ARRAY = 2,
    }
    /// <summary>
    /// The members before TVT_STRUCTURED take the implicit values 0 to 5, so TVT_PASSWORD is 5,
    /// while TVT_STRUCTURED is set explicitly to 256.
    /// </summary>
    internal enum TASKVARIABLETYPE_DOMAIN
    {
        TVT_VARIANT,
        TVT_DEPREC_STRING,
        TVT_DEPREC_NUMERIC,
        TVT_DEPREC_DATETIME,
        TVT_DEPREC_CURRENCY,
        TVT_PASSWORD,
        TVT_STRUCTURED = 256,
    }
}

namespace FennoRen.Bpa.BpaApi.Repositories
{
    /// <summary>
    /// The interface combines the config store, the native store and the container contracts and
    /// adds a lookup of a store limited to one scope entry.
    /// </summary>
    internal interface ISecuredConfigStore : IConfigStore, INativeStore, IObjectContainer<IStoreMainDomain>
    {
        IScopedConfigStore GetScopedConfigStore(IEntryId scope);
    }
}

namespace FennoRen.Bpa.BpaApi.Scopes.Agents
{
    internal interface IAgentRegistrar
    {
        IInternalBpaSession Session { get; set; }
        /// <summary>
        /// Unregistering uses the native entry id together with the instance and computer name,
        /// whereas IAgentsRepository.UnregisterAgent takes only an IEntryId.
        /// </summary>
        void UnRegisterAgent(IWENTRYID_DOMAIN eidAgent, string pbstrEPAInstanceName, string pbstrComputerName);
    }
}

namespace FennoRen.Bpa.BpaApi.Scopes.Agents.DataRepository
{
    /// <summary>
    /// The session is assigned through a settable property rather than passed in, as it is in
    /// IAgentRegistrar.
    /// </summary>
    public interface IAgentsRepository
    {
        IEnumerable<IEntryChunksSetWithId> ListItems();
        void UnregisterAgent(IEntryId agentId);
        IBpaSession Session { get; set; }
    }
}

namespace FennoRen.Bpa.BpaApi.Scopes.Locking
{
    /// <summary>
    /// The lock flag is received as the native int rather than a bool, next to the raw lock info
    /// struct, and the factory turns both into an ILockInfo.
    /// </summary>
    internal delegate ILockInfo LockInfoFactory(int nativebIsLocked, LOCKINFO_DOMAIN nativeLockInfo);
}

namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    /// <summary>
    /// One factory returns the concrete GlobalImpersonationSettings class and the next returns the
    /// internal interface, both from the same chunk set.
    /// </summary>
    internal delegate GlobalImpersonationSettings ImpersonationSettingsClassFactory(IEntryChunksSet chunksSet);
    internal delegate IGlobalImpersonationSettingsInternal ImpersonationSettingsFactory(IEntryChunksSet chunksSet);
}

namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal delegate IShortcut CreateShortcutFactory(IStoreEdgeId shortcutEdgeId, IShortcutChunksSet chunksSet);
    internal delegate IShortcutGroup CreateShortcutGroupFactory(IStoreEdgeId shortcutGroupEdgeId, IShortcutGroupChunksSet chunksSet);
    /// <summary>
    /// These make blank chunk sets, whereas the two default data factories below fill in a new set
    /// for a given name.
    /// </summary>
    internal delegate IShortcutChunksSet EmptyNewShortcutChunksSetFactory();
    internal delegate IShortcutGroupChunksSet EmptyNewShortcutGroupChunksSetFactory();
    internal interface INewShortcutDefaultDataFactory
    {
        IShortcutChunksSet NewShortcutChunksSet(string name);
    }
    internal interface INewShortcutGroupDefaultDataFactory
    {
        IShortcutGroupChunksSet NewShortcutGroupChunksSet(string name);
    }
    internal interface IShortcutChunksSet
    {
        IEntryChunksSet ChunksSet { get; }
        string Name { get; set; }
        IEntryId TargetEntryId { get; set; }
        int Index { get; set; }
        int IconIndex { get; set; }
        Guid IconGuid { get; set; }
        Guid ToolCategoryIconGuid { get; set; }
        string ToolCategoryName { get; set; }
        DateTime CreatedAt { get; set; }
        DateTime UpdatedAt { get; set; }
    }
    /// <summary>
    /// Both methods take the same arguments; one creates the shortcut on the store and the other
    /// only in memory.
    /// </summary>
    internal interface IShortcutCreationService
    {
        IShortcut CreateNewOnStore(IEntryId shortcutGroupId, string name, IEntryId targetEntryId, int iconIndex);
        IShortcut CreateNewInMemory(IEntryId shortcutGroupId, string name, IEntryId targetEntryId, int iconIndex);
    }
}
