/*
 * Numbers the kinds of store entries and gives many further names that resolve to those same
 * numbers; IEntryId carries one as its Scope. The first block is numbered implicitly from 0 to 54
 * in declaration order, six members get explicit values (100, 116, 222, 223, 1001 and
 * int.MaxValue), and every member after ET_UNKNOWN is an alias equal to one of those. A value
 * cannot tell which alias produced it, and converting a value back to text yields just one of the
 * names that share it.
 */
namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// The underlying type is int, so default(EntryScopeEnum) is 0, which is ET_USER and also its
    /// aliases None, ESC_GLOBAL, ES_ROOT and the other names set to ET_USER.
    /// </summary>
    public enum EntryScopeEnum
    {
        /// <summary>
        /// Implicit numbering starts here: ET_USER 0, ET_FOLDER 1, ET_SCHEDULE 2, ET_TASK 3,
        /// ET_ACTION 4, ET_ACTIONPROVDATA 5, ET_CONDITION 6, ET_FLOW 7.
        /// </summary>
        ET_USER, ET_FOLDER, ET_SCHEDULE,
        ET_TASK, ET_ACTION, ET_ACTIONPROVDATA,
        ET_CONDITION, ET_FLOW, ET_RUNTIMES, 
        ET_APDROOT, ET_REPOSITORY,
        /// <summary>
        /// In-Memory Proxy-Objekt um auf andere KomplexDaten zuzugreifen
        /// </summary>
        ET_MEMORYENTRY,
        /// <summary>
        /// Eintrag für das an Customer gerichtete Logging
        /// </summary>
        ET_APLOGENTRY,
        /// <summary>
        /// Ausführung einer Aufgabe
        /// </summary>
        ET_TASKRUN, ET_PERMISSION,
        /// <summary>
        /// Eintrag für interne Fehlerprotokollierung
        /// </summary>
        ET_SYSLOGENTRY,
        /// <summary>
        /// The doc comments above do not affect numbering; ET_SYSLOGENTRY is 15, so ET_SYSTEM is
        /// 16.
        /// </summary>
        ET_SYSTEM, 
        ET_ADDRBOOKCONT, ET_ADDRBOOKENTRY,
        ET_SECURITYLOGENTRY, ET_SALENTRY,
        ET_QUEUECONTROL, ET_QUEUEENTRY,
        /// <summary>
        /// ET_TRIGGERENTRY is 23 and ET_EVENT is 24.
        /// </summary>
        ET_TRIGGERENTRY, ET_EVENT,
        ET_REPOSITORYROWDESCRIPTION,
        ET_REPOSITORYROWDATA,
        ET_EVENTAGENT, ET_EPLOGENTRY,
        ET_NEWTCTYPES, ET_STRUCTVARTYPE,
        /// <summary>
        /// ET_GLOBALROOT is 31 and ET_GLOBALVARCFG is 32; the next line continues with
        /// ET_GLOBALFORMULACFG 33 and ET_GLOBALFUNCTIONCFG 34.
        /// </summary>
        ET_GLOBALROOT, ET_GLOBALVARCFG,
        ET_GLOBALFORMULACFG, ET_GLOBALFUNCTIONCFG, ET_RESILIENCELOGENTRY, ET_TRANSACTIONROOT, ET_TRANSACTION, ET_USERGROUP, ET_USERGROUPSROOT,
        ET_STOREID,
        ET_WORKFLOWROOT, ET_WORKFLOWJOBS, ET_WORKFLOWJOB,
        ET_REPSEARCHROOT, ET_REPSEARCH,
        ET_TABLEPROFILES, ET_TABLEPROFILE,
        ET_TSDROOT,
        /// <summary>
        /// dynamic web service end points (conf v1 only)
        /// </summary>
        ET_WORKFLOWCONFIGURATION,
        /// <summary>
        /// ET_SHARED through ET_SHAREDITEM take 50 to 53, leaving ET_AUDIT at 54 as the last
        /// implicitly numbered member.
        /// </summary>
        ET_SHARED, ET_SHAREDGROUP, ET_SHAREDCOLLECTION, ET_SHAREDITEM,
        /// <summary>
        /// audit
        /// </summary>
        ET_AUDIT,
        /// <summary>
        /// Explicit values start here and are not in ascending order. The implicit block must stay
        /// below 100 or a member would collide with ET_CUSTOM. Inserting a member anywhere in the
        /// implicit block shifts every later member by one. Aliases follow that shift
        /// automatically, but any value held or exchanged as a plain number would then mean a
        /// different member.
        /// </summary>
        ET_REPOSITORYCOLUMNDATA = 222,
        ET_CUSTOM = 100,
        ET_TOOLS = 116,
        ET_REPOSITORYPERMISSION = 223,
        ET_MEMORY = 1001,
        /// <summary>
        /// ET_UNKNOWN is int.MaxValue, far above every other value.
        /// </summary>
        ET_UNKNOWN = int.MaxValue,

        // The names the BPA API and its clients use for these entry types, by what they mean
        // there (steps, providers, tasks and folders, the entry kinds a .tksx file may hold, users,
        // globals, repositories, event log categories, shortcut targets).
        AUTO_STEP_ACTION = ET_ACTION,
        /// <summary>
        /// From here every member is an alias with the same value as its target. A switch cannot
        /// list two aliases of one value as separate case labels, because the compiler rejects
        /// duplicate case values. For example, ET_CONDITION, AUTO_STEP_DECISION and ESCOPE_SERVER
        /// all equal 6.
        /// </summary>
        AUTO_STEP_DECISION = ET_CONDITION,
        AUTO_STEP_EVENT = ET_EVENT,
        ESC_DECISION = ET_CONDITION,
        ESE_DECISION = ET_CONDITION,
        ESC_PORTIONCONTROL = ET_ACTION,
        ESC_EVENT = ET_EVENT,
        ESCOPE_TASKSTEP = ET_ACTION,
        ESCOPE_SERVER = ET_CONDITION,
        ESCOPE_TASK = ET_EVENT,
        CloudExecutionEnabled = ET_ACTION,
        CloudConditionEnabled = ET_CONDITION,
        CloudFullContext = ET_EVENT,
        AutomationStepUnknown = ET_UNKNOWN,
        etStart = ET_EVENT,
        ES_EVENT = ET_EVENT,
        ESCOPE_LINKTSTEP = ET_FLOW,
        ESCOPE_TASKLINK = ET_FLOW,
        Action = ET_ACTION,
        Event = ET_EVENT,
        Memory = ET_MEMORY,
        ESC_RUNTIME = ET_ACTION,
        ESS_FORMAT_ACCESSOR = ET_EVENT,
        /// <summary>
        /// ESM_SYSTEM, like Memory and ESCOPE_GLOBAL, equals ET_MEMORY, which is 1001, not
        /// ET_MEMORYENTRY (11).
        /// </summary>
        ESM_SYSTEM = ET_MEMORY,
        ESC_GLOBAL = ET_USER,
        ESCOPE_MAIN = ET_ACTION,
        ESCOPE_DATABASE = ET_EVENT,
        ESCOPE_GLOBAL = ET_MEMORY,
        ESCOPE_BUILDIN_TOOL = ET_TOOLS,
        ESCOPE_TOOL = ET_CUSTOM,
        ESCOPE_PROJECT = ET_TASK,
        ES_TASK = ET_TASK,
        ES_TASKS = ET_TASK,
        TaskDefinition = ET_TASK,
        ScTaskStore = ET_TASK,
        EST_PRIVATE_ENT = ET_TASK,
        ES_ENTRY = ET_FOLDER,
        ES_FOLDERS = ET_FOLDER,
        FolderDefinition = ET_FOLDER,
        SE_TC_VISIBLE_TASKS = ET_FOLDER,
        ES_ROOT = ET_USER,
        /// <summary>
        /// None equals ET_USER, which is 0, so it is not a value separate from the user scope.
        /// </summary>
        None = ET_USER,
        /// <summary>
        /// Undefined is the same value as ET_UNKNOWN, int.MaxValue.
        /// </summary>
        Undefined = ET_UNKNOWN,
        NONE_100 = ET_CUSTOM,
        AUTO_TASK_LASTRUNTIME = ET_RUNTIMES,
        ESEL_CHILD = ET_CUSTOM,
        ESCOPE_BUILDIN = ET_SYSTEM,
        ENTRY_SPECIAL_ENTRY = ET_EVENTAGENT,
        TaskLibrary = ET_ACTION,
        TaskDefinitionLibrary = ET_CONDITION,
        Definition = ET_FLOW,
        Counter = ET_GLOBALFUNCTIONCFG,
        TaskDefinitionE = ET_EVENT,
        LogDefinition = ET_PERMISSION,
        TaskOutputData = ET_TASKRUN,
        SystemLimited = ET_GLOBALVARCFG,
        TksxLimited = ET_GLOBALROOT,
        TvDBaseFile = ET_GLOBALFORMULACFG,
        ESGLOBAL = ET_USER,
        SE_TC_VISIBLE_NULL = ET_USER,
        etUserSettings = ET_CUSTOM,
        esPrivate = ET_CUSTOM,
        EntryScope_Global = ET_GLOBALVARCFG,
        EntryScopeServer = ET_GLOBALVARCFG,
        GlobalFormula = ET_GLOBALFORMULACFG,
        ESGlobalFormula = ET_GLOBALFORMULACFG,
        GlobalFunction = ET_GLOBALFUNCTIONCFG,
        ESGlobalFunction = ET_GLOBALFUNCTIONCFG,
        BP_SCOPE_FORMULA = ET_GLOBALFORMULACFG,
        BP_SCOPE_FUNCTION = ET_GLOBALFUNCTIONCFG,
        BP_SCOPE_GROUP = ET_FOLDER,
        BP_SCOPE_REPOS = ET_REPOSITORY,
        BP_SCOPE_STEP = ET_TASK,
        BP_SCOPE_VAR = ET_GLOBALVARCFG,
        BUILTIN_NonGlobal = ET_APDROOT,
        ENTRYSCOPE_CHARACTERISTIC = ET_ACTIONPROVDATA,
        ESCP_RR_ENTRY = ET_REPOSITORYROWDATA,
        Rows = ET_REPOSITORYROWDATA,
        /// <summary>
        /// ESCP_RR_PROPERTY takes ET_REPOSITORYCOLUMNDATA's explicit value 222, and
        /// ESCP_RR_PERMISSION below takes 223.
        /// </summary>
        ESCP_RR_PROPERTY = ET_REPOSITORYCOLUMNDATA,
        ESCP_RR_SCHEMA = ET_REPOSITORYROWDESCRIPTION,
        RepositoryDef = ET_REPOSITORYROWDESCRIPTION,
        ESCP_RR_PERMISSION = ET_REPOSITORYPERMISSION,
        Task = ET_TASK,
        Step = ET_ACTION,
        Security = ET_SECURITYLOGENTRY,
        System = ET_SYSTEM,
        Audit = ET_AUDIT,
        ResilienceCheck = ET_RESILIENCELOGENTRY,
        ENTRY_SCOPE_TASK = ET_TASK,
        ENTRY_SCOPE_TASK_STEP = ET_ACTION,
        ENTRY_SCOPE_EVENT_STEP = ET_EVENT,
        ENTRY_SCOPE_RUN_SECURITY = ET_SECURITYLOGENTRY,
        ENTRY_SCOPE_SYSTEM = ET_SYSTEM,
        ENTRY_SCOPE_AUDITTRAIL = ET_AUDIT,
        ENTRY_SCOPE_PUBLIC = ET_FOLDER,
        ENTRY_SCOPE_FUNCTION = ET_GLOBALFUNCTIONCFG,
        ENTRY_SCOPE_FORMULA = ET_GLOBALFORMULACFG,
        ENTRY_SCOPE_GLOBAL = ET_GLOBALVARCFG,
        ENTRY_SCOPE_MEMPROV = ET_MEMORY,
        ENTRY_SCOPE_AGENT = ET_EVENTAGENT,
        ENTRY_SCOPE_CATEGORY = ET_SYSTEM,
        ENTRY_SCOPE_SECURITY = ET_PERMISSION,
        ENTRY_SCOPE_RUNNING_TOOLS = ET_TASKRUN,
        ENTRY_SCOPE_DEVICES = ET_ADDRBOOKCONT,
        ENTRY_SCOPE_USERS = ET_USER,
        ENTRY_SCOPE_TOOLS = ET_TOOLS,
        ENTRY_SCOPE_FACTORY = ET_ACTIONPROVDATA,
        ENTRY_SCOPE_SRCTOOLS = ET_APDROOT,
        ENTRY_SCOPE_SRCEXTTOOLS = ET_CUSTOM,
        SS = ET_CONDITION,
        /// <summary>
        /// SS_MAIN equals ET_ACTION (4), the same value as Step, Action and ESCOPE_MAIN.
        /// </summary>
        SS_MAIN = ET_ACTION,
    }
}
