/*
 * Holds the server add-in's state behind every page: the current store in plain properties, and
 * the UI* properties the pages bind to. Derived getters turn these into what the pages show, such
 * as the store description, location and resync availability, and into which screens are active.
 * The prerequisites gate every screen; the SQL login and internal location screens also need
 * UIModifyStoreSettings and a matching target. Paired radio-style choices, such as the
 * authentication and resilience modes, are each kept as one enum with boolean views, so both
 * options of a pair can never read true at once.
 */
using System.Collections.Generic;
using MeltaTor.AddIns.ServerAddIn.Modules.Configuration;
using MeltaTor.AddIns.ServerAddIn.Modules.InternalStoreLocation;
using MeltaTor.AddIns.ServerAddIn.Modules.PreRequisites;
using MeltaTor.AddIns.ServerAddIn.Modules.SQLLoginDetails;
using MeltaTor.AddIns.ServerAddIn.Modules.SQLStoreLocations;
using MeltaTor.AddIns.ServerAddIn.Modules.Store;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Storages;

namespace MeltaTor.AddIns.ServerAddIn
{
    /// <summary>
    /// The server add-in's state: the store configuration read from the store engine, and the
    /// UI* fields the pages bind to, which the flow turns into a new configuration on save.
    /// </summary>
    public class Storage : BaseInfoStorage, IPreRequisitesStorage, IStoreStorage, IConfigurationStorage,
        ISQLLoginDetailsStorage, ISQLStoreLocationsStorage, IInternalStoreLocationStorage
    {
        /// <summary>
        /// Starts with an empty instance list, so the SQL login page can enumerate it before any
        /// refresh. StoreType starts as Unknown, which keeps IsStoreConfigured, IsResyncAvailable
        /// and both migration options false until a store is read.
        /// </summary>
        public Storage()
        {
            SQLInstances = new List<string>();
            StoreType = StoreMode.Unknown;
        }

        /// <summary>
        /// The server executable marks the server as installed.
        /// </summary>
        public override string IndicatorFile => "iwtsksvr.exe";

        #region prerequisites

        /// <summary>
        /// Same supported systems as the client: kernel 6.2 or later except Windows 8, where
        /// 64-bit Windows 8.1 always passes.
        /// </summary>
        public bool IsInvalidOperatingSystemInstalled => (!IsWinKernel62OrGreater || IsWindows8) && !IsWindows81x64;

        /// <summary>
        /// Every Is*ScreenActive flag below starts from this value, and the store module is enabled
        /// only while it holds.
        /// </summary>
        public override bool ArePreRequisitesMet => !IsInvalidOperatingSystemInstalled;

        #endregion

        #region current configuration

        public StoreMode StoreType { get; set; }

        public bool IsSQLStore => StoreType == StoreMode.SQL;

        public bool IsInternalStore => StoreType == StoreMode.Internal;

        /// <summary>
        /// Any mode other than Unknown counts as configured; Store.ModuleState shows Warning while
        /// the mode is Unknown.
        /// </summary>
        public bool IsStoreConfigured => StoreType != StoreMode.Unknown;

        /// <summary>
        /// The services may be started only on a configured store.
        /// </summary>
        public bool IsConfigurationReady => IsStoreConfigured;

        public string InternalLocation { get; set; }

        public string SQLServer { get; set; }

        public SqlAuthenticationMode SQLAuthenticationMode { get; set; }

        public string SQLLogin { get; set; }

        public string SQLPassword { get; set; }

        public string SQLDatabaseName { get; set; }

        public string SQLStoreLocationDatabase { get; set; }

        public string SQLStoreLocationLog { get; set; }

        public ServerMode ResilienceMode { get; set; }

        public ServerType ResilienceServerType { get; set; }

        public string ResilienceMasterServer { get; set; }

        public string AdministratorLogin { get; set; }

        /// <summary>
        /// UIResilienceMasterServerValid compares against this value ignoring case, so a master
        /// named "host1" is rejected on a computer named "HOST1".
        /// </summary>
        public string LocalComputerName { get; set; }

        public bool ServicesExist { get; set; }

        public bool ServicesExistAndStarted { get; set; }

        /// <summary>
        /// Server names offered in the SQL login page's drop-down; names that are not in the list
        /// can still be typed.
        /// </summary>
        public List<string> SQLInstances { get; set; }

        /// <summary>
        /// The edition's default name for a new SQL store database.
        /// </summary>
        public string OEMSQLDatabaseName => OEMHelper.DefaultSQLStoreDBName;

        /// <summary>
        /// The internal store location offered when none is configured.
        /// </summary>
        public string DefaultInternalLocation { get; set; }

        public RequestedRestartLevel RestartLevel { get; set; }

        public string MigrationServerUsername { get; set; }

        public string MigrationServerPassword { get; set; }

        /// <summary>
        /// Unknown, and any mode not listed here, falls back to the not-configured text.
        /// </summary>
        public string StoreTypeDescription
        {
            get
            {
                switch (StoreType)
                {
                    case StoreMode.Internal:
                        return "Internal Store";
                    case StoreMode.SQL:
                        return "SQL Server Store";
                    default:
                        return "The store is not configured";
                }
            }
        }

        /// <summary>
        /// For SQL, the server and database are joined; server "DB01" and database "Store" give
        /// "DB01 / Store". A null part prints as empty, so " / " is shown when both are unset. An
        /// unconfigured store shows an empty string.
        /// </summary>
        public string StoreLocationDescription
        {
            get
            {
                switch (StoreType)
                {
                    case StoreMode.Internal:
                        return InternalLocation;
                    case StoreMode.SQL:
                        return $"{SQLServer} / {SQLDatabaseName}";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// A slave of a resilience pair can resync its store from the master.
        /// </summary>
        public bool IsResyncAvailable =>
            IsStoreConfigured && ResilienceMode == ServerMode.ResiliencePair && ResilienceServerType == ServerType.Slave;

        #endregion

        #region UI fields

        public bool UIModifyStoreSettings { get; set; }

        public bool UIChangeStoreConfiguration { get; set; }

        public bool UIResynchroniseServer { get; set; }

        public bool UIIsConnectOrCreateSQLStore { get; set; }

        public bool UIIsConnectOrCreateInternalStore { get; set; }

        public bool UIIsMigrateINTToSQL { get; set; }

        public bool UIIsMigrateSQLToINT { get; set; }

        /// <summary>
        /// Only an internal store can be migrated to SQL, and only a SQL store to internal.
        /// </summary>
        public bool IsMigrateINTToSQLAvailable => StoreType == StoreMode.Internal;

        public bool IsMigrateSQLToINTAvailable => StoreType == StoreMode.SQL;

        public string UISQLServer { get; set; }

        public SqlAuthenticationMode UISQLAuthenticationMode { get; set; }

        /// <summary>
        /// Boolean view of UISQLAuthenticationMode for radio-button binding. Setting true switches
        /// the mode; setting false is ignored, and the paired button's write of true is what moves
        /// the mode away.
        /// </summary>
        public bool UIIsSQLAuthentication
        {
            get { return UISQLAuthenticationMode == SqlAuthenticationMode.SQL; }
            set
            {
                if (value)
                {
                    UISQLAuthenticationMode = SqlAuthenticationMode.SQL;
                }
            }
        }

        /// <summary>
        /// Mirrors UIIsSQLAuthentication for the Windows mode; only a write of true has an effect.
        /// </summary>
        public bool UIIsWindowsAuthentication
        {
            get { return UISQLAuthenticationMode == SqlAuthenticationMode.Windows; }
            set
            {
                if (value)
                {
                    UISQLAuthenticationMode = SqlAuthenticationMode.Windows;
                }
            }
        }

        public string UISQLLogin { get; set; }

        public string UISQLPassword { get; set; }

        public string UISQLDatabaseName { get; set; }

        public bool UIOverriddenDefaultSQLStoreLocationDatabase { get; set; }

        public string UISQLStoreLocationDatabase { get; set; }

        public bool UIOverriddenDefaultSQLStoreLocationLog { get; set; }

        public string UISQLStoreLocationLog { get; set; }

        public string UIInternalLocation { get; set; }

        public bool UIOverrideDefaultInternalLocation { get; set; }

        public string UIInternalLocationOverride { get; set; }

        /// <summary>
        /// Resolves the chosen location: with the override checkbox on, it returns
        /// UIInternalLocationOverride as typed; otherwise it returns UIInternalLocation.
        /// </summary>
        public string UIInternalLocationOrOverride =>
            UIOverrideDefaultInternalLocation ? UIInternalLocationOverride : UIInternalLocation;

        public string UIAdministratorLogin { get; set; }

        public string UIAdministratorPassword { get; set; }

        public ServerMode UIResilienceMode { get; set; }

        public ServerType UIResilienceServerType { get; set; }

        /// <summary>
        /// A slave's master must be non-empty and must differ from LocalComputerName; see
        /// UIResilienceMasterServerValid.
        /// </summary>
        public string UIResilienceMasterServer { get; set; }

        /// <summary>
        /// Setting false falls back to Standalone, so through this property the mode moves only
        /// between these two values.
        /// </summary>
        public bool UIIsResiliencePair
        {
            get { return UIResilienceMode == ServerMode.ResiliencePair; }
            set { UIResilienceMode = value ? ServerMode.ResiliencePair : ServerMode.Standalone; }
        }

        /// <summary>
        /// Setting false selects Master.
        /// </summary>
        public bool UIIsResilienceSlave
        {
            get { return UIResilienceServerType == ServerType.Slave; }
            set { UIResilienceServerType = value ? ServerType.Slave : ServerType.Master; }
        }

        /// <summary>
        /// A slave needs a master other than this computer.
        /// </summary>
        public bool UIResilienceMasterServerValid =>
            !string.IsNullOrEmpty(UIResilienceMasterServer) &&
            !string.Equals(UIResilienceMasterServer, LocalComputerName, System.StringComparison.OrdinalIgnoreCase);

        #endregion

        #region screens

        public bool IsModifyStoreSettingsChecked => UIModifyStoreSettings;

        /// <summary>
        /// Both IsMigrate and IsConnect require UIModifyStoreSettings; with it off, any leftover
        /// choice flags have no effect on them.
        /// </summary>
        public bool IsMigrate => UIModifyStoreSettings && (UIIsMigrateINTToSQL || UIIsMigrateSQLToINT);

        public bool IsConnect => UIModifyStoreSettings && (UIIsConnectOrCreateSQLStore || UIIsConnectOrCreateInternalStore);

        /// <summary>
        /// The target of the chosen change is a SQL store.
        /// </summary>
        public bool IsTargetSQLStore => UIIsConnectOrCreateSQLStore || UIIsMigrateINTToSQL;

        /// <summary>
        /// Unlike IsMigrate and IsConnect, the target flags ignore UIModifyStoreSettings; the
        /// screen flags below add that check themselves.
        /// </summary>
        public bool IsTargetInternalStore => UIIsConnectOrCreateInternalStore || UIIsMigrateSQLToINT;

        /// <summary>
        /// The configuration screen needs only the prerequisites.
        /// </summary>
        public bool IsStoreConfigScreenActive => ArePreRequisitesMet;

        /// <summary>
        /// Example: with prerequisites met, modify checked and an internal-to-SQL migration chosen,
        /// this is true and the internal location screen is false, unless an internal-target flag
        /// is also set.
        /// </summary>
        public bool IsSQLLoginScreenActive => ArePreRequisitesMet && IsModifyStoreSettingsChecked && IsTargetSQLStore;

        public bool IsInternalLocationScreenActive => ArePreRequisitesMet && IsModifyStoreSettingsChecked && IsTargetInternalStore;

        #endregion
    }
}
