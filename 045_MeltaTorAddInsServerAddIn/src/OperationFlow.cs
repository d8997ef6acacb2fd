/*
 * Runs the server add-in's part of the operation flow: after the base flow, it dispatches on the
 * storage's Event string to save changes, refresh data, resynchronise stores, uninstall, do
 * maintenance, upgrade or test a SQL connection. The store library reports migration progress
 * through two callbacks registered in the constructor. The label callback sets the current label,
 * and the progress callback pushes that label and a formatted percentage to the progress object
 * that FlowImpl last stored. Several paths end in RefreshConfiguration, which reloads store state
 * into the UI fields of Storage and takes a snapshot when none exists. Known COM error codes are
 * turned into the add-in's own exceptions.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MeltaTor.AddIns.ServerAddIn.Exceptions;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.ServerAddIn
{
    public class OperationFlow : OperationFlowBase<Storage>
    {
        /// <summary>
        /// Label numbers that the store library passes to LabelUpdate; any other number leaves the
        /// current label unchanged.
        /// </summary>
        private const int STORETYPE_CONFIG = 0;
        private const int STORETYPE_LOG = 1;
        private const int STORETYPE_REPOSITORY = 2;

        private IProgressObject _progress;

        private string _currentLabel = null;

        /// <summary>
        /// The registered callbacks are kept in fields so these same delegate instances stay
        /// referenced by this object after registration.
        /// </summary>
        private readonly SetProgressLabelCallBack _labelUpdate = null;
        private readonly SetUpdateProgressCallBack  _progressUpdate = null;
        /// <summary>
        /// Format arguments are {0} for the stage and {1} for the total, as ProgressUpdate fills
        /// them.
        /// </summary>
        private string _migrationProgressText =
            ResourceHelper.GetStringDefault(34, 578, "<Current Operation: {0}%, Overall: {1}%>");
        
        public OperationFlow() : base()
        {
            _labelUpdate = LabelUpdate;
            _progressUpdate = ProgressUpdate;
            
            try
            {
                // Registration failures are logged and rethrown, so the flow object is never built
                // without its callbacks; a missing library is caught separately only to log it
                // before rethrowing.
                StoreHelper.RegisterProgressFnc( _labelUpdate, _progressUpdate);
            }
            catch (DllNotFoundException dllNotFoundException)
            {
                TraceHelper.Error(dllNotFoundException.Message);
                throw;
            }
            catch (Exception exception)
            {
                TraceHelper.Error(exception.Message);
                throw;
            }
        }
        
        private void LabelUpdate(int labelNumber)
        {
            // Maps the store type being migrated to its display label, which ProgressUpdate sends
            // with every later progress report until a new label arrives.
            switch ( labelNumber )
            {
                case( STORETYPE_CONFIG ) :
                    _currentLabel = ResourceHelper.GetStringDefault(34, 168, "<Migrating Config Store>");
                    break;

                case( STORETYPE_LOG ) :
                    _currentLabel = ResourceHelper.GetStringDefault(34, 169, "<Migrating Log Store>");
                    break;

                case( STORETYPE_REPOSITORY ) :
                    _currentLabel = ResourceHelper.GetStringDefault(34, 170, "<Migrating Repository Store>");
                    break;
            }
        }
        
        private void ProgressUpdate(int total, int stage)
        {
            // With the default text, total 60 and stage 25 give "<Current Operation: 25%, Overall:
            // 60%>", and 60 is also passed as the progress value.
            _progress.UpdateProgress(_currentLabel,string.Format(_migrationProgressText, stage, total), (uint)total);
        }

        public override uint FlowsCount(string functionName, string eventName)
        {
            // Counts this add-in's own flow as one more on top of whatever the base flow reports.
            return 1 + base.FlowsCount(functionName, eventName);
        }
        
        public override void FlowImpl(Storage storage, IProgressObject progressObject)
        {
            TraceHelper.Debug("Server FlowImpl:" + storage.Event);
            
            // The base flow runs first and gets a subflow progress object, so its updates do not
            // consume this flow's progress range.
            base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());

            LanguageHelper<InternalOperations> lang = new LanguageHelper<InternalOperations>();
            InternalOperations operations = new InternalOperations(storage);
            // The progress object is stored before the installed check, so the migration callbacks
            // have a target even when the flow returns early.
            _progress = progressObject;

            if (!storage.IsInstalled)
            {
                return;
            }
            
            try
            {
                // Unknown event names fall through and do nothing.
                switch (storage.Event)
                {
                    case "SAVE_CHANGES":
                        TraceHelper.Information(storage.Event);
                        SaveChanges(storage, progressObject, lang, operations);
                        break;

                    case "REQUEST_REFRESHING_DATA":
                    {
                        TraceHelper.Information(storage.Event);
                        RefreshConfiguration(storage, progressObject, lang, operations);
                    }
                        break;

                    case "SYNCHRONISE_STORES":
                        TraceHelper.Information(storage.Event);
                        SynchroniseStores(storage, progressObject, lang, operations);
                        break;

                    case "UNINSTALLATION":
                        TraceHelper.Information(storage.Event);
                        Uninstall();
                        break;

                    case "PERFORM_MAINTENANCE":
                        TraceHelper.Information(storage.Event);
                        PerformMaintenance();
                        break;

                    case "UPGRADE":
                        TraceHelper.Information(storage.Event);
                        // Stores are upgraded before the scheduler is recreated and the service
                        // display names are updated.
                        UpgradeServerStores(storage, operations, progressObject);
                        UpgradeServices();
                        UpgradeOEMServicesDisplayName();
                        break;

                    case "VALIDATE_SQL_CONNECTION":
                        TraceHelper.Information(storage.Event);
                        ValidateSqlConnection(operations);
                        break;
                }
            }
            catch (COMException comException)
            {
                // Listed COM codes are replaced by specific exceptions inside HandleCOMException;
                // for any other code it returns false and the original exception is rethrown
                // unchanged.
                if (!HandleCOMException(comException))
                {
                    throw;
                }
            }
        }

        private static void PerformMaintenance()
        {
            // The existence and running states are read before StartOrCreateServer runs, so the
            // decision below reflects how things stood before maintenance.
            bool schedulerExists = WindowsHelper.ServiceExists(ServicesHelper.SchedulerServiceName);
            bool serverserviceExists = WindowsHelper.ServiceExists(ServicesHelper.TCServerServiceName);
            bool isServerRunning = WindowsHelper.IsServiceRunning(ServicesHelper.TCServerServiceName);
            WindowsHelper.IsServiceRunning(ServicesHelper.SchedulerServiceName);

            ServicesHelper.StartOrCreateServer();

            // The scheduler is started or created only if it did not exist or the server was not
            // running beforehand; a store mode other than SQL or Internal starts no scheduler.
            if ((!schedulerExists) || (!isServerRunning))
            {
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
        }

        private void ValidateSqlConnection(InternalOperations operations)
        {
            // The connection attempt is the whole check: a failure surfaces as an exception, and
            // COM codes from it are translated in FlowImpl.
            operations.ConnectSQLStoreBackendEngine();
        }

        private void UpgradeOEMServicesDisplayName()
        {
            ServicesHelper.UpdateCoreServicesDisplayName();
        }
        
        private void UpgradeServerStores(Storage storage, InternalOperations operations, IProgressObject progress)
        {
            try
            {
                // When the core services are absent, the store setup is skipped and only a trace
                // line records it.
                if (storage.ServicesExist)
                {
                    TraceHelper.Debug("UpgradeServerStores - SetupStore called");
                    operations.SetupStore( progress, false );
                }
                else
                {
                    TraceHelper.Debug("UpgradeServerStores - SetupStore skipped because services do not exist");
                }
            }
            catch (Exception e)
            {
                // Every exception is logged and swallowed, so an upgrade continues to
                // UpgradeServices even when the store setup fails.
                TraceHelper.Error( e.ToString() );
            }
        }
        
        private static void Uninstall()
        {
            ServicesHelper.DeleteCoreServices();
        }

        private void SynchroniseStores(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations)
        {
            try
            {
                ResyncStores(progressObject.ProgressObjectForSubflow(), lang, operations, storage);
            }
            finally
            {
                // The refresh runs even when resynchronisation throws, so the UI fields are
                // reloaded either way; it gets the parent progress object, not a subflow.
                RefreshConfiguration(storage, progressObject, lang, operations);
            }
        }

        private void SaveChanges(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations)
        {
            try
            {
                // Core services are created before any store change, so the later stop and start
                // calls have services to act on.
                ServicesHelper.CreateCoreServices();

                if (storage.IsModifyStoreSettingsChecked)
                {
                    ModifyStoreSettings(storage, progressObject, lang, operations);
                }

                // ModifyStoreSettings can raise RestartLevel before these checks. Restart stops
                // the services at 80 and then, if it ranks at or above Start in the enum, starts
                // them at 90; Start alone only starts them.
                if (storage.RestartLevel == RequestedRestartLevel.Restart)
                {
                    StopCoreServices(progressObject, lang, operations, 80);
                }

                if (storage.RestartLevel >= RequestedRestartLevel.Start)
                {
                    StartCoreServices(progressObject, lang, operations, 90);
                }

                // The request is cleared once it has been carried out; if an exception occurs
                // first, RefreshConfiguration in the finally block also resets it.
                storage.RestartLevel = RequestedRestartLevel.None;
            }
            finally
            {
                RefreshConfiguration(storage, progressObject.ProgressObjectForSubflow(), lang, operations);
            }
        }

        private void ModifyStoreSettings(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations)
        {
            TraceHelper.Information("CHANGING STORE SETTINGS");

            // Only a migration or a connection changes store settings; with neither chosen,
            // nothing is done and RestartLevel stays as it was.
            if (!storage.IsMigrate && !storage.IsConnect)
            {
                return;
            }

            // A migration stops the services first, so only a start remains afterwards. For
            // example, IsMigrate gives Start, while connect only gives Restart from the check at
            // the end.
            if (storage.IsMigrate)
            {
                StopCoreServices( progressObject, lang, operations, 10 );
                storage.RestartLevel = RequestedRestartLevel.Start;
            }

            progressObject.UpdateProgress(lang.GetDisplayDescription("UpdatingStoreConfiguration"), 20);
            operations.UpdatingStoreConfiguration(progressObject);

            // A new store is set up only when connecting to a target that does not exist yet.
            if (storage.IsConnect && !operations.DoesTargetStoreExist())
            {
                SetupNewStore(storage, progressObject, lang, operations, 30);
            }

            if (storage.RestartLevel == RequestedRestartLevel.None)
            {
                storage.RestartLevel = RequestedRestartLevel.Restart;
            }
        }

        private void SetupNewStore(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations, uint progress)
        {
            // The credentials dialog runs synchronously on the main thread; a cancelled dialog
            // leaves an empty login, and the store setup is then skipped.
            Host.RunInMainThreadSync(new Proc<Storage>(askForAdministratorPassword), storage);
            if (!string.IsNullOrEmpty(storage.UIAdministratorLogin))
            {
                progressObject.UpdateProgress(lang.GetDisplayDescription("SetAdministrativeCredentials"), progress);
                operations.SetAdministrativeCredentials();
                operations.SetupStore(progressObject, false);
            }
        }

        private static void StartCoreServices(IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations, uint progress)
        {
            progressObject.UpdateProgress(lang.GetDisplayDescription("StartCoreServices"), progress);
            operations.StartCoreServices();
        }

        private static void StopCoreServices(IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations, uint progress)
        {
            progressObject.UpdateProgress(lang.GetDisplayDescription("StopCoreServices"), progress);
            operations.StopCoreServices();
        }

        private void ResyncStores(IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations, Storage storage)
        {
            // Migration source credentials are asked for on the main thread before any service is
            // stopped; a cancelled dialog stores empty strings.
            Host.RunInMainThreadSync(new Proc<Storage>(askForMigrationSourceCredentials), storage);

            // All services are stopped at 10, the stores resynchronised at 20, and the ready
            // services restarted at 90, after which no restart is pending.
            progressObject.UpdateProgress( lang.GetDisplayDescription("StopAllServices"), 10);
            operations.StopAllServices(Host);

            progressObject.UpdateProgress( lang.GetDisplayDescription("ResyncStores"), 20);
            operations.ResyncStores();

            progressObject.UpdateProgress( lang.GetDisplayDescription("StartReadyServices"), 90);
            operations.StartReadyServices( Host );
            
            storage.RestartLevel = RequestedRestartLevel.None;
        }
        
        
        private bool HandleCOMException( COMException comException )
        {
            TraceHelper.Error($"HandleCOMException - original fault:{comException.ToString()}");
            
            // The code is compared as an unsigned value, so it matches the hex literals below;
            // each listed code throws its own exception, and this method never returns true.
            switch ((uint)comException.ErrorCode)
            {
                case 0x80041601:
                    throw new InsufficientPermissionException();
                case 0x80041602:
                    throw new SQLConnectionException();
                case 0x80041605:
                    throw new WindowsAuthenticationPermissionException();
                case 0x80041616:
                    throw new SQLAuthenticationException();
                case 0x8004160B:
                    throw new StoreNotEmptyException();
                case 0x80040233:
                    throw new ServerStartingException();
            }

            return false;
        }

        private static void RefreshConfiguration(Storage storage, IProgressObject progressObject, LanguageHelper<InternalOperations> lang, InternalOperations operations)
        {
            try
            {
                // The database name is cleared first, so the fallback below fills in the OEM
                // default unless a configured SQL store supplies a name.
                storage.UISQLDatabaseName = null;
                storage.LocalComputerName = WindowsHelper.LocalComputerName;
                storage.RestartLevel = RequestedRestartLevel.None;
                storage.UIModifyStoreSettings = false;
                storage.UIResynchroniseServer = false;
                // Changing the store configuration is offered in every mode except Standalone.
                storage.UIChangeStoreConfiguration = (storage.ResilienceMode != ServerMode.Standalone);
                storage.UIAdministratorLogin = storage.AdministratorLogin;

                // Registry and store information are loaded in this order, with progress reported
                // from 20 to 47.
                progressObject.UpdateProgress(lang.GetDisplayDescription("GetInternalStoreInfoReg"), 20);
                operations.GetInternalStoreInfoReg();

                progressObject.UpdateProgress(lang.GetDisplayDescription("GetSQLStoreInfoReg"), 30);
                operations.GetSQLStoreInfoReg();

                progressObject.UpdateProgress(lang.GetDisplayDescription("GetGeneralStoreInfo"), 40);
                operations.GetGeneralStoreInfo();

                progressObject.UpdateProgress(lang.GetDisplayDescription("DoesCurrentStoreExist"), 45);
                // A store that cannot be found is treated as unconfigured by setting its type to
                // Unknown.
                if (!operations.DoesCurrentStoreExist())
                {
                    TraceHelper.Debug("The store doesn't exist, assuming store not configured");
                    storage.StoreType = StoreMode.Unknown;
                }

                progressObject.UpdateProgress(lang.GetDisplayDescription("EnumerateSQLInstances"), 47);
                operations.EnumerateSQLInstances();

                storage.ServicesExist = ServicesHelper.CoreServicesExists();
                storage.ServicesExistAndStarted = (ServicesHelper.CoreServicesExists() && ServicesHelper.CoreServicesStarted());
                
                if (storage.IsStoreConfigured)
                {
				
                    // The stored settings are copied into the UI fields only for the store type
                    // that is configured; other types leave the UI fields as they are.
                    switch (storage.StoreType)
                    {
                        case StoreMode.Internal:
                            storage.UIInternalLocation = storage.InternalLocation;
                            break;
						
                        case StoreMode.SQL:
                            storage.UISQLAuthenticationMode = storage.SQLAuthenticationMode;
                            storage.UISQLDatabaseName = storage.SQLDatabaseName;
                            storage.UISQLLogin = storage.SQLLogin;
                            storage.UISQLPassword = storage.SQLPassword;
                            storage.UISQLServer = storage.SQLServer;
                            storage.UISQLStoreLocationDatabase = storage.SQLStoreLocationDatabase;
                            storage.UISQLStoreLocationLog = storage.SQLStoreLocationLog;
                            break;
                    }
					
                }
                
                if (string.IsNullOrEmpty(storage.UISQLDatabaseName))
                {
                    storage.UISQLDatabaseName = storage.OEMSQLDatabaseName;
                }
            }
            catch(Exception exception)
            {
                // Exceptions are logged and not rethrown, so callers that reach this through a
                // finally block are not interrupted by a failed refresh.
                TraceHelper.Error($"ServerAddIn::OperationFlow::RefreshConfiguration: {exception.ToString()}");
            }
            finally
            {
                // An unconfigured store opens the UI with store settings enabled and SQL connect
                // or create selected instead of the internal store.
                if (!storage.IsStoreConfigured)
                {
                    storage.UIModifyStoreSettings = true;
                    storage.UIIsConnectOrCreateSQLStore = true;
                    storage.UIIsConnectOrCreateInternalStore = false;
                }

                // The snapshot is taken only once, on the first refresh that finds none.
                if (!storage.HasSnapshot)
                {
                    storage.MakeSnapshot();
                }
            }
        }

        private void askForMigrationSourceCredentials(Storage storage)
        {
            AdminCredentials form = new AdminCredentials(AdminCredentialsDialogType.MigrateCriteria);
            if (form.ShowDialog() == DialogResult.OK)
            {
                storage.MigrationServerUsername = form.Username;
                storage.MigrationServerPassword = form.Password;
            }
            else
            {
                storage.MigrationServerUsername = "";
                storage.MigrationServerPassword = "";
            }
        }
        
        private void askForAdministratorPassword(Storage storage)
        {
            SetCredentialsUI form = new SetCredentialsUI();
            if (form.ShowDialog() == DialogResult.OK)
            {
                storage.UIAdministratorLogin = form.Username;
                storage.UIAdministratorPassword = form.Password;
            }
            else
            {
                storage.UIAdministratorLogin = "";
                storage.UIAdministratorPassword = "";
            }
        }

        private void UpgradeServices()
        {
            // Only SQL mode recreates the scheduler during an upgrade; other store modes do
            // nothing here.
            switch (StoreHelper.GetStoreMode())
            {
                case StoreMode.SQL:
                    ServicesHelper.CreateScheduler(ServicesHelper.SchedulerType.SQL);
                    break;
            }
        }
    }
}
