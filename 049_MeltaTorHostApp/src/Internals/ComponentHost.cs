/*
 * Binds one configuration component to the shared GlobalStore and to whichever IHostRuntime is
 * current, and runs the component's operation flow for the event named in its storage. Initialize
 * must run first: it sets the runtime, the component, the fallback progress object and the store,
 * and it adds the component to the store's list. RunOperationFlow sizes a FlowProgress by the
 * number of flow levels for that event. It brackets the run with the runtime's OperationStarted
 * and OperationFinished, turns an exception into a trace plus a ReportError call, and refreshes
 * every module's UI even after a failure.
 */
using System;
using System.Collections.Generic;
using MeltaTor.HostApp.Internals.Core;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.HostApp.Internals
{
    /// <summary>
    /// The host one component sees (its _host): runs the component's flow for the event set in its
    /// storage, with progress and error reporting through the current host runtime, then refreshes
    /// the component's pages.
    /// </summary>
    internal class ComponentHost : IComponentHost
    {
        private IConfigurationComponent _component;
        private IProgressObject _progressObject;
        private GlobalStore _globalStore;

        public IHostRuntime Runtime { get; set; }

        public IConfigurationComponent Component
        {
            get { return _component; }
        }

        public GlobalStore GlobalStore
        {
            get { return _globalStore; }
        }

        public List<IConfigurationComponent> LoadedComponents
        {
            get { return _globalStore.Components; }
        }

        public void Initialize(IHostRuntime runtime, IConfigurationComponent component, IProgressObject progressObject, GlobalStore globalStore)
        {
            Runtime = runtime;
            _component = component;
            _progressObject = progressObject;
            _globalStore = globalStore;
            // The Contains check keeps the shared list free of duplicates when a component is
            // initialised more than once; new components are appended, so the list keeps load
            // order.
            if (!_globalStore.Components.Contains(component))
            {
                _globalStore.Components.Add(component);
            }
        }

        /// <summary>Progress target of the flows: the runtime's, once the wizard took over.</summary>
        private IProgressObject progressTarget
        {
            // Falls back to the object passed to Initialize when no runtime is set or the runtime
            // has none; WizardForm returns itself here, so its status line gets flow progress.
            get { return Runtime != null && Runtime.ProgressObject != null ? Runtime.ProgressObject : _progressObject; }
        }

        public void RunOperationFlow()
        {
            IOperationFlow flow = _component.OperationFlow;
            IBaseInfoStorage storage = _component.Storage;
            string eventName = storage.Event;
            // A count of 0 is treated as 1 by FlowProgress, so the whole 0..100 then belongs to a
            // single level.
            uint levels = flow.FlowsCount(OperationFlowBase<IBaseInfoStorage>.FNC_RUN, eventName);
            var progress = new FlowProgress(progressTarget, levels);

            Runtime.OperationStarted(_component, eventName);
            try
            {
                flow.Run(storage, progress);
            }
            catch (Exception exception)
            {
                TraceHelper.Error($"{_component.Id}: flow for {eventName} failed: {exception}");
                Runtime.ReportError(_component, eventName, exception);
            }
            finally
            {
                Runtime.OperationFinished(_component, eventName);
                foreach (IModule module in _component.Modules)
                {
                    module.RefreshUI();
                }
            }
        }

        public void RunInMainThreadSync<T>(Proc<T> proc, T arg)
        {
            // The runtime decides the thread: InitializationHostRuntime calls the action straight
            // away, while WizardForm goes through Control.Invoke when called off its UI thread.
            Runtime.Invoke(() => proc(arg));
        }
    }
}
