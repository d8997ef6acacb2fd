/*
 * Declares the shared contracts of the API layer: factory delegates that build domain objects from
 * chunk data, identifiers and services, the ENTRYTYPE_DOMAIN numbering of store entry kinds, and
 * interfaces for stores, repositories, identity, permissions, errors and settings. Data moves
 * mostly as IEntryChunksSet values. Stores and repositories load and save them by IEntryId,
 * factory delegates wrap them into typed chunk sets and domain objects, and the ToChunkSet methods
 * on settings interfaces turn edited state back into chunk sets. Many factories take Func or
 * Action callbacks instead of values, so the objects they build read and write state through their
 * callers.
 */
namespace FennoRen.Bpa.BpaApi {
    
    
    
    /// <summary>
    /// Takes no arguments, so anything the enumerator needs has to come from the target the
    /// delegate is bound to.
    /// </summary>
    internal delegate Data.IActionProvidersEnumerator CreateActionProvidersEnumeratorDelegate();
    
    /// <summary>
    /// Has the same shape as EntryChunksSetFactory, so either one can turn stored bytes into a
    /// chunk set.
    /// </summary>
    internal delegate IEntryChunksSet CreateChunksSetFactoryDelegate(byte[] bytes);
    
    internal delegate IItemCategory CreateItemCategoryDelegate(IByteConvertionService convertionService, string name, string description);
    
    internal delegate INationalHoliday CreateNationalHolidayDelegate(string description, string category, System.DateTime date);
    
    /// <summary>
    /// The SidMax factory is passed in as a delegate, so the user object can build ISidMax values
    /// itself whenever it calls it. The tcUserData bytes carry the user's source data.
    /// </summary>
    internal delegate INativeUser CreateNativeUserDelegate(IEntryId entryId, IByteConvertionService convertionService, CreateSidMaxDelegate sidmaxFactory, byte[] tcUserData);
    
    /// <summary>
    /// Differs from CreateNativeUserDelegate only in having no byte array, so the user is built
    /// without source data.
    /// </summary>
    internal delegate INativeUser CreateNativeUserWithDefaultValuesDelegate(IEntryId entryId, IByteConvertionService convertionService, CreateSidMaxDelegate sidmaxFactory);
    
    /// <summary>
    /// Turns a native SIDMAX_DOMAIN structure into ISidMax. Both native-user factories take a
    /// delegate of this type.
    /// </summary>
    internal delegate ISidMax CreateSidMaxDelegate(SIDMAX_DOMAIN sidmax);
    
    internal delegate IStep CreateStepDelegate(IStoreEdgeId edgeId, IEntryChunksSet chunksSet);
    
    /// <summary>
    /// This is the fullest of three registry factory shapes: prefix and scope here, prefix only, or
    /// no arguments. Callers pick the one that matches what they know.
    /// </summary>
    internal delegate ISystemRegistry32 CreateSystemRegistry32ServiceDelegate(string pathPrefix, FennoRen.Bpa.BpaApi.SystemRegistry.RegistryScopeEnum scope);
    
    internal delegate ISystemRegistry32 CreateSystemRegistry32ServiceParameterlessDelegate();
    
    internal delegate ISystemRegistry32 CreateSystemRegistry32ServiceWithPrefixDelegate(string pathPrefix);
    
    /// <summary>
    /// The same kind of types-directory string is given to EntryFieldsSetFactory.
    /// </summary>
    internal delegate ITCBinder CreateTCBinderDelegate(string tcTypesDir);
    
    internal delegate ITimeGrid CreateTimeGridDelegate(_TIMEGRID_DOMAIN timeGrid);
    
    internal delegate DecisionOnlyTaskException DecisionOnlyTaskExceptionFactory();
    
    /// <summary>
    /// Unlike IAvailableStepsList.AddDecision, this factory requires an IStepType, so whoever calls
    /// it must supply the decision's step type.
    /// </summary>
    internal delegate IDecisionStepEditorTaskContextAware DecisionStepEditorFactory(IEntryId taskId, string name, IStepType stepType, ITaskControlFlow controlFlow, IEntryChunksSet stepData, IEntryId entryId);
    
    /// <summary>
    /// Receives the decision editor that failed, so the exception can carry the step that has no
    /// branch.
    /// </summary>
    internal delegate DecisionWithoutAnyBranchException DecisionWithoutAnyBranchExceptionFactory(IDecisionStepEditor invalidDecision);
    
    internal delegate DefaultUser DefaultUserFactory(IEntryId entryId);
    
    internal delegate IDisallowedAllFolderPermissionMembersAccessPolicy DisallowedAllFolderPermissionMembersAccessPolicyFactory(string message);
    
    /// <summary>
    /// Members 0 through 54 are numbered one after another, followed by ET_CUSTOM at 100 and two
    /// more at 222 and 223. Casting an integer to this enum is not checked, so a value in one of
    /// the gaps, such as 60, still converts but matches no named member. INativeStore.CreateEntry
    /// takes a member of this enum together with a Guid type.
    /// </summary>
    public enum ENTRYTYPE_DOMAIN {
        
        ET_USER = 0,
        
        ET_FOLDER = 1,
        
        ET_SCHEDULE = 2,
        
        ET_TASK = 3,
        
        ET_ACTION = 4,
        
        ET_ACTIONPROVDATA = 5,
        
        ET_CONDITION = 6,
        
        ET_FLOW = 7,
        
        ET_RUNTIMES = 8,
        
        ET_APDROOT = 9,
        
        ET_REPOSITORY = 10,
        
        ET_MEMORYENTRY = 11,
        
        ET_APLOGENTRY = 12,
        
        ET_TASKRUN = 13,
        
        ET_PERMISSION = 14,
        
        ET_SYSLOGENTRY = 15,
        
        ET_SYSTEM = 16,
        
        ET_ADDRBOOKCONT = 17,
        
        ET_ADDRBOOKENTRY = 18,
        
        ET_SECURITYLOGENTRY = 19,
        
        ET_SALENTRY = 20,
        
        ET_QUEUECONTROL = 21,
        
        ET_QUEUEENTRY = 22,
        
        ET_TRIGGERENTRY = 23,
        
        ET_EVENT = 24,
        
        ET_REPOSITORYROWDESCRIPTION = 25,
        
        ET_REPOSITORYROWDATA = 26,
        
        ET_EVENTAGENT = 27,
        
        ET_EPLOGENTRY = 28,
        
        ET_NEWTCTYPES = 29,
        
        ET_STRUCTVARTYPE = 30,
        
        ET_GLOBALROOT = 31,
        
        ET_GLOBALVARCFG = 32,
        
        ET_GLOBALFORMULACFG = 33,
        
        ET_GLOBALFUNCTIONCFG = 34,
        
        ET_RESILIENCELOGENTRY = 35,
        
        ET_TRANSACTIONROOT = 36,
        
        ET_TRANSACTION = 37,
        
        ET_USERGROUP = 38,
        
        ET_USERGROUPSROOT = 39,
        
        ET_STOREID = 40,
        
        ET_WORKFLOWROOT = 41,
        
        ET_WORKFLOWJOBS = 42,
        
        ET_WORKFLOWJOB = 43,
        
        ET_REPSEARCHROOT = 44,
        
        ET_REPSEARCH = 45,
        
        ET_TABLEPROFILES = 46,
        
        ET_TABLEPROFILE = 47,
        
        ET_TSDROOT = 48,
        
        ET_WORKFLOWCONFIGURATION = 49,
        
        ET_SHARED = 50,
        
        ET_SHAREDGROUP = 51,
        
        ET_SHAREDCOLLECTION = 52,
        
        ET_SHAREDITEM = 53,
        
        ET_AUDIT = 54,
        
        ET_CUSTOM = 100,
        /// <summary>
        /// These two sit outside the 0–54 run and after ET_CUSTOM, so a loop from ET_USER to
        /// ET_AUDIT never reaches them.
        /// </summary>
        ET_REPOSITORYCOLUMNDATA = 222,
        ET_REPOSITORYPERMISSION = 223,

        // The names other parts use for these types.
        ETDEFINITION = ET_USER,
        /// <summary>
        /// Each alias has the same underlying value as its target. ETDEFINITION and ET_USER are
        /// both 0, so == treats them as equal, a switch cannot use both as case labels, and
        /// Enum.ToString on such a value may return either name.
        /// </summary>
        ETFOLDER = ET_FOLDER,
        ENTRYTYPE_DATA_SOURCE = ET_ACTIONPROVDATA,
        PROPERTY = ET_MEMORYENTRY,
        /// <summary>
        /// edtBag is 100, the same value as ET_CUSTOM.
        /// </summary>
        edtBag = ET_CUSTOM,
        RepositorySchema = ET_REPOSITORYROWDESCRIPTION,
        ENTRY_CONTAINER = ET_REPOSITORY,
        /// <summary>
        /// ENTRY_REGISTRATION is 223, the same value as ET_REPOSITORYPERMISSION.
        /// </summary>
        ENTRY_REGISTRATION = ET_REPOSITORYPERMISSION,
    }
    
    /// <summary>
    /// Parameterless, unlike EntryChunksSetFactory, which needs stored bytes to start from.
    /// </summary>
    internal delegate IEntryChunksSet EmptyChunksSetFactory();
    
    internal delegate IGlobalVariableChunksSet EmptyGlobalVariableChunksSetFactory();
    
    internal delegate ITaskChunksSet EmptyTaskChunksSetFactory();
    
    internal delegate IEntryChunksSet EntryChunksSetFactory(byte[] data);
    
    /// <summary>
    /// Pairs an id with its data. IEntryChunksSetWithId is the element type that the ListItems
    /// methods of the repositories and the native store return.
    /// </summary>
    internal delegate IEntryChunksSetWithId EntryChunksSetWithIdFactory(IEntryId id, IEntryChunksSet chunksSet);
    
    internal delegate IEntryFieldsSet EntryFieldsSetFactory(IEntryChunksSet cdata, string tcTypesDir);
    
    /// <summary>
    /// Input and output are both IEntryId, so an identity function is a valid mapping that leaves
    /// ids unchanged.
    /// </summary>
    internal delegate IEntryId EntryIdMapperDelegate(IEntryId entryId);
    
    internal delegate EntryLockedExceptionImpl EntryLockedExceptionImplFactory(string message);
    
    /// <summary>
    /// Has the same parameter list as IExceptionFactory.NewEntryNotFoundException.
    /// </summary>
    internal delegate EntryNotFoundException EntryNotFoundExceptionImplFactory(string contextDescription, IEntryId lookingEntryId, System.Exception innerException);
    
    /// <summary>
    /// The task id is taken as Func&lt;uint&gt;, so the wrapper reads it each time it calls the
    /// function, not once when it is created.
    /// </summary>
    internal delegate IErrorTranslatedRunPending ErrorTranslatedRunPendingFactory(IRunPending innerTaskRun, System.Func<uint> getTaskId);
    
    /// <summary>
    /// Public, while most delegates here are internal.
    /// </summary>
    public delegate IEventEntriesCollection EventEntriesCollectionFactory(FennoRen.Bpa.IEventLogViewSettings viewSettings, ISqlConditionProvider conditionSql);
    
    /// <summary>
    /// Takes any number of child conditions through an IEnumerable. The OR factory below has the
    /// same shape.
    /// </summary>
    internal delegate IEventLogLogicalAndSqlCondition EventLogLogicalAndSqlConditionFactory(System.Collections.Generic.IEnumerable<IEventQuerySqlConditionBase> conditions);
    
    internal delegate IEventLogLogicalOrSqlCondition EventLogLogicalOrSqlConditionFactory(System.Collections.Generic.IEnumerable<IEventQuerySqlConditionBase> conditions);
    
    internal delegate IEveryoneUser EveryoneUserFactory();
    
    /// <summary>
    /// Through the Func, the holidays object gets the task chunk set each time it calls it, not a
    /// copy fixed at construction.
    /// </summary>
    internal delegate IExcludedNationalHolidays ExcludedNationalHolidaysFactory(System.Func<ITaskChunksSet> getTaskChunksSet);
    
    /// <summary>
    /// Builds an id from the same scope, type Guid and number triple that
    /// IEntryIdFactory.CreateEntryId accepts.
    /// </summary>
    public delegate IEntryId ExplicitValues(EntryScopeEnum scope, System.Guid type, uint id);
    
    /// <summary>
    /// One of two ways to build a package. This one starts from scope, type and raw data; the next
    /// one starts from a whole package binary, such as the output of ToPackageBinary.
    /// </summary>
    internal delegate IExportedChunksSetPackage ExportedChunksSetPackageFromBasicData(EntryScopeEnum dataScope, System.Guid dataType, byte[] data);
    
    internal delegate IExportedChunksSetPackage ExportedChunksSetPackageFromBinary(byte[] packageBinary);
    
    /// <summary>
    /// Flow edges are built in two steps: a plain chunk set becomes an IFlowEdgeChunksSet through
    /// this factory, and FlowEdgeFactory then wraps that in an IFlowEdge.
    /// </summary>
    internal delegate IFlowEdgeChunksSet FlowEdgeChunksSetFactory(IEntryChunksSet chunksSet);
    
    internal delegate IFlowEdge FlowEdgeFactory(IFlowEdgeChunksSet chunksSet);
    
    internal delegate IFolderMixedFolders FolderMixedFoldersFactory(System.Collections.Generic.IEnumerable<IRegularFolder> folders);
    
    internal delegate IFolderMode FolderModeFactory(bool isReadOnly);
    
    internal delegate IFolderPerimissionsChunksSet FolderPerimissionsChunksSetFactory(IEntryChunksSet chunksSet);
    
    /// <summary>
    /// The dependencies object gets property names and a setter as callbacks. Its
    /// NotifyPermissionChanged method takes the same (string, bool) pair as the setter.
    /// </summary>
    internal delegate IFolderPermissionDependencies FolderPermissionDependenciesFactory(System.Func<System.Collections.Generic.IEnumerable<string>> allPropertyNames, System.Action<string, bool> setProperty);
    
    /// <summary>
    /// The access policy arrives as a Func, so the permission asks for the policy in force each
    /// time it calls it.
    /// </summary>
    internal delegate IFolderPermission FolderPermissionFactory(IUser forUser, FennoRen.Bpa.BpaApi.NativeStructures.FOLDER_PERMISSIONS_DOMAIN folderPermissions, IPermissionDataRepository repository, System.Func<IFolderPermissionsMemberAccessPolicy> getCurrentAccessPolicy);
    
    /// <summary>
    /// Builds a policy factory from a callback that answers whether the policy may be modified.
    /// </summary>
    internal delegate IFolderPermissionPolicyFactory FolderPermissionPolicyFactoryFactory(System.Func<bool> hasAccessToModifyPolicy);
    
    internal delegate IFolderPermissions FolderPermissionsFactory(IEntryId folderId, IPermissionDataRepository permissionRepository);
    
    internal delegate IFolderRegularFolders FolderRegularFoldersFactory(System.Collections.Generic.IEnumerable<IRegularFolder> folders);
    
    internal delegate IFolderSolutionSubFolders FolderSolutionSubFoldersFactory(ISolutionRootFolder solutionRoot, System.Collections.Generic.IEnumerable<IRegularFolder> folders);
    
    internal delegate IFolderTasks FolderTasksFactory(System.Collections.Generic.IEnumerable<ITask> tasks);
    
    /// <summary>
    /// The body reads and writes the function's name and full text only through these callbacks,
    /// together with the parameter collection manager.
    /// </summary>
    internal delegate IFunctionBody FunctionBodyFactory(System.Func<string> getName, System.Func<string> getFullBody, System.Action<string> setFullBody, IFunctionParameterCollectionManager parameterCollection);
    
    /// <summary>
    /// The parameters object works on the TASKFUNCTION_DOMAIN configuration through a getter and a
    /// setter, and exposes the parameters as a FUNCTIONPARAMETER_DOMAIN array.
    /// </summary>
    internal delegate IFunctionParameters FunctionParametersFactory(System.Func<FennoRen.Bpa.BpaApi.NativeStructures.TASKFUNCTION_DOMAIN> getConfig, System.Action<FennoRen.Bpa.BpaApi.NativeStructures.TASKFUNCTION_DOMAIN> setConfig);
    
    internal delegate IGenericErrorTranslationInterceptor GenericErrorTranslationInterceptorFactory();
    
    /// <summary>
    /// The value chunk set comes in as Lazy, so it is only produced when Value is first read, and
    /// later reads return the same instance.
    /// </summary>
    internal delegate IGlobalVariableChunksSet GlobalVariableChunksSetFactory(IEntryChunksSet configChunksSet, System.Lazy<IEntryChunksSet> valueChunksSetFun);
    
    internal delegate IGlobalVariable GlobalVariableFactory(IStoreEdgeId storeEdgeId, IGlobalVariableChunksSet chunksSet);
    
    /// <summary>
    /// Step editors can be enumerated, added and removed, but there is no indexer or count.
    /// </summary>
    internal interface IAvailableStepsList : System.Collections.Generic.IEnumerable<IInternalStepEditor>, System.Collections.IEnumerable {
        
        /// <summary>
        /// entryId defaults to null, so callers may leave it out.
        /// </summary>
        IInternalStepEditor Add(IEntryId taskId, string name, IStepType stepType, ITaskControlFlow controlFlow, IEntryChunksSet stepData, IEntryId entryId = null);

        IDecisionStepEditorTaskContextAware AddDecision(IEntryId taskId, string name, ITaskControlFlow controlFlow, IEntryChunksSet stepData, IEntryId entryId = null);
        
        /// <summary>
        /// Accepts any IStepEditor, which is wider than the IInternalStepEditor elements the list
        /// enumerates.
        /// </summary>
        void Remove(IStepEditor stepEditor);
    }
    
    /// <summary>
    /// Has four levels, from error down to verbose. Errors can be traced either as an exception or
    /// as text.
    /// </summary>
    internal interface IBpaApiTracer {
        
        void TraceError(System.Exception error);
        
        void TraceError(string logText);

        void TraceWarning(string logText);
        
        void TraceInfo(string logText);
        
        void TraceVerbose(string logText);
    }
    
    /// <summary>
    /// Each direction comes as a string overload and a byte array overload, and every call takes
    /// the key as a string.
    /// </summary>
    internal interface IBpaDataCrypt {

        string DecryptString3DES(string encryptedValue, string key);

        byte[] DecryptData3DES(byte[] encryptedValue, string key);
        
        string EncryptString3DES(string value, string key);
        
        byte[] EncryptData3DES(byte[] value, string key);
    }
    
    /// <summary>
    /// Inherits the builder, and every builder method returns this interface, so context calls
    /// chain and end in Call, as in WithTaskId(7).WithEntryId(id).Call(job).
    /// </summary>
    internal interface ICallableWithErrorPolicy : ICallableWithErrorPolicyBuilder {
        
        T Call<T>(System.Func<T> job);
        
        void Call(System.Action job);
        
        /// <summary>
        /// Gives access to error wrapping for an exception that was caught elsewhere, without
        /// running a job.
        /// </summary>
        System.Exception WrapError(System.Exception exception);
    }
    
    /// <summary>
    /// Each method sets one context value, and IErrorContext has a matching member for each:
    /// TaskId, ContextEntryId, ContextParentEntryId, ContextGuidEntryType, NamedItems,
    /// InovationTargetMethod and InvocationTargetType.
    /// </summary>
    internal interface ICallableWithErrorPolicyBuilder {
        
        ICallableWithErrorPolicy WithTaskId(uint taskId);

        ICallableWithErrorPolicy WithEntryId(IEntryId contextEntryId);
        
        ICallableWithErrorPolicy WithParentId(IEntryId contextParentEntryId);
        
        ICallableWithErrorPolicy WithEntryType(System.Guid contextGuidEntryType);
        
        ICallableWithErrorPolicy WithNamedValue(string name, object value);
        
        ICallableWithErrorPolicy WithMethod(System.Reflection.MethodInfo invocationTargetMethod);

        ICallableWithErrorPolicy WithType(System.Type invoctionTargetType);
    }
    
    /// <summary>
    /// Reports cancellation by throwing, not by returning a flag.
    /// </summary>
    internal interface ICancellationService {
        
        void ThrowIfCancellationRequested();
    }
    
    /// <summary>
    /// Combines a list of categories with ToChunkSet. The holidays, event log, notifications and
    /// impersonation settings interfaces follow the same pattern.
    /// </summary>
    internal interface ICategoriesSettingsInternal : ICategoriesSettings, System.Collections.Generic.IList<IItemCategory>, System.Collections.Generic.ICollection<IItemCategory>, System.Collections.Generic.IEnumerable<IItemCategory>, System.Collections.IEnumerable {
        
        IEntryChunksSet ToChunkSet();
    }
    
    /// <summary>
    /// All results come back through out parameters. RequestStatusList and GetServerOptions take a
    /// nint pointer by value, while DoSysTaskEx returns its pointer through out.
    /// </summary>
    public interface IClientConnectorDomain {
        
        void Logon(string strServer, out IWENTRYID_DOMAIN peidUserEntry);
        
        void LogonAsUser(string strServer, string strUserName, string strPassword, string strDomain, out IWENTRYID_DOMAIN peidUserEntry);
        
        void GetWindowsUser(out string strUserName, out string strDomain);
        
        void GetSessionID(out uint pdwSessionID);
        
        void GetStore(_STORETYPE_DOMAIN StoreType, out IStoreMainDomain ppStore);

        void RequestStatusList(uint dwReserved1, out uint pdwSlots, out uint pdwStructs, nint ppStatusEntries);
        
        void RequestServerTime(uint dwReserved1, out _FILETIME_DOMAIN pSystemTime, out _FILETIME_DOMAIN pLocalTime, out _IW_TIME_ZONE_INFORMATION_DOMAIN pTzi);

        void NamedLogon(string strServer, string strUserName, string strPassword, out IWENTRYID_DOMAIN peidUserEntry);
        
        void TerminateTask(System.Guid guidTaskInstance);
        
        void GetMainLicense(out _LICENSEENTRY_DOMAIN pLicInfo);
        
        void GetServerOptions(out uint pcbData, nint ppbData);
        
        /// <summary>
        /// pbData is passed by reference together with a separate byte count, cbData.
        /// </summary>
        void SetServerOptions(uint cbData, ref byte pbData);
        
        void DoSysTask(uint dwSysTaskCmd, ref _SYSTASKPARAMS_DOMAIN pParams);
        
        void GetLoggedOnUsers(out uint pdwUsers, out byte[] pprgEntries);
        
        void ScheduleNow(uint taskId);
        
        void DoSysTaskEx(uint dwSysTaskCmd, out uint lpcbData, out nint ppData);
    }
    
    /// <summary>
    /// Holds the fields shared by variable chunk sets. IGlobalVariableChunksSet extends it with
    /// names, timestamps and value access.
    /// </summary>
    internal interface ICommonVariableChunksSet {
        
        bool IsNew {
            get;
            set;
        }
        
        string ConfigName {
            get;
            set;
        }
        
        bool IsEncrypted {
            get;
            set;
        }
        
        bool IsArray {
            get;
            set;
        }
        
        string Description {
            get;
            set;
        }
        
        FennoRen.Bpa.BpaApi.NativeStructures.Variables.TASKVARIABLETYPE_DOMAIN Type {
            get;
            set;
        }
        
        System.Guid CustomVariableType {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Joins the native store operations with the underlying IStoreMainDomain, which it exposes as
    /// ContainedObject through IObjectContainer.
    /// </summary>
    internal interface IConfigStore : INativeStore, IObjectContainer<IStoreMainDomain> {
        
        bool AreGlobalsSupported {
            get;
        }
    }
    
    /// <summary>
    /// Supports only enumeration, Add and Remove, with no indexer and no count.
    /// </summary>
    internal interface IConstrainedList<T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable {
        
        void Add(T item);

        void Remove(T item);
    }
    
    internal interface IControlFlowValidator {
        
        bool ThrowIfInvalid(ITaskControlFlow controlFlow, bool throwFlowErrors);
    }
    
    /// <summary>
    /// Returns the native user together with its source chunk data. ICurrentUserProvider returns
    /// the plain IUser.
    /// </summary>
    internal interface ICurrentNativeUserProvider {
        
        INativeUserWithSourceData GetCurrentUser();
    }
    
    /// <summary>
    /// Code that reads the clock through this interface can be given any clock. It offers both
    /// local and UTC time.
    /// </summary>
    internal interface ICurrentTime {
        
        System.DateTime Now {
            get; 
        }
        
        System.DateTime UtcNow {
            get; 
        }
    }
    
    internal interface ICurrentUserProvider {

        IUser GetCurrentUser();
    }
    
    /// <summary>
    /// Load and Save work on whole chunk sets keyed by IEntryId, and ListItems takes a per-entry
    /// predicate over id and data.
    /// </summary>
    internal interface IDataRepository {
        
        void Save(IEntryId id, IEntryChunksSet data);
        
        void Delete(IEntryId entryId);
        
        IEntryChunksSet Load(IEntryId entryId);
        
        System.Collections.Generic.IEnumerable<IEntryChunksSetWithId> ListItems(System.Func<IEntryId, IEntryChunksSet, bool> onEntryJob);
    }
    
    internal interface IEntriesCopying {
        
        /// <summary>
        /// afterLoad defaults to null. The second overload also names the target origin, where this
        /// one gives only the target parent.
        /// </summary>
        IEntryId CopyTree(IEntryId targetParentId, IEntryOrigin sourceOrigin, IEntryId sourceEntryId, BeforeSavingEntryDelegate beforeSave, AfterLoadingEntryDelegate afterLoad = null);
        
        IEntryId CopyTree(IEntryOrigin targetOrigin, IEntryId targetParentId, IEntryOrigin sourceOrigin, IEntryId sourceEntryId, BeforeSavingEntryDelegate beforeSave, AfterLoadingEntryDelegate afterLoad = null);
    }
    
    /// <summary>
    /// Converts in both directions between IEntryId and the native IWENTRYID_DOMAIN. CreateEntryId
    /// accepts the scope either as a raw uint or as EntryScopeEnum.
    /// </summary>
    internal interface IEntryIdFactory {
        
        IEntryId CreateRootEntryId();
        
        IEntryId CreateEntryId(uint scope, System.Guid type, uint id);
        
        IEntryId CreateEntryId(EntryScopeEnum scope, System.Guid type, uint id);
        
        IEntryId CreateEntryId(IWENTRYID_DOMAIN entryId);
        
        IWENTRYID_DOMAIN CreateTcIwEntryId(IEntryId entryId);
        
        IWENTRYID_DOMAIN CreateTcIwEntryId();
        
        IWENTRYID_DOMAIN CreateTcIwEntryId(EntryScopeEnum scope, System.Guid type, uint id);
    }
    
    internal interface IEntryIdGenerator {

        IEntryId NextStoreId(EntryScopeEnum scope, System.Guid type);
    }
    
    /// <summary>
    /// ToString and Parse form a pair, so a formatted id can be read back with Parse.
    /// </summary>
    internal interface IEntryIdPrettyFormatter {

        string ToString(IEntryId entryId);

        IEntryId Parse(string entryIdString);
    }
    
    /// <summary>
    /// Has named shortcuts for folders, tasks, shortcut groups and shortcuts, plus a general NextId
    /// that takes a scope and a type.
    /// </summary>
    internal interface IEntryIdSequence {
        
        IEntryId NextFolderId();

        IEntryId NextTaskId();

        IEntryId NextShortcutGroupId();

        IEntryId NextShortcutId();
        
        IEntryId NextId(EntryScopeEnum scope, System.Guid type);
    }
    
    /// <summary>
    /// Pairs a config store with a way to get a data mapper. The name NewDataMapper suggests a
    /// separate mapper per call.
    /// </summary>
    internal interface IEntryOrigin {
        
        IConfigStore ConfigStore {
            get; 
        }
        
        IIncommingEntryDataMapper NewDataMapper();
    }
    
    internal interface IEntryOriginProvider {
        
        IEntryOrigin Origin {
            get; 
        }
    }
    
    internal interface IErrorContext {
        
        /// <summary>
        /// Nullable, so a task id that was never set stays distinct from task id 0.
        /// </summary>
        System.Nullable<uint> TaskId {
            get; set;
        }
        
        IEntryId ContextEntryId {
            get; set;
        }
        
        IEntryId ContextParentEntryId
        {
            get; set;
        }
        
        System.Nullable<System.Guid> ContextGuidEntryType {
            get; set;
        }
        
        System.Reflection.MethodInfo InovationTargetMethod {
            get; set;
        }
        
        System.Type InvocationTargetType {
            get; set;
        }
        
        /// <summary>
        /// Redeclared here so the contract states that the context has a text form.
        /// </summary>
        string ToString();
        
        System.Collections.Generic.IDictionary<string, object> NamedItems {
            get; 
        }
    }
    
    internal interface IEventLogSettingsInternal : IEventLogSettings {
        
        IEntryChunksSet ToChunkSet();
    }
    
    /// <summary>
    /// The name exceptions take an inner exception of their own type, while the other methods
    /// accept a general or security exception.
    /// </summary>
    internal interface IExceptionFactory {
        
        TaskRunException NewTaskRunException(string message, System.Exception innerException);
        
        EntryNotFoundException NewEntryNotFoundException(string contextDescription, IEntryId lookingEntryId, System.Exception innerException);
        
        AccessDeniedException NewAccessDeniedException(string contextDesciption, System.Security.SecurityException innerException);
        
        PublicOperationException NewGenericException(string contextDescription, System.Exception innerException);
        
        NameBlankException NewNameBlankException(string contextDescription, NameBlankException innerException);

        NameTooLongException NewNameTooLongException(string contextDescription, NameTooLongException innerException);
    }
    
    /// <summary>
    /// Offers two outputs, raw data and the full package binary. ExportedChunksSetPackageFromBinary
    /// reads the second form back in.
    /// </summary>
    internal interface IExportedChunksSetPackage {
        
        byte[] ToRawData();

        void RaiseIsNotValidForTool(EntryScopeEnum scope, System.Guid type);

        byte[] ToPackageBinary();
    }
    
    /// <summary>
    /// Every open method returns a Stream, and each one names a different open mode.
    /// </summary>
    internal interface IFileSystem {
        
        bool FileExists(string filePath);

        System.IO.Stream OpenWrite(string filePath);

        System.IO.Stream OpenCreate(string filePath);

        System.IO.Stream OpenRead(string filePath);
        
        System.IO.Stream OpenReadWrite(string filePath);
    }
    
    internal interface IFlowEdge {
        
        IEntryId To {
            get; 
        }
        
        IEntryId From {
            get; 
        }
        
        IEntryChunksSet ToChunksSet();
    }
    
    /// <summary>
    /// Unlike IFlowEdge, its endpoints can be set, and it also carries IsElse, Label, Name,
    /// Description and XML custom data. Data gives access to the chunk set underneath.
    /// </summary>
    internal interface IFlowEdgeChunksSet {
        
        IEntryId From {
            get; set;
        }
        
        IEntryId To {
            get; set;
        }
        
        bool IsElse {
            get; set;
        }
        
        string Label {
            get; set;
        }
        
        string Name {
            get; set;
        }
        
        string Description {
            get; set;
        }
        
        System.Xml.Linq.XElement CustomData {
            get; set;
        }

        IEntryChunksSet Data {
            get;
        }
    }
    
    internal interface IFolderCreationService {
        
        /// <summary>
        /// Returns the new folder paired with an Action that takes an IEntryId. The on-store
        /// variant returns only the folder.
        /// </summary>
        System.ValueTuple<IFolder, System.Action<IEntryId>> CreateNewInMemory(IEntryId parentFolderId, string name);
        
        IFolder CreateNewOnStore(IEntryId parentFolderId, string name);
        
        IFolder CreateFromFolder(IEntryId parentFolderId, string name, IFolder sourceFolder);
    }
    
    internal interface IFolderDataRepository {
        
        /// <summary>
        /// Save returns an IStoreEdgeId and Create returns the new IEntryId under parentId, so
        /// callers get the id that was stored.
        /// </summary>
        IStoreEdgeId Save(IStoreEdgeId edgeId, IEntryChunksSet data);
        
        IEntryId Create(IEntryId parentId, IEntryChunksSet data);

        void Delete(IEntryId entityId);

        IEntryChunksSet Load(IEntryId entryId);
        
        System.Collections.Generic.IEnumerable<IEntryChunksSetWithId> ListItems(System.Func<IEntryId, IEntryChunksSet, bool> onEntryJob);
    }
    
    internal interface IFolderNamingPolicy {
        
        void ValidateFolderName(string name);
    }
    
    /// <summary>
    /// Most checks have two overloads, one taking the folder's chunk set and one taking its id.
    /// CanChangeCreateSubfolders takes only an id. The content-change and content-delete checks
    /// return two named flags, any and own, instead of a single bool.
    /// </summary>
    internal interface IFolderOperationPolicy {
        
        bool CanChangeFolderItself(IEntryChunksSet folderChunksSet);

        bool CanChangeFolderItself(IEntryId folderId);

        bool CanReadContentFolder(IEntryChunksSet folderChunksSet);

        bool CanReadContentFolder(IEntryId folderId);

        bool CanReadTasksDetails(IEntryId folderId);

        bool CanReadTasksDetails(IEntryChunksSet folderChunksSet);

        bool IsVisibleFolder(IEntryChunksSet folderChunksSet);

        bool IsVisibleFolder(IEntryId folderId);

        (bool any, bool own) CanChangeFolderContent(IEntryChunksSet folderChunksSet);

        (bool any, bool own) CanChangeFolderContent(IEntryId folderId);

        bool CanChangeCreateSubfolders(IEntryId folderId);

        (bool any, bool own) CanDeleteFolderContent(IEntryChunksSet folderChunksSet);
        
        (bool any, bool own) CanDeleteFolderContent(IEntryId folderId);
    }
    
    /// <summary>
    /// Stores permissions as a byte array, with a separate Count and an UpdatedAt time.
    /// </summary>
    internal interface IFolderPerimissionsChunksSet {
        
        int Count {
            get; set;
        }
        
        byte[] Permissions {
            get; set;
        }
        
        System.DateTime UpdatedAt {
            get; set;
        }
    }
    
    internal interface IFolderPermissionDependencies {
        
        void NotifyPermissionChanged(string propertyName, bool value);
    }
    
    internal interface IFolderPermissionPolicyFactory {
        
        IFolderPermissionsMemberAccessPolicy Policy(IUser forUserPermissions);
    }
    
    internal interface IFoldersStructureService {
        
        /// <summary>
        /// The argument order matters: the ancestor comes first and the descendant second.
        /// </summary>
        bool IsAncestor(IEntryId potentialAncestor, IEntryId potentialChild);
    }
    
    internal interface IFullProductBpaSessionInternals {
        
        IStoreMainDomain FullProductConfigStore {
            get;
        }
    }
    
    /// <summary>
    /// Pairs a setter with a getter, so the store that SetFullProductConfigStore receives is what
    /// FullProductConfigStore returns afterward.
    /// </summary>
    internal interface IFullProductConfigStoreProvider {

        void SetFullProductConfigStore(IStoreMainDomain storeMain);

        IStoreMainDomain FullProductConfigStore {
            get;
        }
    }
    
    /// <summary>
    /// FullBody is read-only. It is produced by RegenerateFullBody, while Name and InnerBody can be
    /// set directly.
    /// </summary>
    internal interface IFunctionBody {
        
        string FullBody {
            get;
        }

        string InnerBody {
            get; set;
        }
        
        string Name {
            get; set;
        }

        void RegenerateFullBody();
    }
    
    /// <summary>
    /// Parameters report deletes, renames and data changes to their manager through the Notify
    /// methods. OnChanged is an event with no arguments.
    /// </summary>
    internal interface IFunctionParameterCollectionManager : IFunctionParameterCollection, System.Collections.Generic.IEnumerable<IFunctionParameter>, System.Collections.IEnumerable {
        
        void NotifyParameterDeleting(IFunctionParameter eventSource, string name);
        
        void NotifyParameterKeyUpdating(IFunctionParameter eventSource, string oldName, string newName);
        
        void NotifyParameterDataUpdating(IFunctionParameter eventSource, string name, bool isByVal);

        event System.Action OnChanged;
    }
    
    internal interface IFunctionParameters {
        
        FennoRen.Bpa.BpaApi.NativeStructures.FUNCTIONPARAMETER_DOMAIN[] Parameters {
            get; set;
        }
    }
    
    internal interface IGlobalImpersonationSettingsInternal : IGlobalImpersonationSettings, IImpersonationSettings {
        
        IEntryChunksSet ToChunkSet();
    }
    
    internal interface IGlobalVariableBehaviour : IVariableBehaviour {
        
        void SetModel(IGlobalVariableChunksSet chunksSet);
    }
    
    /// <summary>
    /// The config chunk set is read-only, but the value chunk set can be replaced. The value
    /// timestamps are nullable, so a variable with no stored value has none.
    /// </summary>
    internal interface IGlobalVariableChunksSet : ICommonVariableChunksSet {
        
        string Name {
            get; set;
        }
        
        string ValueName {
            get; set;
        }
        
        IEntryChunksSet InnerConfigChunksSet {
            get;
        }
        
        IEntryChunksSet InnerValueChunksSet {
            get; set;
        }
        
        System.DateTime CreatedAt {
            get; set;
        }
        
        System.DateTime UpdatedAt {
            get; set;
        }
        
        System.Nullable<System.DateTime> ValueCreatedAt {
            get; set;
        }
        
        System.Nullable<System.DateTime> ValueUpdatedAt {
            get; set;
        }

        /// <summary>
        /// isEncrypted defaults to false.
        /// </summary>
        object GetPersitedValue(bool isEncrypted = false);
        
        void SetValue(object value, bool isEncrypted);

        /// <summary>
        /// Takes the native configuration by ref, so the struct is not copied on the way in.
        /// </summary>
        void SetConfig(ref FennoRen.Bpa.BpaApi.NativeStructures.Variables.TASKVARIABLE_DOMAIN variableConfig);
    }
    
    internal interface IGlobalVariableCreationService {
        
        IGlobalVariable CreateNewInMemory(string name);
        
        IGlobalVariable CreateFromVariable(string name, IGlobalVariable sourceVariable);
    }
    
    internal interface IGlobalVariableDataRepository {
        
        System.Collections.Generic.IEnumerable<System.Tuple<IStoreEdgeId, IGlobalVariableChunksSet>> ListItems();
        
        IStoreEdgeId Save(IStoreEdgeId edgeId, IGlobalVariableChunksSet data);

        void Delete(IEntryId entryId);

        IGlobalVariableChunksSet Load(IEntryId entryId);
    }
    
    internal interface IGlobalsConfigRootLocator {
        
        IEntryId GetRoot();
    }
    
    internal interface IGuidGenerator {
        
        System.Guid NewGuid();
    }
    
    internal interface IHolidaysSettingsInternal : IHolidaysSettings, System.Collections.Generic.IList<INationalHoliday>, System.Collections.Generic.ICollection<INationalHoliday>, System.Collections.Generic.IEnumerable<INationalHoliday>, System.Collections.IEnumerable {

        IEntryChunksSet ToChunkSet();
    }
    
    /// <summary>
    /// EntriesMap maps IEntryId to IEntryId. How its keys compare depends on the comparer the
    /// dictionary was created with.
    /// </summary>
    internal interface IIncommingEntryDataMapper {
        
        IEntryChunksSet MapEntryData(IEntryId targetId, IEntryId sourceId, IEntryChunksSet entryChunksSet, IConfigStore globalsConfigStore);
        
        System.Collections.Generic.Dictionary<IEntryId, IEntryId> EntriesMap {
            get;
        }
    }
    
    internal interface IInstanceIdGenerator {
        
        int GenerateId();
    }
    
    /// <summary>
    /// Adds an Equals overload that compares a native IWENTRYID_DOMAIN with an IEntryId without
    /// converting either one.
    /// </summary>
    internal interface IInternalEntryIdComparer : IEntryIdComparer, System.Collections.Generic.IEqualityComparer<IEntryId> {
        
        bool Equals(IWENTRYID_DOMAIN x, IEntryId y);
    }
    
    /// <summary>
    /// A step editor that knows its parent task editor and can be told about start-step changes.
    /// </summary>
    internal interface IInternalStepEditor : IStepEditor, INamedItem {
        
        ITaskEditor ParentTaskEditor {
            get; set;
        }

        void UnmarkAsStart();

        void NotifyStartChanged(StartStepChangedArgs eventArgs);
    }
    
    /// <summary>
    /// ResolveStringDefault takes a component id, a resource id and a default text. One overload
    /// also takes params arguments.
    /// </summary>
    internal interface ILanguageProvider {

        string ResolveHashString(string hashString);

        string ResolveStringDefault(uint componentId, uint resourceId, string defaultValue, params object[] paramArray);

        string ResolveStringDefault(uint componentId, uint resourceId, string defaultValue);
    }
    
    /// <summary>
    /// These members hide the same-named ones in ILinkTargetDataReadOnly. In C#, a class can
    /// satisfy both interfaces with one read-write property each.
    /// </summary>
    internal interface ILinkTargetData : ILinkTargetDataReadOnly {
        
        IStepEditor StepEditor {
            get; set;
        }
        
        bool IsElse {
            get; set;
        }
        
        string ConditionScript {
            get; set;
        }
        
        string Label {
            get; set;
        }
        
        string Description {
            get; set;
        }
    }
    
    internal interface ILinkTargetDataReadOnly {
        
        IStepEditor StepEditor {
            get;
        }
        
        bool IsElse {
            get;
        }
        
        string ConditionScript {
            get;
        }
        
        string Label {
            get;
        }
        
        string Description {
            get;
        }
    }
    
    /// <summary>
    /// Returns the created instance together with its Type, given a type name and an assembly path.
    /// </summary>
    internal interface IManagedObjectFactory {
        
        (object instance, System.Type type) CreateObject(string typeName, string assemblyPath);
    }
    
    public interface IMappableObjectDomain {
        
        string SourceStepName {
            get;
        }
        
        string ParameterName {
            get;
        }
        
        string ParameterDisplayName {
            get;
        }
        
        string ParameterSourceDisplayName {
            get;
        }
        
        int InstanceID {
            get;
        }
        
        ObjectTypeDomain Type {
            get;
        }
        
        object ObjectConfig {
            get;
        }
    }
    
    internal interface INamingPolicy {
        
        void ValidateName(string name);
    }
    
    /// <summary>
    /// SaveEntry can take a parent or leave it out. CreateEntry works either from a type pair or
    /// from a sample id. DeleteEntry and RecursiveDelete are separate operations, and OpenParent
    /// returns the parent's id and data together.
    /// </summary>
    internal interface INativeStore {
        
        void SaveEntry(IEntryId entryId, IEntryId parentId, uint userData, IEntryChunksSet data);
        
        void SaveEntry(IEntryId entryId, uint userData, IEntryChunksSet data);
        
        IEntryId CreateEntry(ENTRYTYPE_DOMAIN etEntryType, System.Guid guidEntryType);

        IEntryId CreateEntry(IEntryId sampleEntryId);

        void DeleteEntry(IEntryId entryId);

        void RecursiveDelete(IEntryId entryId);

        IEntryChunksSet OpenEntry(IEntryId entryId);

        bool DoesEntryExist(IEntryId entryId);

        (IEntryId parentId, IEntryChunksSet parentChuncks) OpenParent(IEntryId childId);

        IEntryId GetParent(IEntryId childId);

        System.Collections.Generic.IEnumerable<IEntryChunksSetWithId> ListItemsByType(System.Guid guidEntryType, System.Func<IEntryId, IEntryChunksSet, bool> filterJob = null);

        System.Collections.Generic.IEnumerable<IEntryChunksSetWithId> ListItemsByParent(IEntryId parent, EntryScopeEnum type, System.Guid guidEntryType, System.Func<IEntryId, IEntryChunksSet, bool> onEntryJob = null);

        System.Collections.Generic.IEnumerable<IEntryId> LookupItemsByParent(IEntryId parent, EntryScopeEnum type, System.Guid guidEntryType, uint lookupNumber, string lookupValue, System.Func<IEntryId, IEntryChunksSet, bool> filterJob = null);
    }
    
    /// <summary>
    /// TNativeItem must be a struct. Save takes the whole sequence of items at once.
    /// </summary>
    internal interface INativeStructureDataRepository<TNativeItem>
        where TNativeItem : struct {
        
        System.Collections.Generic.IEnumerable<TNativeItem> ListItems();

        void Save(System.Collections.Generic.IEnumerable<TNativeItem> items);
    }
    
    internal interface INativeSubroutineDomain {
        
        string Name {
            get; set;
        }
        
        string Description {
            get; set;
        }
        
        string Body {
            get; set;
        }
    }
    
    internal interface INativeUserWithSourceData {
        
        INativeUser NativeUser {
            get;
        }
        
        IEntryChunksSet SourceData {
            get;
        }
    }
    
    internal interface INativeVariableDomain {
        
        string Name {
            get; set;
        }
    }
    
    internal interface INewDefaultPermissionFactory {

        /// <summary>
        /// The caller supplies how a FOLDER_PERMISSIONS_DOMAIN becomes an IFolderPermission.
        /// </summary>
        IFolderPermission NewPermission(IEntryId userId, System.Func<FennoRen.Bpa.BpaApi.NativeStructures.FOLDER_PERMISSIONS_DOMAIN, IFolderPermission> factory);
    }
    
    internal interface INewTaskDefaultDataFactory {

        /// <summary>
        /// New task data starts either from an existing task chunk set or from just a name.
        /// </summary>
        ITaskChunksSet NewTaskChunksSet(ITaskChunksSet sourceTaskChunksSet);

        ITaskChunksSet NewTaskChunksSet(string name);
    }
    
    internal interface INewVariableDefaultDataFactory {
        
        IGlobalVariableChunksSet NewDefaultData(string name);
    }
    
    internal interface INotificationsSettingsInternal : INotificationsSettings {

        IEntryChunksSet ToChunkSet();
    }
    
    /// <summary>
    /// Exposes one contained object of type T. IConfigStore uses it for IStoreMainDomain.
    /// </summary>
    internal interface IObjectContainer<T> {
        
        T ContainedObject {
            get; 
        }
    }
    
    /// <summary>
    /// Entries are keyed by property name, and Item looks one up.
    /// </summary>
    public interface IObjectMapDomain {
        
        void Add(string propertyName, IMappableObjectDomain sourceObject);

        void Clear();

        IMappableObjectDomain Item(string propertyName);
        
        void Remove(string propertyName);
    }
    
    internal interface IObjectStringification {
        
        string Stringify(object subject);
    }
    
    /// <summary>
    /// Exposes encryption only, with no method to decrypt.
    /// </summary>
    internal interface IPasswordEncryptor {
        
        string EncryptPassword(string plainPassword);
    }
    
    /// <summary>
    /// Save stores one permission structure at a time. Delete removes a permission by the user's
    /// native entry id.
    /// </summary>
    internal interface IPermissionDataRepository {
        
        System.Collections.Generic.IEnumerable<FennoRen.Bpa.BpaApi.NativeStructures.FOLDER_PERMISSIONS_DOMAIN> ListItems();
        
        void Save(FennoRen.Bpa.BpaApi.NativeStructures.FOLDER_PERMISSIONS_DOMAIN permissions);

        void Delete(IWENTRYID_DOMAIN userId);
    }
}
