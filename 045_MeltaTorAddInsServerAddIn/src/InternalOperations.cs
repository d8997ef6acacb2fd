/*
 * Runs the server add-in's store and service steps against the store engine, taking inputs from
 * the Storage's UI fields and writing what it reads back into the Storage. The read steps copy the
 * engine's current configuration and internal location into the Storage and seed the UI fields
 * from them. TargetConfiguration lays the UI choices over a clone of the current configuration,
 * and the target existence check and UpdatingStoreConfiguration both build on it. Later steps read
 * the engine configuration afresh instead of keeping a copy. The service steps walk the host's
 * loaded components by order key.
 */
using System.Collections.Generic;
using System.Linq;
using MeltaTor.AddIns.ServerAddIn.Exceptions;
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using StoreEngineStandIn;

namespace MeltaTor.AddIns.ServerAddIn
{
    /// <summary>
    /// The server add-in's operations on the store engine and the core services. The flow shows
    /// each method's DisplayDescriptionAttr text as its progress label. Store engine failures are
    /// COMExceptions, which the flow maps to the add-in's exceptions.
    /// </summary>
    public class InternalOperations : InternalOperationsBase<Storage>
    {
        public InternalOperations(Storage storage)
            : base(storage)
        {
            // The engine reports store copies to the callbacks the flow registered with StoreHelper.
            StoreEngine.RegisterProgress(StoreHelper.ReportProgress);
        }

        #region store engine configuration

        /// <summary>
        /// The configuration the engine keeps now.
        /// </summary>
        private static StoreConfiguration CurrentConfiguration()
        {
            return StoreEngine.ReadConfiguration();
        }

        /// <summary>
        /// The configuration the UI fields describe: the chosen target store, its resilience
        /// settings and administrator, on top of the current configuration.
        /// </summary>
        private StoreConfiguration TargetConfiguration()
        {
            // Fields not set below keep the values of the engine's current configuration.
            StoreConfiguration target = CurrentConfiguration().Clone();
            // When neither target flag is set, only the resilience fields below change and the
            // store part stays as it is now.
            if (_storage.IsTargetSQLStore)
            {
                target.Mode = EngineStoreMode.SQL;
                target.SqlServer = _storage.UISQLServer ?? "";
                target.SqlDatabase = _storage.UISQLDatabaseName ?? "";
                target.SqlAuthentication = _storage.UISQLAuthenticationMode == SqlAuthenticationMode.SQL
                    ? EngineAuthMode.SQL
                    : EngineAuthMode.Windows;
                // Login and password are kept only for SQL authentication; with Windows
                // authentication both become empty, and null UI values also become empty strings.
                target.SqlLogin = target.SqlAuthentication == EngineAuthMode.SQL ? _storage.UISQLLogin ?? "" : "";
                target.SqlPassword = target.SqlAuthentication == EngineAuthMode.SQL ? _storage.UISQLPassword ?? "" : "";
                // A custom data or log location is written only when its override box is set,
                // otherwise the field is empty.
                target.SqlDataLocation = _storage.UIOverriddenDefaultSQLStoreLocationDatabase ? _storage.UISQLStoreLocationDatabase ?? "" : "";
                target.SqlLogLocation = _storage.UIOverriddenDefaultSQLStoreLocationLog ? _storage.UISQLStoreLocationLog ?? "" : "";
            }
            else if (_storage.IsTargetInternalStore)
            {
                target.Mode = EngineStoreMode.Internal;
                target.InternalLocation = _storage.UIInternalLocationOrOverride ?? "";
            }

            // Slave requires a pair and MasterServer requires Slave: for example, ResiliencePair
            // with Master gives Slave false and an empty MasterServer, whatever name was typed.
            target.ResiliencePair = _storage.UIResilienceMode == ServerMode.ResiliencePair;
            target.Slave = target.ResiliencePair && _storage.UIResilienceServerType == ServerType.Slave;
            target.MasterServer = target.Slave ? _storage.UIResilienceMasterServer ?? "" : "";
            return target;
        }

        /// <summary>
        /// Any mode other than SQL, NotEntered included, maps to Windows; the one caller validates
        /// first, so NotEntered does not reach the engine.
        /// </summary>
        private static EngineAuthMode ToEngine(SqlAuthenticationMode mode)
        {
            return mode == SqlAuthenticationMode.SQL ? EngineAuthMode.SQL : EngineAuthMode.Windows;
        }

        #endregion

        [DisplayDescriptionAttr(150, "<Connecting to the SQL Server>")]
        public void ConnectSQLStoreBackendEngine()
        {
            // Validation comes first, so a missing mode or an empty SQL login throws before any
            // connection attempt.
            ValidateSQLLoginFields();
            StoreEngine.Connect(_storage.UISQLServer, ToEngine(_storage.UISQLAuthenticationMode), _storage.UISQLLogin, _storage.UISQLPassword);
        }

        private void ValidateSQLLoginFields()
        {
            if (_storage.UISQLAuthenticationMode == SqlAuthenticationMode.NotEntered)
            {
                throw new InvalidSqlAuthenticationModeException();
            }

            // Only the login is required, and only for SQL authentication; an empty password
            // passes.
            if (_storage.UISQLAuthenticationMode == SqlAuthenticationMode.SQL && string.IsNullOrEmpty(_storage.UISQLLogin))
            {
                throw new EmptySqlLoginException();
            }
        }

        [DisplayDescriptionAttr(151, "<Searching for SQL Server instances>")]
        public void EnumerateSQLInstances()
        {
            // The result replaces the previous list instead of adding to it.
            _storage.SQLInstances = StoreEngine.EnumerateSqlInstances().ToList();
        }

        [DisplayDescriptionAttr(152, "<Reading the internal store settings>")]
        public void GetInternalStoreInfoReg()
        {
            // An empty or missing location falls back to the engine's default, and the UI field is
            // filled only when empty, so a location already typed survives a re-read.
            StoreHelper.GetInternalStoreInfoReg(out var location);
            _storage.InternalLocation = location;
            _storage.DefaultInternalLocation = string.IsNullOrEmpty(location) ? StoreEngine.DefaultInternalLocation : location;
            if (string.IsNullOrEmpty(_storage.UIInternalLocation))
            {
                _storage.UIInternalLocation = _storage.DefaultInternalLocation;
            }
        }

        [DisplayDescriptionAttr(153, "<Reading the SQL Server store settings>")]
        public void GetSQLStoreInfoReg()
        {
            StoreConfiguration current = CurrentConfiguration();
            _storage.SQLServer = current.SqlServer;
            _storage.SQLDatabaseName = current.SqlDatabase;
            // With no server recorded, the mode is NotEntered, which ValidateSQLLoginFields
            // rejects, so the user has to choose a mode before connecting.
            _storage.SQLAuthenticationMode = string.IsNullOrEmpty(current.SqlServer)
                ? SqlAuthenticationMode.NotEntered
                : current.SqlAuthentication == EngineAuthMode.SQL ? SqlAuthenticationMode.SQL : SqlAuthenticationMode.Windows;
            _storage.SQLLogin = current.SqlLogin;
            _storage.SQLPassword = current.SqlPassword;
            _storage.SQLStoreLocationDatabase = current.SqlDataLocation;
            _storage.SQLStoreLocationLog = current.SqlLogLocation;
        }

        [DisplayDescriptionAttr(154, "<Reading the store settings>")]
        public void GetGeneralStoreInfo()
        {
            StoreConfiguration current = CurrentConfiguration();
            _storage.StoreType = StoreHelper.GetStoreMode();
            _storage.ResilienceMode = current.ResiliencePair ? ServerMode.ResiliencePair : ServerMode.Standalone;
            _storage.ResilienceServerType = current.Slave ? ServerType.Slave : ServerType.Master;
            _storage.ResilienceMasterServer = current.MasterServer;
            // An empty administrator login falls back to the shared default administrator name.
            _storage.AdministratorLogin = string.IsNullOrEmpty(current.AdministratorLogin)
                ? ResourceSharedHelper.AdministratorName
                : current.AdministratorLogin;

            // The UI fields start from the current values, so the page opens showing the
            // configuration now in effect.
            _storage.UIResilienceMode = _storage.ResilienceMode;
            _storage.UIResilienceServerType = _storage.ResilienceServerType;
            _storage.UIResilienceMasterServer = _storage.ResilienceMasterServer;
        }

        [DisplayDescriptionAttr(155, "<Checking the current store>")]
        public bool DoesCurrentStoreExist()
        {
            return StoreEngine.StoreExists(CurrentConfiguration());
        }

        [DisplayDescriptionAttr(156, "<Checking the target store>")]
        public bool DoesTargetStoreExist()
        {
            return StoreEngine.StoreExists(TargetConfiguration());
        }

        /// <summary>
        /// Checks the chosen target, migrates the current store into it when a migration is
        /// chosen, and then makes it the engine's configuration.
        /// </summary>
        [DisplayDescriptionAttr(157, "<Updating the store configuration>")]
        public void UpdatingStoreConfiguration(IProgressObject progress)
        {
            // A slave in a resilience pair needs a valid master name; this is checked before any
            // store field.
            if (_storage.UIResilienceMode == ServerMode.ResiliencePair &&
                _storage.UIResilienceServerType == ServerType.Slave &&
                !_storage.UIResilienceMasterServerValid)
            {
                throw new InvalidResilienceModeException();
            }

            // Every field check runs before TargetConfiguration and before any engine call, so a
            // rejected field leaves the engine configuration untouched.
            if (_storage.IsTargetSQLStore)
            {
                ValidateSQLLoginFields();
                if (string.IsNullOrEmpty(_storage.UISQLDatabaseName))
                {
                    throw new EmptySqlDatabaseNameException();
                }
                if (_storage.UIOverriddenDefaultSQLStoreLocationDatabase && !WindowsHelper.IsPathValid(_storage.UISQLStoreLocationDatabase))
                {
                    throw new InvalidSqlDatabaseLocationException();
                }
                if (_storage.UIOverriddenDefaultSQLStoreLocationLog && !WindowsHelper.IsPathValid(_storage.UISQLStoreLocationLog))
                {
                    throw new InvalidSqlLogLocationException();
                }
            }
            else if (_storage.IsTargetInternalStore)
            {
                // This is the same value TargetConfiguration writes as the internal location, so
                // an empty or malformed one stops the update.
                string location = _storage.UIInternalLocationOrOverride;
                if (string.IsNullOrEmpty(location) || !WindowsHelper.IsPathValid(location))
                {
                    throw new InvalidInternalLocationException();
                }
            }

            StoreConfiguration target = TargetConfiguration();
            // A migration copies the current store into the target. A SQL target without migration
            // is connected first, so an unreachable server or refused login throws before anything
            // is written. An internal target without migration is written directly.
            if (_storage.IsMigrate)
            {
                StoreEngine.Migrate(CurrentConfiguration(), target);
            }
            else if (target.Mode == EngineStoreMode.SQL)
            {
                StoreEngine.Connect(target.SqlServer, target.SqlAuthentication, target.SqlLogin, target.SqlPassword);
            }

            // Written last, only after the migration or connection succeeded, so a failure leaves
            // the previous configuration in the engine.
            StoreEngine.WriteConfiguration(target);
        }

        /// <summary>
        /// Takes the administrator of a new store, whose password must have the edition's
        /// minimum length.
        /// </summary>
        [DisplayDescriptionAttr(158, "<Setting the administrator credentials>")]
        public void SetAdministrativeCredentials()
        {
            int minimumLength = OEMHelper.MinPasswordLength;
            // A null password counts as length 0; with a minimum of 8, for example, "abc" has
            // length 3 and throws before the login is written.
            if ((_storage.UIAdministratorPassword ?? "").Length < minimumLength)
            {
                throw new AdministratorPasswordTooShortException(minimumLength);
            }

            // Only the login goes into the engine configuration; the password reaches the engine
            // later through SetupStore.
            StoreConfiguration current = CurrentConfiguration();
            current.AdministratorLogin = _storage.UIAdministratorLogin;
            StoreEngine.WriteConfiguration(current);
            // The Storage copy changes only after the engine write returned.
            _storage.AdministratorLogin = _storage.UIAdministratorLogin;
        }

        /// <summary>
        /// Creates the configured store when it is missing, with the administrator entered for it,
        /// or upgrades it when it exists.
        /// </summary>
        [DisplayDescriptionAttr(159, "<Setting up the store>")]
        public void SetupStore(IProgressObject progress, bool overwriteExisting)
        {
            // Reads the engine's configuration, not TargetConfiguration, so a changed target takes
            // effect here only after UpdatingStoreConfiguration has written it.
            StoreEngine.SetupStore(CurrentConfiguration(), _storage.UIAdministratorLogin, _storage.UIAdministratorPassword, overwriteExisting);
        }

        [DisplayDescriptionAttr(160, "<Starting the core services>")]
        public void StartCoreServices()
        {
            // The server starts in every store mode; the scheduler kind follows the store mode
            // read at this moment, and any other mode starts no scheduler.
            ServicesHelper.StartOrCreateServer();
            switch (StoreHelper.GetStoreMode())
            {
                case StoreMode.SQL:
                    ServicesHelper.StartOrCreateScheduler(ServicesHelper.SchedulerType.SQL);
                    break;

                case StoreMode.Internal:
                    ServicesHelper.StartOrCreateScheduler(ServicesHelper.SchedulerType.Internal);
                    break;
            }
        }

        [DisplayDescriptionAttr(161, "<Stopping the core services>")]
        public void StopCoreServices()
        {
            // Reverse of StartCoreServices: the scheduler goes down before the server.
            ServicesHelper.StopScheduler();
            ServicesHelper.StopServer();
        }

        [DisplayDescriptionAttr(162, "<Stopping all services>")]
        public void StopAllServices(IComponentHost host)
        {
            // Last started, first stopped: the services go down in descending order key.
            foreach (var service in ServicesByOrderKey(host).OrderByDescending(s => s.Value))
            {
                // Each component gets the key it declared, so a component with several keys is
                // called once per key.
                service.Key.StopService(service.Value);
            }
        }

        [DisplayDescriptionAttr(163, "<Starting the services>")]
        public void StartReadyServices(IComponentHost host)
        {
            // Each component starts a service only when its own configuration is ready.
            foreach (var service in ServicesByOrderKey(host).OrderBy(s => s.Value))
            {
                // OrderBy is stable, so equal keys keep the host's component order: keys 2, 1, 1
                // start both 1s in host order, then 2.
                service.Key.StartService(service.Value);
            }
        }

        /// <summary>
        /// Every service of every component the host loaded, with its order key.
        /// </summary>
        private static List<KeyValuePair<IConfigurationComponent, double>> ServicesByOrderKey(IComponentHost host)
        {
            // Flattens each component into one pair per declared key; a component with no keys
            // contributes nothing, and one with two keys appears twice.
            return host.LoadedComponents
                .SelectMany(c => c.ServiceOrderKeys.Select(k => new KeyValuePair<IConfigurationComponent, double>(c, k)))
                .ToList();
        }

        /// <summary>
        /// Replaces this server's store with the master's, using the master's administrator
        /// credentials.
        /// </summary>
        [DisplayDescriptionAttr(164, "<Synchronising the store with the master server>")]
        public void ResyncStores()
        {
            StoreConfiguration current = CurrentConfiguration();
            // A master name typed on the page wins; when it is empty, the master recorded in the
            // current configuration is used.
            string master = string.IsNullOrEmpty(_storage.UIResilienceMasterServer)
                ? current.MasterServer
                : _storage.UIResilienceMasterServer;
            // The migration credentials held in the Storage are the ones sent for the master.
            StoreEngine.Resync(current, master, _storage.MigrationServerUsername, _storage.MigrationServerPassword);
        }
    }
}
