/*
 * Runs an interactive, non-quiet installation that forwards every status, progress and completion
 * update to the shared _controller. Run hands control to that controller, passing this wrapper,
 * and returns 0. The progress and MSI-message callbacks each pause on a signal before the base
 * handling runs. When an installation finishes, detection starts again with a fresh, unsignaled
 * ResetEvent.
 */
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Bootstrappers
{
    public class UIBootsrapperWrapper : BootstrapperWrapperBase
    {
        public UIBootsrapperWrapper(TaskCentreBootstrapperApplication app) 
            : base(app)
        {
        }

        public override bool IsQuietInstallation
        {
            get
            {
                return false;
            }
        }

        protected override void OnBeforeRunProcess()
        {
            _controller.DisableConsole(true);
        }

        public override void SetInstallationStatus(string status)
        {
            _controller.SetInstallationStatus(status);
        }

        protected override void SetInstallationProgress(int progress)
        {
            _controller.SetInstallationProgress(progress);
        }

        protected override void ApplyProgressHandler(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ProgressEventArgs e)
        {
            WaitForSignal();
            base.ApplyProgressHandler(sender, e);
        }

        protected override void InstallationFinished(int status)
        {
            _controller.CurrentInstallationFinished(status);
        }

        protected override void ExecuteMsiMessageHandler(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ExecuteMsiMessageEventArgs e)
        {
            // If no event has been created yet, the wait is skipped. Otherwise this callback
            // blocks until another thread sets ResetEvent.
            if (ResetEvent != null)
                ResetEvent.WaitOne();
            base.ExecuteMsiMessageHandler(sender, e);
        }

        protected override void ExecuteProgressHandler(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ExecuteProgressEventArgs e)
        {
            WaitForSignal();
            base.ExecuteProgressHandler(sender, e);
        }

        public override int Run()
        {
            _controller.Run(this);
            return 0;
        }

        public void DetectInstallationSync()
        {
            // The event starts unsignaled, so each later MSI-message callback blocks until it is
            // set. A new event replaces any earlier one before detection runs.
            ResetEvent = new ManualResetEvent(false);
            DetectInstallation();
        }
        public override void CurrentInstallationFinished()
        {
            DetectInstallationSync();
        }
    }
}
