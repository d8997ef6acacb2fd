/*
 * Connects the server add-in to its host: it builds the list of UI modules, turns UI actions into
 * events that run OperationFlow, and decides whether the entered store and resilience settings are
 * complete. It also stops and starts the server and scheduler services by numeric order key, with
 * the server key before the scheduler key. It also reports whether maintenance is needed from the
 * store type and configuration flags. Event must be set on storage before the host runs the flow,
 * because OperationFlow dispatches on it.
 */
using System;
using System.Collections.Generic;
using MeltaTor.AddIns.ServerAddIn.Modules.Configuration;
using MeltaTor.AddIns.ServerAddIn.Modules.InternalStoreLocation;
using MeltaTor.AddIns.ServerAddIn.Modules.PreRequisites;
using MeltaTor.AddIns.ServerAddIn.Modules.SQLLoginDetails;
using MeltaTor.AddIns.ServerAddIn.Modules.SQLStoreLocations;
using MeltaTor.AddIns.ServerAddIn.Modules.Store;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.ServerAddIn
{
    public class ServerComponent : ComponentBase<Storage, OperationFlow>
    {
        /// <summary>
        /// Order keys are compared with exact equality in StopService and StartService, so callers
        /// must pass these exact values.
        /// </summary>
        private static double SERVER_ORDERKEY = 1.0;
        private static double SCHEDULER_ORDERKEY = 2.0;

        /// <summary>
        /// The base takes the display text from resources, the key "SERVER" and the value 5.0.
        /// </summary>
        public ServerComponent() : base(ResourceAddInHelper.GetStringDefault(579, "<SERVER>"), "SERVER", 5.0)
        {
        }

        /// <summary>
        /// Modules are added in this order; handlers are attached only after the whole list is
        /// built.
        /// </summary>
        protected override void BuildModulesList(List<IModule> modules)
        {
            modules.Add( new Modules.Server() );
            modules.Add( new PreRequisites() );
            modules.Add( new Store() );
            modules.Add( new Configuration() );
            modules.Add( new SQLLoginDetails() );
            modules.Add( new SQLStoreLocations() );
            modules.Add( new InternalStoreLocation() );
            AddHandlers(modules);
        }
        
        private void AddHandlers(List<IModule> modules)
        {
            foreach (IModule m in modules)
            {
                // Only SQL login modules get a handler, so their validation request can start a
                // flow run.
                if (m is SQLLoginDetails)
                {
                    (m as SQLLoginDetails).SqlValidationRequested += ServerComponent_SqlValidationRequested;
                }
            }
        }

        private void ServerComponent_SqlValidationRequested()
        {
            // The event is set before the flow runs, so OperationFlow routes it to the SQL
            // connection test.
            _storage.Event = "VALIDATE_SQL_CONNECTION";
            _host.RunOperationFlow();
        }
        
        public bool DisplayAdminCredentialsDialogOnResilienceUpdate
        {
            get
            {
                return
                    ( ( _storage.UIResilienceMode == ServerMode.ResiliencePair ) &&
                      ( _storage.UIResilienceServerType == ServerType.Slave ) );
            }
        }

        public bool IsUIResilienceMasterInvalid
        {
            get { return !_storage.UIResilienceMasterServerValid; }
        }

        public void OnSyncStores()
        {
            _storage.Event = "SYNCHRONISE_STORES";
            _host.RunOperationFlow();
        }

        public void OnNextClicked()
        {
            // The flow runs with whatever Event is currently set on storage.
            _host.RunOperationFlow();
        }
        
        private bool AreSQLStoreFieldsEntered()
        {
            // SQL fields are checked only when a SQL store is being connected, created or migrated
            // to; otherwise they count as entered.
            if (!_storage.UIIsConnectOrCreateSQLStore && !_storage.UIIsMigrateINTToSQL)
            {
                return true;
            }

            if (string.IsNullOrEmpty(_storage.UISQLServer))
            {
                return false;
            }

            if (_storage.UISQLAuthenticationMode == SqlAuthenticationMode.NotEntered)
            {
                return false;
            }

            // A login is required only for SQL authentication; other entered modes pass without
            // one.
            if (_storage.UISQLAuthenticationMode == SqlAuthenticationMode.SQL)
            {
                if (string.IsNullOrEmpty(_storage.UISQLLogin))
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(_storage.UISQLDatabaseName))
            {
                return false;
            }

            // Custom database and log paths are checked only when they override the defaults.
            if ((_storage.UIOverriddenDefaultSQLStoreLocationDatabase) &&
                (!WindowsHelper.IsPathValid((_storage.UISQLStoreLocationDatabase))))
            {
                return false;
            }
            
            if ((_storage.UIOverriddenDefaultSQLStoreLocationLog) &&
                (!WindowsHelper.IsPathValid((_storage.UISQLStoreLocationLog))))
            {
                return false;
            }

            return true;
        }

        private bool AreInternalStoreFieldsEntered()
        {
            if (!_storage.UIIsConnectOrCreateInternalStore && !_storage.UIIsMigrateSQLToINT)
            {
                return true;
            }

            // A default location always passes; an overridden one must be a valid path.
            return ((!_storage.UIOverrideDefaultInternalLocation) ||
                    WindowsHelper.IsPathValid(_storage.UIInternalLocationOrOverride));
        }

        private bool AreModifyStoreFieldsEntered()
        {
            if (!_storage.UIModifyStoreSettings)
            {
                return true;
            }

            // Choosing to modify store settings without picking any migrate or connect option is
            // incomplete. Otherwise both checks must pass, and each passes trivially when its own
            // options are off.
            if (_storage.UIModifyStoreSettings && !_storage.UIIsMigrateINTToSQL && !_storage.UIIsMigrateSQLToINT &&
                !_storage.UIIsConnectOrCreateSQLStore && !_storage.UIIsConnectOrCreateInternalStore)
            {
                return false;
            }
            
            return (AreInternalStoreFieldsEntered() && (AreSQLStoreFieldsEntered()));
        }

        private bool AreResilientPairFieldsEntered()
        {
            // Master is complete as is, Slave needs a master server name, and any other mode or
            // type gives false.
            if (_storage.UIResilienceMode == ServerMode.ResiliencePair)
            {
                if (_storage.UIResilienceServerType == ServerType.Master)
                {
                    return true;
                }
                else if (_storage.UIResilienceServerType == ServerType.Slave)
                {
                    return !string.IsNullOrEmpty(_storage.UIResilienceMasterServer);
                }
            }

            return false;
        }

        public override bool StopService(double orderKey)
        {
            if (orderKey == SERVER_ORDERKEY)
            {
                return ServicesHelper.StopServer();
            }

            if (orderKey == SCHEDULER_ORDERKEY)
            {
                return ServicesHelper.StopScheduler();
            }

            // Any key other than the two constants stops nothing and returns false.
            return false;
        }

        public override void StartService(double orderKey)
        {
            try
            {
                // Nothing is started until the configuration is ready; a scheduler for a store
                // that is neither SQL nor internal is not started, and exceptions are only logged.
                if ((orderKey == SERVER_ORDERKEY) && _storage.IsConfigurationReady)
                {
                    ServicesHelper.StartOrCreateServer();
                }
                else if ((orderKey == SCHEDULER_ORDERKEY) && _storage.IsConfigurationReady)
                {
                    if (_storage.IsSQLStore)
                    {
                        ServicesHelper.StartOrCreateScheduler(ServicesHelper.SchedulerType.SQL);
                    }
                    else if (_storage.IsInternalStore)
                    {
                        ServicesHelper.StartOrCreateScheduler(ServicesHelper.SchedulerType.Internal);
                    }
                }
            }
            catch (Exception exception)
            {
                TraceHelper.Error($"ServerComponent::StartService error: {exception.ToString()}");
            }
        }

        public override List<double> ServiceOrderKeys
        {
            // A new list is built on each call, with the server key before the scheduler key.
            get { return new List<double> {SERVER_ORDERKEY, SCHEDULER_ORDERKEY}; }
        }

        public override bool AreRequiredDataFieldsEntered
        {
            get { return AreModifyStoreFieldsEntered(); }
        }

        public override bool IsOperationPending
        {
            get { return (_storage.UIModifyStoreSettings && _storage.IsStoreConfigScreenActive); }
        }

        public override bool RequiresMaintenance
        {
            get
            {
                // SkipMaintenance overrides every other condition.
                if (_storage.SkipMaintenance)
                {
                    return false;
                }
                
                // An internal store also needs a non-empty location from the registry; the SQL and
                // other branches use the same installed, ready and not configured test.
                if (_storage.StoreType == StoreMode.Internal)
                {
                    StoreHelper.GetInternalStoreInfoReg(out var path);
                    return ((IsInstalled) && (path.Length > 0) && (_storage.IsConfigurationReady) &&
                            (!_storage.IsConfigured));
                }
                else if (_storage.StoreType == StoreMode.SQL)
                {
                    return ((IsInstalled) && (_storage.IsConfigurationReady) && (!_storage.IsConfigured));
                }
                else
                {
                    return ((IsInstalled) && (_storage.IsConfigurationReady) && (!_storage.IsConfigured));
                }
            }
        }
    }
}
