/*
 * Implements the host runtime used while loading. Operation starts put the component's name into
 * the splash label, progress reports go straight to the splash through a nested adapter, and
 * errors are appended to a locked list that CollectiveErrorMessage joins. The constructor
 * registers the instance in the static Current, so code without a reference can reach it. Dispose
 * clears Current only if it still points here, so a newer runtime isn't unset. Invoke runs actions
 * inline on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MeltaTor.HostApp.Internals.Core;
using MeltaTor.HostApp.Internals.WinForms;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.HostApp.Internals
{
    /// <summary>
    /// Host runtime while the add-ins load and initialise: progress goes to the splash, errors are
    /// collected into one message shown when loading is over (silent runs only trace them).
    /// </summary>
    internal class InitializationHostRuntime : IHostRuntime, IDisposable
    {
        private readonly ISplashScreenManager _splash;
        private readonly bool _silent;
        private readonly GlobalStore _globalStore = new GlobalStore();
        private readonly List<string> _errors = new List<string>();
        private readonly IProgressObject _progressObject;

        public InitializationHostRuntime(ISplashScreenManager splash, bool silent)
        {
            _splash = splash;
            _silent = silent;
            _progressObject = new SplashProgress(this);
            Current = this;
        }

        /// <summary>The runtime of the initialisation in progress (the add-in loader reports to it).</summary>
        public static InitializationHostRuntime Current { get; private set; }

        public IProgressObject ProgressObject
        {
            get { return _progressObject; }
        }

        public GlobalStore GlobalStore
        {
            get { return _globalStore; }
        }

        public bool Silent
        {
            get { return _silent; }
        }

        /// <summary>All errors of the initialisation, one paragraph each; empty when there were none.</summary>
        public string CollectiveErrorMessage
        {
            get
            {
                // AddError locks on the same list, so errors added from other threads are never
                // read mid-change.
                lock (_errors)
                {
                    if (_errors.Count == 0)
                    {
                        return string.Empty;
                    }
                    var text = new StringBuilder();
                    foreach (string error in _errors)
                    {
                        // Each error is followed by a blank line, and TrimEnd drops the last one:
                        // errors A and B give "A", a blank line, then "B".
                        text.AppendLine(error);
                        text.AppendLine();
                    }
                    return text.ToString().TrimEnd();
                }
            }
        }

        public void AddError(string message)
        {
            lock (_errors)
            {
                _errors.Add(message);
            }
        }

        public void OperationStarted(IConfigurationComponent component, string eventName)
        {
            // _splash may be null, and every splash call here goes through ?., so a missing splash
            // just drops the status.
            _splash?.SetStatus(component.DisplayName, string.Empty, 0);
        }

        public void OperationFinished(IConfigurationComponent component, string eventName)
        {
        }

        public void ReportError(IConfigurationComponent component, string eventName, Exception exception)
        {
            // Only the message is kept, prefixed with the component's display name; when the call
            // comes from ComponentHost, the full exception has already been traced there.
            AddError($"{component.DisplayName}: {exception.Message}");
        }

        public void Invoke(Action action)
        {
            action();
        }

        public void Dispose()
        {
            if (Current == this)
            {
                Current = null;
            }
        }

        private class SplashProgress : IProgressObject
        {
            private readonly InitializationHostRuntime _runtime;

            public SplashProgress(InitializationHostRuntime runtime)
            {
                _runtime = runtime;
            }

            public void UpdateProgress(string text, uint percent)
            {
                // A null label keeps the splash's current label, so plain text updates leave the
                // component name set by OperationStarted in place.
                _runtime._splash?.SetStatus(null, text, percent);
            }

            public void UpdateProgress(string label, string text, uint percent)
            {
                _runtime._splash?.SetStatus(label, text, percent);
            }

            /// <summary>
            /// Subflows report to the same splash without rescaling, and skipped subflows change
            /// nothing.
            /// </summary>
            public IProgressObject ProgressObjectForSubflow()
            {
                return this;
            }

            public void SkipSubflow(uint flowsCount)
            {
            }
        }
    }
}
