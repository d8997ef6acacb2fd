/*
 * Loads add-in components through the AddInsLoader and wraps each one in a ComponentHost as the
 * loader reports it. Initialize must run first: it creates the runtime that the handler and
 * GlobalStorage use and stores the flags the handler reads, then subscribes and starts loading.
 * Each reported component gets a host and is initialized. At Normal mode, a component that
 * requires maintenance also runs maintenance and then a refresh. A failure is only traced, and the
 * host is still kept. After loading, hosts are sorted by OrderKey and any collected error text is
 * shown in one warning box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MeltaTor.HostApp.Internals.Core;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Interfaces;
using MeltaTor.HostApp.Internals.WinForms;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Delegates;


namespace MeltaTor.HostApp.Internals
{
    internal class ComponentsManager : IDisposable
    {
        /// <summary>
        /// Reports every loaded component instance through ComponentInstanceInitializedEvent, which
        /// feeds the handler below.
        /// </summary>
        AddInsLoader _loader = new AddInsLoader();
        /// <summary>
        /// Filled by the handler in load order, then re-sorted by OrderKey once loading ends.
        /// </summary>
        List<ComponentHost> _hosts = new List<ComponentHost>();

        /// <summary>
        /// Null before Initialize and after Dispose, so GlobalStorage throws NullReferenceException
        /// at those times.
        /// </summary>
        InitializationHostRuntime _runtime;
        bool _loadBasicDataOnly;
        ComponentInitMode _initMode;
        bool _installerInit;
        bool _skipMaintenance;
        bool _silent;
        bool _disposed;
        public event Proc<IConfigurationComponent> ComponentInitializationStartedEvent;
        public event Proc InitializationStartedEvent;
        public event Proc InitializationFinishedEvent;
        public Core.GlobalStore GlobalStorage
        {
            get { return _runtime.GlobalStore;  }
        }
        public AddInsLoader AddInsLoader
        {
            get { return _loader; }
        }

        public List<ComponentHost> LoadedComponents
        {
            get { return _hosts; }
        }

        public void Initialize(ISplashScreenManager initializationForm, bool silent, bool loadBasicDataOnly, ComponentInitMode initMode, bool installerInit, bool skipMaintenance)
        {
            // Created before the started event and before loading, because the handler passes this
            // runtime, its progress object and its store to every host.
            _runtime = new InitializationHostRuntime(initializationForm, silent);
            if (InitializationStartedEvent != null)
            { 
                InitializationStartedEvent();
            }
            _loadBasicDataOnly = loadBasicDataOnly;
            _initMode = initMode;
            _installerInit = installerInit;
            _skipMaintenance = skipMaintenance;
            _silent = silent;
            AddInsLoader.RethrowExceptions = silent;            
            // Subscribing before LoadComponents lets every instance reach the handler; a second
            // Initialize call would subscribe again and create two hosts per component.
            AddInsLoader.ComponentInstanceInitializedEvent += AddInsLoader_ComponentInstanceInitializedEvent;
            AddInsLoader.LoadComponents();
            // Ascending by OrderKey, e.g. keys 3, 1, 2 become 1, 2, 3; List.Sort is unstable, so
            // hosts with equal keys may swap.
            _hosts.Sort((a, b) => a.Component.OrderKey.CompareTo(b.Component.OrderKey));
            if (InitializationFinishedEvent != null)
            {
                InitializationFinishedEvent();
            }
            // Errors gathered by the runtime during loading are shown once, after
            // InitializationFinishedEvent has fired.
            string collectiveMessage = _runtime.CollectiveErrorMessage;
            if (!string.IsNullOrEmpty(collectiveMessage))
            {
                var caption = ResourceSharedHelper.Configurator;
                MessageBox.Show(collectiveMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void AddInsLoader_ComponentInstanceInitializedEvent(IConfigurationComponent component)
        {
            if (ComponentInitializationStartedEvent != null)
            {
                ComponentInitializationStartedEvent(component);
            }
            ComponentHost componentHost = new ComponentHost();
            // The host is set up before any call on the component, so component code can already
            // use it.
            componentHost.Initialize(_runtime, component, _runtime.ProgressObject, _runtime.GlobalStore);
            try
            {
                // Silent runs skip maintenance just like the explicit flag.
                componentHost.Component.SkipMaintenance = _skipMaintenance || _silent;
                componentHost.Component.Initialize(componentHost, _loadBasicDataOnly, _initMode, _installerInit);
                // At a normal start a component that needs it gets its maintenance (RequiresMaintenance
                // is false under /SkipMaintenance), then its data is refreshed.
                if (_initMode == ComponentInitMode.Normal && componentHost.Component.RequiresMaintenance)
                {
                    // Storage.Event selects what RunOperationFlow performs, so it is set before
                    // each run: maintenance first, then the data refresh.
                    componentHost.Component.Storage.Event = EventsDictionaryBase.PERFORM_MAINTENANCE;
                    componentHost.RunOperationFlow();
                    componentHost.Component.Storage.Event = EventsDictionaryBase.REQUEST_REFRESHING_DATA;
                    componentHost.RunOperationFlow();
                }
            }
            catch (Exception ex)
            {
                // Only traced, so one failing component does not stop loading the others.
                TraceHelper.Debug("Component initialization failed:" + ex.ToString());
            }
            // Added even after a failure, so LoadedComponents can hold hosts whose component
            // failed to initialize.
            _hosts.Add(componentHost);
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!_disposed)
            {
                if (_runtime != null)
                {
                    _runtime.Dispose();
                    _runtime = null;
                }
                GC.SuppressFinalize(this);
                _disposed = true;
            }
        }
    }
}
