namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// Enumerates a folder's permission entries; NewPermission builds an entry for one user,
    /// identified by entry id rather than by name.
    /// </summary>
    public interface IFolderPermissions : System.Collections.Generic.IEnumerable<IFolderPermission>
    {
        IFolderPermission NewPermission(IEntryId userId);
    }

    /// <summary>
    /// Each IsChanging...Allowed property pairs with a RaiseIf...NotAllowed method for the same
    /// permission flag. Read the property to show or disable a control, or call the method to stop
    /// before a change. The result's Message carries the text to show when the change is not
    /// allowed.
    /// </summary>
    public interface IFolderPermissionsMemberAccessPolicy
    {
        IPolicyBooleanResult IsChangingFullControlAllowed { get; }

        IPolicyBooleanResult IsChangingIsVisibleAllowed { get; }

        IPolicyBooleanResult IsChangingCanCreateFolderAllowed { get; }

        IPolicyBooleanResult IsChangingCanCreateAllowed { get; }

        IPolicyBooleanResult IsChangingCanReadAllowed { get; }

        IPolicyBooleanResult IsChangingCanExecuteAllowed { get; }

        IPolicyBooleanResult IsChangingCanEditOwnAllowed { get; }

        IPolicyBooleanResult IsChangingCanEditAllAllowed { get; }

        IPolicyBooleanResult IsChangingCanDeleteOwnAllowed { get; }

        IPolicyBooleanResult IsChangingCanDeleteAllAllowed { get; }

        void RaiseIfChangingIsFullControlNotAllowed();

        void RaiseIfChangingIsVisibleNotAllowed();

        void RaiseIfChangingCanCreateFolderNotAllowed();

        void RaiseIfChangingCanCreateNotAllowed();

        void RaiseIfChangingCanReadNotAllowed();

        void RaiseIfChangingCanExecuteNotAllowed();

        void RaiseIfChangingCanEditOwnNotAllowed();

        void RaiseIfChangingCanEditAllNotAllowed();

        void RaiseIfChangingCanDeleteOwnNotAllowed();

        void RaiseIfChangingCanDeleteAllNotAllowed();
    }

    /// <summary>
    /// Tasks in one folder. The indexer looks a task up by its name.
    /// </summary>
    public interface IFolderTasks :
        System.Collections.Generic.IEnumerable<ITask>
    {
        ITask this[System.String name]
        {
            get;
        }
    }

    /// <summary>
    /// Name is redeclared with a setter. Code that holds the parameter only as INamedItem can read
    /// the name but not change it.
    /// </summary>
    public interface IFunctionParameter : INamedItem
    {
        new string Name { get; set; }
        /// <summary>
        /// Chooses between passing the argument by value and passing it by reference.
        /// </summary>
        bool IsByValue { get; set; }
        /// <summary>
        /// Removes this parameter from the function that owns it.
        /// </summary>
        void Delete();
    }

    public interface IFunctionParameterCollection : System.Collections.Generic.IEnumerable<IFunctionParameter>
    {
        /// <summary>
        /// Adds a parameter with the given name and returns it, so the caller can set IsByValue
        /// afterwards.
        /// </summary>
        IFunctionParameter Add(string name);
    }

    /// <summary>
    /// Connections found by comparing against global connections. A connection can match on name
    /// only, on id only, or on both, and each kind is returned as its own sequence.
    /// </summary>
    public interface IGlobalConnectionMatch
    {
        System.Collections.Generic.IEnumerable<IToolConnection> MatchedByName { get; }

        System.Collections.Generic.IEnumerable<IToolConnection> MatchedById { get; }

        System.Collections.Generic.IEnumerable<IToolConnection> MatchedByIdAndName { get; }
    }

    public interface IGlobalConnectionXmlProviderInfo
    {
        Guid RelatedProviderGlobalCLSID { get; }

        Guid RelatedProviderConfigCLSID { get; }

        string DisplayName { get; }
    }

    /// <summary>
    /// Global connection definitions held as XML documents, grouped by the provider they belong to.
    /// </summary>
    public interface IGlobalConnectionXmls
    {
        /// <summary>
        /// The params overloads filter the result by provider global id, given either as Guid or as
        /// string. A call with no arguments binds to the parameterless All overload, not to either
        /// params form.
        /// </summary>
        IConnectionXmlCollection All(params Guid[] providerGlobalUids);

        IConnectionXmlCollection All(params string[] providerGlobalUids);

        IConnectionXmlCollection All();

        /// <summary>
        /// Returns a collection with no connections in it, for building up or comparing results.
        /// </summary>
        IConnectionXmlCollection Empty();

        /// <summary>
        /// Saves each envelope in turn. On a failure, onError receives the failing document and its
        /// exception, and the action it returns decides how saving goes on. SaveAll takes no such
        /// callback.
        /// </summary>
        void SaveAllWithErrorFiltering(System.Collections.Generic.IEnumerable<XDocument> xConnectionEnvelopes, Func<XDocument, Exception, SaveConnectionErrorAction> onError);

        void SaveAll(System.Collections.Generic.IEnumerable<XDocument> xConnectionEnvelopes);

        void Save(XDocument xConnection);

        System.Collections.Generic.IEnumerable<IGlobalConnectionXmlProviderInfo> ConnectionXmlProviderInfos { get; }
    }

    /// <summary>
    /// Name is redeclared with a setter, as it is on the other editable items here.
    /// </summary>
    public interface IGlobalFormula : IGlobalSubroutine
    {
        new string Name { get; set; }
    }

    public interface IGlobalFormulas :
        IEditableSubroutines<IGlobalFormula>
    {
        /// <summary>
        /// Copies sourceFormula under targetName and returns the new formula. CopyFunction and
        /// CopyVariable follow the same shape.
        /// </summary>
        IGlobalFormula CopyFormula(string targetName, IGlobalFormula sourceFormula);
    }

    public interface IGlobalFunction : IGlobalSubroutine
    {
        IFunctionParameterCollection Parameters { get; }
        /// <summary>
        /// FullBody is read-only and has its own validity check, separate from IsBodyValid on Body.
        /// The error text is returned through the out parameter.
        /// </summary>
        string FullBody { get; }
        bool IsFullBodyValid(out string error);
    }

    public interface IGlobalFunctions :
        IEditableSubroutines<IGlobalFunction>
    {
        IGlobalFunction CopyFunction(string targetName, IGlobalFunction sourceFunction);
    }

    /// <summary>
    /// Adds created and updated times to a subroutine that is stored as an entry. Both times are
    /// settable, so the interface does not keep them current on its own.
    /// </summary>
    public interface IGlobalSubroutine : ISubroutine, IEntry
    {
        DateTime CreatedAt { get; set; }

        DateTime UpdatedAt { get; set; }
    }

    public interface IGlobalVariable : IVariable
    {
        /// <summary>
        /// The store entry of the variable (the admin client finds and exports variables by it).
        /// </summary>
        IEntryId EntryId { get; }

        /// <summary>
        /// Lets callers check, before editing, which members of this variable they may change.
        /// </summary>
        IVariableMembersAccessPolicy AccessPolicy { get; }
    }

    public interface IGlobalVariables :
        System.Collections.Generic.IEnumerable<IGlobalVariable>
    {
        /// <summary>
        /// Creates a variable with the given name and returns it.
        /// </summary>
        IGlobalVariable New(string name);

        IGlobalVariable CopyVariable(string name, IGlobalVariable sourceVariable);
    }

    /// <summary>
    /// Besides the IList members, this Add builds the holiday from its three parts instead of
    /// taking an INationalHoliday.
    /// </summary>
    public interface IHolidaysSettings : IList<INationalHoliday>
    {
        void Add(string description, string category, DateTime date);
    }

    /// <summary>
    /// The three Max...Length properties give the upper limits for Domain, Username and Password.
    /// Check values against them before assigning.
    /// </summary>
    public interface IImpersonationSettings
    {
        string Username { get; set; }

        string Domain { get; set; }

        string Password { get; set; }

        /// <summary>
        /// Tells whether impersonation applies at all, kept separately from the credential strings.
        /// </summary>
        bool Specified { get; set; }

        int MaxDomainLength { get; }

        int MaxUserNameLength { get; }

        int MaxPasswordLength { get; }
    }

    /// <summary>
    /// Holds the arguments of IStepEditor.ImportData in one object. Create it with
    /// IStepEditor.NewImportDataOptions.
    /// </summary>
    public interface IImportDataOptions
    {
        /// <summary>
        /// The binary data that comes from IStepEditor.ExportData.
        /// </summary>
        byte[] PackageBinary { get; set; }
        /// <summary>
        /// Optional entry mapper enables the caller to substitute alternative entry ids.
        /// </summary>
        Func<IEntryId, IEntryId> EntryMapper { get; set; }
        /// <summary>
        /// Normally set to true, but sometimes false when the import logic has decided to import the data to the
        /// properties of a different step. For example, we import a visual step's properties to a machine learning step's
        /// input_runtime_parameter property.
        /// </summary>
        bool PersistStepName { get; set; }
    }

    public interface IImportExport
    {
        ITaskSetExporter NewExporter(IEnumerable<IEntryId> entryIds);
    }

    /// <summary>
    /// A header for one item in an import set. ImportAction is the only member that can be set; it
    /// records what the user chose to do with the item.
    /// </summary>
    public interface IImportItemHeader
    {
        uint Id { get; }

        uint ParentId { get; }

        ImportItemType Type { get; }

        string Name { get; }

        ImportItemUserSelection ImportAction { get; set; }
    }

    public interface IItemCategory
    {
        string Description { get; set; }

        string Name { get; set; }

        byte[] ToByteArray();
    }

    /// <summary>
    /// Stores string values by key. Get returns defaultValue when a key is absent, so callers need
    /// not test GetKeys first.
    /// </summary>
    public interface IKeyedData
    {
        IEnumerable<string> GetKeys();

        string Get(string key, string defaultValue);

        void Set(string key, string value);
    }

    /// <summary>
    /// Expire is null when the key has no expiry date. ExpireString holds the matching display
    /// text.
    /// </summary>
    public interface ILicenseKey
    {
        uint KeyType { get; }

        string Key { get; }

        string Module { get; }

        string License { get; }

        DateTime? Expire { get; }

        string ExpireString { get; }
    }

    /// <summary>
    /// Every key-changing method takes the key as a string. The main product key is replaced by
    /// UpgradeMainKey, while product keys are added or removed one at a time.
    /// </summary>
    public interface ILicenseKeys
    {
        ILicenseKey GetMainProductLicense();

        IEnumerable<ILicenseKey> GetInstalledLicenseKeys();

        string GetProductLicenseDetails(string licenseKey);

        void UpgradeMainKey(string bstrKey);

        void AddProductKey(string bstrKey);

        void DeleteProductKey(string bstrKey);

        void ImportQSLFile(string path);
    }

    /// <summary>
    /// Outgoing links of a step. The indexer finds a link by its label, not by the target step's
    /// name.
    /// </summary>
    public interface ILinksOut : System.Collections.Generic.IEnumerable<IStepLinkTarget>
    {
        IStepLinkTarget this[string label] { get; }
    }

    /// <summary>
    /// Originator and Machine/User describe who holds the lock. UseSid tells whether Sid identifies
    /// that holder instead of the user name.
    /// </summary>
    public interface ILockInfo
    {
        LockOriginator Originator { get; }

        bool IsLocked { get; }

        string Machine { get; }

        string User { get; }

        ISidMax Sid { get; }

        bool UseSid { get; }
    }

    /// <summary>
    /// MaintenanceSteps is a mutable List, so callers can change its contents directly.
    /// </summary>
    public interface IMaintenance
    {
        List<string> MaintenanceSteps { get; }

        IServerStatus ServerStatus { get; }

        void DoMaintenance();
    }

    /// <summary>
    /// Works on the connection headers kept inside one step's chunk data, keyed by connection name.
    /// Replace returns false when no header has targetConnectionName.
    /// </summary>
    public interface IMemoryConnectionRepository
    {
        IDictionary<string, IToolConnectionHeader> All(IEntryChunksSet stepData);

        bool Replace(
            IEntryChunksSet stepData,
            string targetConnectionName,
            IToolConnectionHeader newConnectionHeader);
    }

    /// <summary>
    /// A single delegate receives the message text and box type, and the value it returns is the
    /// user's answer. Setting the property replaces any earlier handler.
    /// </summary>
    public interface IMessageBoxHandlers
    {
        Func<string, MessageBoxType, MessageBoxResult> OnMessageBoxHandler { get; set; }
    }

    public interface INamedItem
    {
        string Name { get; }
    }

    public interface INationalHoliday
    {
        string Description { get; set; }
        string Category { get; set; }
        DateTime Date { get; set; }
        byte[] ToByteArray();
    }

    /// <summary>
    /// LastLoggedIn is null when no login has been recorded. DisplayName cannot be set here. The
    /// Is...Administrator flags are independent of one another.
    /// </summary>
    public interface INativeUser
    {
        string Name { get; set; }

        string Domain { get; set; }

        string Password { get; set; }

        string DisplayName { get; }

        string EmailAddress { get; set; }

        DateTime? LastLoggedIn { get; set; }

        IEntryId EntryId { get; set; }

        bool IsSystemAdministrator { get; set; }

        bool IsSecurityAdministrator { get; set; }

        bool IsServerAdministrator { get; set; }

        bool IsToolAdministrator { get; set; }

        bool IsRepositoryAdministrator { get; set; }

        bool IsVariableAdministrator { get; set; }

        bool IsFormulaAdministrator { get; set; }

        bool IsFunctionAdministrator { get; set; }

        bool IsTaskAdministrator { get; set; }

        bool Reserved2 { get; set; }

        bool Reserved3 { get; set; }

        bool HiddenUser { get; set; }

        bool DisableAccount { get; set; }

        UserAuthenticationTypeEnum UserAuthenticationType { get; set; }

        ISidMax Sid { get; set; }

        uint Reserved { get; set; }

        bool IsDefaultAdministratorAccount { get; set; }

        /// <summary>
        /// A separate call from the Password property setter. The interface does not say the two
        /// behave alike.
        /// </summary>
        void SetPassword(string password);

        /// <summary>
        /// Serialises the user record to bytes. The same pattern appears on the holiday, category
        /// and script-object types.
        /// </summary>
        byte[] ToByteArray();
    }

    /// <summary>
    /// Adds System and Security flags to the base notification settings. Only the
    /// system-administrator configurations use this type; the task-owner ones use the base type.
    /// </summary>
    public interface INotificationConfig : IBaseNotificationConfig
    {
        bool System { get; set; }

        bool Security { get; set; }
    }

    public interface INotificationsSettings
    {
        INotificationConfig SysAdminWarningsConfig { get; }

        INotificationConfig SysAdminErrorsConfig { get; }

        IBaseNotificationConfig TaskOwnerWarningsConfig { get; }

        IBaseNotificationConfig TaskOwnerErrorsConfig { get; }

        IStoreSMTPSvrConfigEntry StoreSMTPSvrConfigEntry { get; }

        string FromAddress { get; set; }

        string DisplayName { get; set; }

        /// <summary>
        /// A copy of these settings, for trying changed SMTP settings without saving them.
        /// </summary>
        INotificationsSettings Clone();

        /// <summary>
        /// Sends a test message through the SMTP server of these settings.
        /// </summary>
        void TestSmtp();
    }

    /// <summary>
    /// Redeclares the System.Object members. Every class gets them from object, so implementing
    /// this interface needs no extra code.
    /// </summary>
    public interface IObject
    {
        bool Equals(object obj);

        int GetHashCode();

        string ToString();
    }

    public interface IOemInformation
    {
        int MinimumPasswordLength { get; }

        int MaximumPasswordLength { get; }

        string ClientName { get; }

        string LongProductName { get; }

        string AboutDialogImage { get; }

        string LicenseKey { get; }

        string CompanyName { get; }

        string CopyrightMessage { get; }

        int PermittedLogonTypes { get; }

        /// <summary>
        /// length is passed by reference, so the call can update it. oemData comes back as a raw
        /// pointer rather than a managed array.
        /// </summary>
        void ExtractOEMAPData(byte keyType, out IntPtr oemData, ref uint length);
    }

    public interface IPolicyBooleanResult
    {
        bool Result { get; }

        string Message { get; }
    }

    /// <summary>
    /// A provider is identified by several class ids, one for each role: runtime, global, config,
    /// redirected and user. IsManaged and IsItsdk describe how it is implemented.
    /// </summary>
    public interface IProvider
    {
        EntryScopeEnum Scope { get; }

        Guid Type { get; }

        string DisplayName { get; }

        Guid RuntimeClsId { get; }

        Guid GlobalClsId { get; }

        Guid ConfigClsId { get; }

        Guid RedirectedClsId { get; }

        Guid UserClsId { get; }

        bool IsManaged { get; }

        bool IsItsdk { get; }
    }

    public interface IProviderInfoBase
    {
        Guid ProviderGuid { get; set; }

        string DisplayName { get; set; }

        Guid Config { get; set; }
    }

    public interface IProviderInfoBaseGlobal
    {
        Guid Global { get; set; }
    }

    public interface IProviderInfoBaseRedirect
    {
        Guid Redirect { get; set; }
    }

    public interface IProviderInfoBaseRuntime
    {
        Guid Runtime { get; set; }
    }

    public interface IProviderInfoBaseUser
    {
        Guid User { get; set; }
    }

    /// <summary>
    /// EventProviders, ActionProviders and ConditionProviders are exposed as step types. Memory
    /// providers and the full list are exposed as plain providers.
    /// </summary>
    public interface IProvidersRoot
    {
        IEnumerable<IStepType> EventProviders { get; }

        IEnumerable<IStepType> ActionProviders { get; }

        IEnumerable<IProvider> MemoryProviders { get; }

        IEnumerable<IStepType> ConditionProviders { get; }

        IEnumerable<IProvider> AllProviders { get; }
    }

    /// <summary>
    /// A read-only view of variable values by name. Names lists the keys the indexer accepts.
    /// </summary>
    public interface IReadOnlyVariableValueCollection
    {
        IEnumerable<string> Names { get; }
        object this[string variableName] { get; }
    }

    public interface IRecycleBin : System.Collections.Generic.IEnumerable<IRecycleBinTask>
    {
        /// <summary>
        /// Moves the task into the bin and returns its bin entry. Restore puts the task back into a
        /// chosen folder, and Delete removes it for good.
        /// </summary>
        IRecycleBinTask Recycle(ITask task);

        void Empty();
    }

    public interface IRecycleBinTask
    {
        string Name { get; }

        IEntryId TaskID { get; }
        DateTime DeletedOn { get; }
        string Path { get; }

        void Restore(IFolder target);

        void Delete();
    }

    public interface IRegularFolder : IFolder
    {
        ITaskSetImporter NewTaskSetImporter();
    }

    public interface IRepositories : System.Collections.Generic.IEnumerable<IRepository>
    {
        IRepository Create(string name);

        void Delete(IRepository repository);
    }

    /// <summary>
    /// A repository is itself a parent of entries. GetChildEntries returns the direct children,
    /// while GetAllEntries and CountAllEntries cover the whole repository.
    /// </summary>
    public interface IRepository : IEntry, IRepositoryChildEntriesCollection
    {
        string Name { get; set; }

        Guid Guid { get; }

        string Description { get; set; }

        IUser Creator { get; }

        DateTime CreatedAt { get; }

        IUser ModifiedBy { get; }

        DateTime ModifiedAt { get; }

        DateTime ResetAt { get; }

        IRepositorySchemas Schemas { get; }

        IEnumerable<IRepositoryEntry> GetAllEntries();
        int CountAllEntries();
    }

    public interface IRepositoryChildEntriesCollection
    {
        int CountChildEntries();
        IEnumerable<IRepositoryEntry> GetChildEntries();
    }

    /// <summary>
    /// Values maps column names to values. SchemaId names the schema the entry belongs to.
    /// </summary>
    public interface IRepositoryEntry : IRepositoryChildEntriesCollection
    {
        IEntryId SchemaId { get; }
        IDictionary<string, object> Values { get; }
        IRepositoryManualDataRow NewManualRow();
    }

    public interface IRepositoryEntryId
    {
        IEntryId Id { get; }
        IRepositoryEntry OpenEntry();
    }

    public interface IRepositoryImportExportCallback
    {
        void Init(UInt32 ulhWnd, bool bButtonDisplayed);

        void SetTitle(string bstrTitle);

        void SetCancelMessageConfirm(string bstrTitle, string bstrMessage);

        void SetCancelMessageInfo(string bstrMessage);

        void ShowButton(bool bShow);

        void SetProgressInfo(string bstrTitle);

        void Show();

        void Hide();

        void StepIt(int nStep);

        void SetRange(int nMin, int nMax);

        void Finish();
    }

    /// <summary>
    /// Fill the indexer with keys taken from Keys, then call Save to store the row.
    /// </summary>
    public interface IRepositoryManualDataRow
    {
        IRepositorySchema Schema { get; }
        void Save();
        IList<string> Keys { get; }
        string this[string key] { get; set; }
    }

    /// <summary>
    /// The Add and Remove changes are stored only when Save is called.
    /// </summary>
    public interface IRepositoryProperties : IEnumerable<IRepositoryProperty>
    {
        void Remove(IRepositoryProperty property);
        void Add(IRepositoryProperty property);
        IRepositoryProperty New();
        void Save();
    }

    public interface IRepositoryProperty
    {
        string Name { get; set; }
        Guid Guid { get; set; }
        RepositoryPropertyType Type { get; set; }
        int VariantType { get; set; }
        bool IsKey { get; set; }
        bool IsStored { get; set; }
        bool IsDisplay { get; set; }
        bool IsEncrypted { get; set; }
        /// <summary>
        /// Read-only. It follows from CompressionMode rather than being set directly.
        /// </summary>
        bool IsCompressed { get; }
        CompressionMode CompressionMode { get; set; }
    }

    public interface IRepositorySchema
    {
        IEntryId Id { get; }
        int EntryCount { get; }
        string Name { get; set; }
        IRepositoryProperties Properties { get; }
        void Save();
        IRepositoryManualDataRow NewManualRow();
        IEnumerable<IRepositoryEntryId> FindRows(string key, bool isCaseSensitive, bool isExactMatch);
        /// <summary>
        /// onFoundRow is optional and is called for matches. Pass a CancellationToken to stop a
        /// long search; the default token never cancels.
        /// </summary>
        IEnumerable<IRepositoryEntryId> FindRows(IEnumerable<IRepositorySearchTerm> searchTerms, RepositoryFoundRowDelegate onFoundRow = null, CancellationToken ct = default(CancellationToken));
        IRepositorySearchTerm NewFindRowsTerm();
        /// <summary>
        /// Export takes a single delimiter character, while ImportCsv takes a string that may hold
        /// several delimiters. Both use a nullable text qualifier.
        /// </summary>
        void ExportCsv(
            string output,
            char delimiter,
            char? textQualif,
            bool genColHeadings,
            IRepositoryImportExportCallback callback);

        /// <summary>
        /// Import the comma-separated value data in the specified file into this schema.
        /// </summary>
        ///<param name="output">Specifies the path and filename of the text file containing the lines of comma-separated values
        ///to be imported into the specified schema.</param>
        ///<param name="delimiters">Specifies the field delimiters separating each column of values in output.</param>
        ///<param name="textQualif">Specifies the character used to identify string constants within output. If textQualif
        ///is not specified, then a default textQualif of double-quotes is used.</param>
        ///<param name="genColHeadings">Specifies if the col headings are in the data file. If set to TRUE, it is assumed
        ///that the first row of output contains column head names. If set to FALSE, this first line retains data.</param>
        ///<param name="callback">An IRepositoryImportExportCallback.</param>
        void ImportCsv(string output, string delimiters, char? textQualif, bool genColHeadings, IRepositoryImportExportCallback callback);
    }

    public interface IRepositorySchemas : System.Collections.Generic.IEnumerable<IRepositorySchema>
    {
        /// <remarks>Call Save to persist this new schema in the repository.</remarks>
        IRepositorySchema New();
    }

    /// <summary>
    /// LinkingOperator joins this term to the terms around it. Build terms with NewFindRowsTerm.
    /// </summary>
    public interface IRepositorySearchTerm
    {
        string Column { get; set; }

        string Operator { get; set; }

        string Value { get; set; }

        string LinkingOperator { get; set; }
    }

    public interface IRunAsyncResult : IRunResult
    {
        /// <summary>
        /// Poll this until it returns true. RunStatus is not final before then.
        /// </summary>
        bool IsCompleted();
    }

    /// <summary>
    /// Dispose every run result once it is no longer needed.
    /// </summary>
    public interface IRunResult: IDisposable
    {
        /// <remarks>The status code associated with the task run.</remarks>
        int RunStatus { get; }
    }

    public interface IRunSyncResult : IRunResult
    {
        IReadOnlyVariableValueCollection OutputVariables { get; }
    }

    public interface IRunTimeAndMaintSettings
    {
        ITimeGrid RuntimeData { get; }
    }

    public interface IRuntimeConnectionHeader :
        IToolConnectionHeader
    {
        IGlobalConnectionMatch GlobalConnectionMatch { get; }
    }

    public interface IScriptAllowedObject
    {
        string ProgID { get; set; }

        string Description { get; set; }

        Guid Clsid { get; set; }

        uint Reserved1 { get; set; }

        uint Reserved2 { get; set; }

        byte[] ToByteArray();
    }

    public interface IScriptAllowedObjects : IList<IScriptAllowedObject>
    {
        IScriptAllowedObject New();
    }

    public interface IScriptObjects
    {
        UserScriptPermissionBitsEnum ScriptPermissions { get; set; }

        bool AllowGetObjectCall { get; set; }

        IScriptAllowedObjects AllowedObjects { get; }

        byte[] ToByteArray();
    }

    public interface IServerMeta
    {
        string HostName { get; }

        string BuildVersion { get; }
    }

    public interface IServerNotifyInfo
    {
        ServerNotifyEventType NotifyCode { get; }

        uint Param1 { get; }

        uint Param2 { get; }

        uint Param3 { get; }

        uint Param4 { get; }

        string Param5 { get; }

        string Param6 { get; }
    }

    public interface IServerOptions
    {
        IServerSettings ServerSettings { get; }

        IGlobalImpersonationSettings ImpersonationSettings { get; }

        IEventLogSettings EventLogSettings { get; }

        INotificationsSettings NotificationSettings { get; }

        ICategoriesSettings CategoriesSettings { get; }

        IHolidaysSettings HolidaysSettings { get; }

        IServerRunTimeAndMaintSettings RunTimeAndMaintSettings { get; }
        void Save();
    }

    public interface IServerRunTimeAndMaintSettings : IRunTimeAndMaintSettings
    {
        ITimeGrid MaintenanceData { get; }

        /// <summary>
        /// The name is spelt Timout; callers must use that spelling.
        /// </summary>
        int MaintenanceTimout { get; set; }
    }

    public interface IServerSettings
    {
        int TaskThreads { get; set; }

        int ClientThreads { get; set; }

        int StoreThreads { get; set; }

        int PrimaryPort { get; set; }

        int SecondaryPort { get; set; }

        string InterfaceMaster { get; set; }

        string InterfaceSlave { get; set; }

        bool ResilienceEnabled { get; set; }

        IEntryChunksSet Data { get; }

        /// <summary>
        /// The addresses the server can listen on: "ANY" (all addresses) first, then those of the
        /// machine and the ones configured.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> AvailableInterfaces { get; }
    }

    public interface IServerStatus
    {
        IServerTime RequestServerTime();

        IEnumerable<IActiveUser> ActiveUsers();

        string GetCurrentUserName();

        string GetServerMachineName();

        /// <summary>
        /// The flag chooses whether the sink also receives server notifications.
        /// </summary>
        IConnectionSink NewConnectionSink(bool enableServerNotifications);
    }

    public interface IServerTime
    {
        DateTime UtcTime { get; }

        DateTime LocalTime { get; }

        string LocalizedTimeZoneName { get; }
    }

    public interface IShortcut : INamedItem, IEntryManager
    {
        new string Name { get; set; }

        IEntryId EntryId { get; }

        IEntryId TargetItemId { get; set; }

        int Index { get; set; }

        int IconIndex { get; set; }

        Guid IconGuid { get; set; }

        Guid ToolCategoryIconGuid { get; set; }

        string ToolCategoryName { get; set; }
    }

    public interface IShortcutGroup : INamedItem, IEntryManager, IEnumerable<IShortcut>
    {
        new string Name { get; set; }

        IEntryId EntryId { get; }

        IShortcut NewShortcut(string name, IEntryId targetEntryId, int iconIndex);

        IShortcut CreateShortcut(string name, IEntryId targetEntryId, int iconIndex);
    }

    public interface IShortcutGroups :
        System.Collections.Generic.IEnumerable<IShortcutGroup>
    {
        IShortcutGroup CreateShortcutGroup(string name);

        IShortcutGroup NewShortcutGroup(string name);
    }

    /// <summary>
    /// SubAuthorityCount is stored apart from the SubAuthority array, so the two are set
    /// separately.
    /// </summary>
    public interface ISidMax
    {
        byte[] IdentifierAuthorityValue { get; set; }

        byte Revision { get; set; }

        uint[] SubAuthority { get; set; }

        byte SubAuthorityCount { get; set; }
    }

    public interface ISolutionFolder : IFolder
    {
        /// <summary>
        /// Returns null if this folder is not a member of a solution.
        /// </summary>
        ISolutionRootFolder SolutionRoot { get; }
    }


    public interface ISolutionHistoryEntry
    {
        DateTime At { get; }
        string Description { get; }
        string DisplayAt { get; }
    }

    public interface ISolutionLink
    {
        string Name { get; }
        string Url { get; }
    }

    /// <summary>
    /// Has the same contract as ISolutionFolder.SolutionRoot, for members that are not folders.
    /// </summary>
    public interface ISolutionMember
    {
        /// <summary>
        /// NULL if this folder is not a member of a solution.
        /// </summary>
        ISolutionRootFolder SolutionRoot { get; }
    }

    public interface ISolutionParameter
    {
        string ImportName { get; }
        string ImportValue { get; }
        bool ImportOverride { get; }
    }

    public interface ISolutionProperties
    {
        string Description { get; }
        string Version { get; }
        IEnumerable<ISolutionHistoryEntry> History { get; }
        IEnumerable<ISolutionLink> Links { get; }
        IEnumerable<ISolutionParameter> Parameters { get; }
        DateTime CreatedAt { get; }
        string CreatedAtDisplay { get; }
    }

    public interface ISolutionRootFolder : ISolutionFolder
    {
        /// <summary>
        /// Access the unlock method to gain write access to the solution contents.
        /// </summary>
        bool CanCallUnlock { get; }

        /// <summary>
        /// Unlocks the solution and gains write access to the solution contents.
        /// </summary>
        /// <param name="password">The user specified password used to lock the solution.</param>
        /// <returns>True if access rights were secured, false if not successful. Failure to unlock
        /// indicated typically due to an incorrect password.</returns>
        bool Unlock(string password);

        /// <summary>
        /// Locks this solution preventing write access to the solution contents.
        /// </summary>
        void Lock();

        /// <summary>
        /// Indicates whether this solution is locked against write access.
        /// </summary>
        bool IsLocked { get; }

        /// <summary>
        /// Exposes the solution properties.
        /// </summary>
        ISolutionProperties Properties { get; }

        /// <summary>
        /// Throws when IsLocked is true. Call it before any write to the solution contents.
        /// </summary>
        void ThrowIfLocked();
    }

    public interface ISolutionStep :
        IStep
    {
        ISolutionRootFolder SolutionRoot { get; }

        /// <summary>
        /// Gets a value indicating if the step is editable or not. Steps are
        /// editable only when they belong to a solution that has explicitly unlocked.
        /// </summary>
        bool IsEditable { get; }
    }

    public interface ISolutionTask :
        ITask
    {
        ISolutionRootFolder SolutionRoot { get; }
    }

    public interface ISolutionTaskDesign :
        ITaskDesign
    {
        ISolutionRootFolder SolutionRoot { get; }
    }

    public interface IStep :
        IEntry,
        IEntryManager,
        INamedItem
    {
        /// <summary>
        /// Name is redeclared with a setter, hiding the read-only INamedItem.Name.
        /// </summary>
        new string Name { get; set; }

        string Description { get; set; }

        IEntryChunksSet Data { get; }

        /// <summary>
        /// Returns the task that contains this step.
        /// </summary>
        ITask GetOwnerTask();

        bool IsStart { get; }

        IStepType StepType { get; }

        IEnumerable<IEntryId> Repositories { get; }

        /// <summary>
        /// Throw an exception with some message when the parameters are not consistent.
        /// </summary>
        void Validate();
    }

    public interface IStepEditor : INamedItem
    {
        /// <summary>
        /// Raised when a different step becomes the start step, for example after MarkAsStart.
        /// </summary>
        event StartStepChangedDelegate OnStartStepChanged;

        new string Name { get; set; }

        string Description { get; set; }

        IEntryId EntryId { get; set; }
        IStepType ToolType { get; }
        /// <summary>
        /// Check this before LinkTo, which returns the new link.
        /// </summary>
        bool CanLinkTo(IStepEditor destination);
        IStepLinkTarget LinkTo(IStepEditor nextStep);
        void UnlinkTo(IStepEditor nextStep);
        /// <summary>
        /// Removes every outgoing link of this step.
        /// </summary>
        void UnlinkAllFrom();
        void MarkAsStart();
        bool CanMarkAsStart { get; }
        bool IsStartStep { get; }
        bool IsStopStep { get; }
        /// <summary>
        /// Null when the step has no position on the design surface.
        /// </summary>
        Point? DesignLocation { get; set; }

        /// <summary>
        /// Exports a binary representation of the state of this step.
        /// </summary>
        byte[] ExportData();

        /// <summary>
        /// Imports the given binary representation of the state of an exported step.
        /// </summary>
        /// <param name="importDataOptions">Represents all the parameters for import data.</param>
        void ImportData(IImportDataOptions importDataOptions);

        /// <summary>
        /// Imports the given binary representation of the state of an exported step.
        /// </summary>
        /// <param name="packageBinary">The binary data to be imported.</param>
        /// <param name="entryMapper">The optional entryMapper to be used.</param>
        /// <param name="persistStepName">True if the step name should be persisted to the stepdata (false when importing
        /// input runtime parameters, for example where the name comes from the input runtime parameter).</param>
        void ImportData(
            byte[] packageBinary,
            System.Func<IEntryId, IEntryId> entryMapper = null,
            bool persistStepName = true);

        /// <summary>
        /// Creates a new instance of IImportDataOptions.
        /// </summary>
        /// <returns>A new instance of IImportDataOptions</returns>
        IImportDataOptions NewImportDataOptions();

        /// <summary>
        /// Get the input runtime parameter property name of this step and output runtime parameter property name of previous step.
        /// </summary>
        /// <returns>Properties for input runtime parameter mapping target and source.</returns>
        IEnumerable<IStepParameterMapping> GetInputRuntimeParameters();

        /// <summary>
        /// Check if this step has an output value.
        /// </summary>
        /// <returns>True if this step has an output value.</returns>
        bool HasOutput();

        /// <summary>
        /// The same links that LinkTo creates, looked up by label.
        /// </summary>
        ILinksOut LinksOut { get; }

        IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders();

        /// <summary>
        /// Dynamics steps only.
        /// Replace a connection headers connection XML information.
        /// </summary>
        /// <param name="targetConnectionName">The name (possibly including a folder name) of the connection header we're trying to replace.</param>
        /// <param name="newConnectionHeader">The new connection header to be replaced with the existing name.</param>
        /// <returns>True if a header matching the name was replaced.</returns>
        bool ReplaceMemoryConnectionHeader(string targetConnectionName, IToolConnectionHeader newConnectionHeader);

        /// <summary>
        /// Returns the headers with their global-connection matches. SetConnectionHeaders takes the
        /// plain header type.
        /// </summary>
        IEnumerable<IRuntimeConnectionHeader> GetConnectionHeaders();

        void SetConnectionHeaders(IEnumerable<IToolConnectionHeader> connectionHeaders);
    }

    public interface IStepEditors : System.Collections.Generic.IEnumerable<IStepEditor>
    {
        IStepEditor this[string name] { get; }
    }

    /// <summary>
    /// A saved link between two steps. ConditionScript decides whether the link is followed, and
    /// IsElse marks it as the fallback branch.
    /// </summary>
    public interface IStepLink : INamedItem
    {
        IStep Source { get; }

        IStep Target { get; }

        string Description { get; }

        string ConditionScript { get; }

        bool IsElse { get; }

        XElement CustomData { get; }
    }

    public interface IStepLinkTarget : INamedItem
    {
        IStepEditor TargetStep { get; }

        bool IsElse { get; }

        string ConditionScript { get; }

        string Description { get; }

        void Delete();

        /// <summary>
        /// SetAsElse and ChangeIsElse take the same argument.
        /// </summary>
        void SetAsElse(bool isElse);

        void ChangeTarget(IStepEditor newTarget);

        void ChangeLabel(string newLabel);

        void ChangeDescription(string newDescription);

        void ChangeIsElse(bool isElse);

        void ChangeScript(string newScript);

        /// <summary>
        /// Stores custom values by key on this link. IStepLink exposes the same data as CustomData
        /// XML.
        /// </summary>
        IKeyedData KeyedCustomData { get; }
    }

    public interface IStepParameterMapping
    {
        IStepProperty Source { get; }
        IStepProperty Target { get; }
    }

    public interface IStepProperty
    {
        string ActionName { get; }

        string PropertyName { get; }

        IEntryId StepId { get; }
    }

    public interface IStepTypes : IEnumerable<IStepType>
    {
        /// <summary>
        /// Looks up a well-known step type either by its GUID or by a regular expression matched
        /// against its display name.
        /// </summary>
        IStepType StepTypeWellKnownFromGuid(Guid type);

        IStepType StepTypeWellKnownFromDisplayNamePattern(Regex pattern);
    }

    public interface ISteps : IEnumerable<IStep>
    {
        /// <summary>
        /// Returns only the steps whose type equals the given step type.
        /// </summary>
        IEnumerable<IStep> LimitStepType(IStepType type);

        IStepTypes Types { get; }
    }

    public interface IStoreEdgeId
    {
        IEntryId ParentId { get; }

        IEntryId EntryId { get; }
    }

    public interface IStoreSMTPSvrConfigEntry
    {
        string ServerName { get; set; }

        int ServerPort { get; set; }

        bool SendPlayTextUsingHTML { get; set; }

        bool UseAuthentication { get; set; }

        /// <summary>
        /// Holds a plain int, not an enum, so the interface gives no checked range.
        /// </summary>
        int AuthenticationType { get; set; }

        bool SpecifyLogonCredentials { get; set; }

        string LogonCredUsername { get; set; }

        string LogonCredPassword { get; set; }

        string LogonCredDomain { get; set; }

        bool AbortSendAuthNotSupp { get; set; }

        bool AbortSendAuthFail { get; set; }

        bool UseSecureSMTP { get; set; }

        bool RequireSecureSMTP { get; set; }

        /// <summary>
        /// The name is spelt Connetion; callers must use that spelling.
        /// </summary>
        int ConnetionCount { get; }

        byte[] ConnectionData { get; set; }

        /// <summary>
        /// Packs these SMTP settings into a chunk set.
        /// </summary>
        IEntryChunksSet ToChunkSet();

        // The members the admin client's SMTP options read and write (as in
        // IStoreSMTPSvrConfigEntryManaged).
        bool SendPlainTextUsingHTML { get; set; }

        bool UnicodeSubject { get; set; }

        int AuthenticationStatus { get; set; }

        bool Authenticated { get; set; }
    }

    public interface ISubroutine : INamedItem, IEntryManager
    {
        /// <summary>
        /// The name of the subroutine.
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// A user supplied description that may be blank.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The body of the subroutine, must not include any instances of End Function or End Subroutine.
        /// </summary>
        string Body { get; set; }

        /// <summary>
        /// A check of the syntax of the body using script expression matching patterns.
        /// </summary>
        bool IsBodyValid(out string error);
    }

    /// <summary>
    /// Creates a subroutine with the given name.
    /// </summary>
    public interface ISubroutines<T> : IEnumerable<T>
    {
        T New(string name);
    }
}
