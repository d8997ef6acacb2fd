/*
 * Runs the installer with no UI. Run first detects synchronously, blocking on ResetEvent until
 * detection completion sets it. It then checks that related applications are not running and
 * passes the parsed command line to SilentInstaller.Execute. Status text goes to the engine log,
 * and progress is dropped.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Threading;
using System.Xml.XPath;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installers;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using TaskCentre_Installer_Console.Policies;

namespace TaskCentre_Installer_Console.Bootstrappers
{
    class SilentBootstrapperWrapper : BootstrapperWrapperBase
    {
        public SilentBootstrapperWrapper(TaskCentreBootstrapperApplication app) : base(app) { }

        /// <summary>
        /// Always quiet, whatever the command line holds.
        /// </summary>
        public override bool IsQuietInstallation => true;

        /// <summary>
        /// Signals ResetEvent after the base apply handling, so a thread waiting on apply
        /// completion is released.
        /// </summary>
        protected override void ApplyCompleteHandler(object sender, ApplyCompleteEventArgs e)
        {
            base.ApplyCompleteHandler(sender, e);
            if (ResetEvent != null)
                ResetEvent.Set();

        }

        public override void SetInstallationStatus(string status)
        {
            App.EngineWrapper.Log(LogLevel.Verbose, status);
        }

        protected override void SetInstallationProgress(int progress)
        {
            //No need to present progress on silent operation 
        }

        protected override void OnBeforeRunProcess()
        {
        }

        protected override void InstallationFinished(int status)
        {
            App.EngineWrapper.Log(LogLevel.Verbose, String.Format("Installation fininshed with status: {0}", status));
        }


        /// <summary>
        /// Returns 0 only when the running-application check and SilentInstaller.Execute both
        /// succeed, and -1 otherwise; Execute is skipped if the check fails.
        /// </summary>
        public override int Run()
        {
            int exitCode = -1;
            DetectInstallationSync();
            // A fresh unsignalled event replaces the one WaitForSignal dropped, so that
            // ApplyCompleteHandler has an event to set.
            ResetEvent = new ManualResetEvent(false);

            if (ValidateIfRelatedAppsAreNotRunning() && SilentInstaller.Execute(CommandLineArgs, this))
            {
                exitCode = 0;
            }

            // Sets the event at the end so that no waiter stays blocked.
            if (ResetEvent != null)
                ResetEvent.Set();
            return exitCode;
        }

        public bool ValidateIfRelatedAppsAreNotRunning()
        {
            var appPolicy = new ApplicationRunningPolicyValidator();
            return appPolicy.Validate();
        }

        /// <summary>
        /// The event must exist before DetectInstallation, because DetectCompleteHandler sets it
        /// and WaitForSignal returns at once when it is null.
        /// </summary>
        private void DetectInstallationSync()
        {
            ResetEvent = new ManualResetEvent(false);
            DetectInstallation();
            WaitForSignal();
        }

        /// <summary>
        /// Unlike the base handler, this publishes both package lists and signals the waiter,
        /// without notifying the controller or InstallerChain.
        /// </summary>
        protected override void DetectCompleteHandler(object sender, DetectCompleteEventArgs e)
        {
            if (m_quietUpgrade)
            {
                RunProcess("", LaunchAction.Uninstall);
                return;
            }

            InstallationData.PackageInfo = _packages;
            InstallationData.RelatedPackageInfo = _relatedPackages;
            if (ResetEvent != null)
                ResetEvent.Set();
        }

        public override void CurrentInstallationFinished()
        {
        }
    }
}
