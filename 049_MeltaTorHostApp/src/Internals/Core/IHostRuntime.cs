using System;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.HostApp.Internals.Core
{
    /// <summary>
    /// Where a component host shows the progress and the errors of the flows it runs: the splash
    /// while the components initialise, the wizard afterwards.
    /// </summary>
    public interface IHostRuntime
    {
        IProgressObject ProgressObject { get; }

        void OperationStarted(IConfigurationComponent component, string eventName);

        void OperationFinished(IConfigurationComponent component, string eventName);

        void ReportError(IConfigurationComponent component, string eventName, Exception exception);

        /// <summary>Runs the call on the UI thread and waits for it.</summary>
        void Invoke(Action action);
    }
}
