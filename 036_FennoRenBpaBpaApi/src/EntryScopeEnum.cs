namespace FennoRen.Bpa.BpaApi
{
    public enum EntryScopeEnum
    {
        /// <summary>
        /// Members without an explicit value are numbered from 0 in declaration order, so inserting
        /// or reordering here shifts every number that follows.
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
        ET_SYSTEM, 
        ET_ADDRBOOKCONT, ET_ADDRBOOKENTRY,
        ET_SECURITYLOGENTRY, ET_SALENTRY,
        ET_QUEUECONTROL, ET_QUEUEENTRY,
        ET_TRIGGERENTRY, ET_EVENT,
        ET_REPOSITORYROWDESCRIPTION,
        ET_REPOSITORYROWDATA,
        ET_EVENTAGENT, ET_EPLOGENTRY,
        ET_NEWTCTYPES, ET_STRUCTVARTYPE,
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
        ET_SHARED, ET_SHAREDGROUP, ET_SHAREDCOLLECTION, ET_SHAREDITEM,
        /// <summary>
        /// audit
        /// </summary>
        ET_AUDIT,
        /// <summary>
        /// Explicit values start here. ET_CUSTOM is 100 and ET_TOOLS is 116, so the implicitly
        /// numbered members must stay below 100 to avoid duplicate values.
        /// </summary>
        ET_REPOSITORYCOLUMNDATA = 222,
        ET_CUSTOM = 100,
        ET_TOOLS = 116,
        ET_REPOSITORYPERMISSION = 223,
        ET_MEMORY = 1001,
        /// <summary>
        /// Uses the largest int value, so it stays apart from every other member.
        /// </summary>
        ET_UNKNOWN = int.MaxValue
    }
}
