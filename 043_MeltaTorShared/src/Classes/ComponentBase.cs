/*
 * The base of an add-in component. It owns one storage instance created with the component and the
 * list of wizard modules built by the subclass. Initialize creates the operation flow, builds and
 * initializes the modules, and reads the component's "Configured" flag from the registry. It then
 * drives the flow through the host by setting _storage.Event and calling RunOperationFlow. Each
 * run has the flow handle whichever event is stored at that moment, so the order of assignments
 * decides what gets processed.
 */
using System;
using System.Collections.Generic;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using MeltaTor.Shared.Storages;

namespace MeltaTor.Shared.Classes
{
    /// <summary>
    /// An add-in component: one storage bound to its pages, one operation flow, and the modules of
    /// the wizard tree. UI actions set _storage.Event and call _host.RunOperationFlow().
    /// </summary>
    public abstract class ComponentBase<TStorage, TOperationFlow> : IConfigurationComponent
        where TStorage : BaseInfoStorage, new()
        where TOperationFlow : IOperationFlow, new()
    {
        /// <summary>
        /// Created at construction, so Storage and SkipMaintenance work even before Initialize;
        /// _operationFlow and _host stay null until Initialize.
        /// </summary>
        protected TStorage _storage = new TStorage();
        protected TOperationFlow _operationFlow;
        protected IComponentHost _host;
        private readonly List<IModule> _modules = new List<IModule>();
        private readonly string _displayName;
        private readonly string _id;
        private readonly double _orderKey;

        protected ComponentBase(string displayName, string id, double orderKey)
        {
            _displayName = displayName;
            _id = id;
            _orderKey = orderKey;
        }

        public string Id
        {
            get { return _id; }
        }

        public virtual string DisplayName
        {
            get { return _displayName; }
        }

        public double OrderKey
        {
            get { return _orderKey; }
        }

        public bool SkipMaintenance
        {
            get { return _storage.SkipMaintenance; }
            set { _storage.SkipMaintenance = value; }
        }

        public IBaseInfoStorage Storage
        {
            get { return _storage; }
        }

        public IOperationFlow OperationFlow
        {
            get { return _operationFlow; }
        }

        public IComponentHost Host
        {
            get { return _host; }
        }

        public List<IModule> Modules
        {
            get { return _modules; }
        }

        public bool LoadBasicDataOnly { get; private set; }

        public ComponentInitMode InitMode { get; private set; }

        public bool InstallerInit { get; private set; }

        public virtual bool IsInstalled
        {
            get { return _storage.IsInstalled; }
        }

        /// <summary>Order keys of the services this component owns, for the host's stop/start.</summary>
        public virtual List<double> ServiceOrderKeys
        {
            // A new empty list on each call; components owning services override this and
            // StartService/StopService.
            get { return new List<double>(); }
        }

        public virtual bool AreRequiredDataFieldsEntered
        {
            get { return true; }
        }

        public virtual bool IsOperationPending
        {
            get { return false; }
        }

        public virtual bool RequiresMaintenance
        {
            get { return false; }
        }

        public virtual void StartService(double orderKey)
        {
        }

        public virtual bool StopService(double orderKey)
        {
            // False by default, meaning no service was stopped by this component.
            return false;
        }

        /// <summary>
        /// Called from Initialize with the cleared list; subclasses add the modules shown in the
        /// wizard tree for this component.
        /// </summary>
        protected abstract void BuildModulesList(List<IModule> modules);

        /// <summary>
        /// Creates the flow and the modules, reads whether the add-in was configured before, runs
        /// the event the start mode asks for (on refreshed data) and then refreshes the storage.
        /// </summary>
        public virtual void Initialize(IComponentHost host, bool loadBasicDataOnly, ComponentInitMode initMode, bool installerInit)
        {
            _host = host;
            LoadBasicDataOnly = loadBasicDataOnly;
            InitMode = initMode;
            InstallerInit = installerInit;

            _operationFlow = new TOperationFlow();
            // The flow gets the host before any event is run through it.
            _operationFlow.Host = host;

            // Clearing first keeps a repeated Initialize from duplicating modules; every module is
            // initialized only after the whole list is built.
            _modules.Clear();
            BuildModulesList(_modules);
            foreach (IModule module in _modules)
            {
                module.Initialize(this);
            }

            try
            {
                // Reads the "Configured" value under the component's key, named by _id. Only the
                // string "1" counts as configured; any other value, including a missing one, sets
                // false.
                _storage.IsConfigured = RegistryHelper.ReadRegistryKey(
                    RegistryHelper.MainTCKeyPath + "\\" + RegistryHelper.ComponentsKeyName + "\\" + _id, "Configured") == "1";
            }
            catch (Exception ex)
            {
                // A failed registry read is only traced, and IsConfigured keeps whatever value it
                // had before.
                TraceHelper.Debug($"Component {_id}: configured flag not read: {ex.Message}");
            }

            // Normal start modes leave this null, so only the final refresh runs. Upgrade runs
            // three flows in turn: refresh, UPGRADE, refresh.
            string initEvent = null;
            switch (initMode)
            {
                case ComponentInitMode.Upgrade:
                    initEvent = EventsDictionaryBase.UPGRADE;
                    break;
                case ComponentInitMode.AfterUpgrade:
                    initEvent = EventsDictionaryBase.AFTERUPGRADE;
                    break;
                case ComponentInitMode.Uninstall:
                    initEvent = EventsDictionaryBase.UNINSTALLATION;
                    break;
                case ComponentInitMode.Maintenance:
                    initEvent = EventsDictionaryBase.PERFORM_MAINTENANCE;
                    break;
            }
            if (initEvent != null)
            {
                // The event's handler works on current data (what is installed, what needs an
                // upgrade), so the storage is refreshed first.
                _storage.Event = EventsDictionaryBase.REQUEST_REFRESHING_DATA;
                _host.RunOperationFlow();
                _storage.Event = initEvent;
                _host.RunOperationFlow();
            }

            // The final refresh runs in every mode, so pages read data that reflects any event
            // handled above.
            _storage.Event = EventsDictionaryBase.REQUEST_REFRESHING_DATA;
            _host.RunOperationFlow();
        }

        public override string ToString()
        {
            return _displayName;
        }
    }
}
