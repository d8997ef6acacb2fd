/*
 * Non-interactive handler for an InstallerChain that writes status and errors to the log instead
 * of a screen. SetHandlers subscribes it to the chain's begin, finished and failed events; none of
 * these reactions happens until it has been called. At the start, services and IIS are stopped
 * through the base class, and whether the chain finishes or fails, IIS is started again under the
 * same condition that stopped it.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using TaskCentre_Installer_Console.InstallationInfo;

namespace TaskCentre_Installer_Console.Installers.InstallerChainHandlers
{
    class SilentInstallerChainHandler : InstallerChainBase
    {
        private InstallerChain _chain;

        public SilentInstallerChainHandler(InstallerChain chain)
        {
            _chain = chain;
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice would make every handler run
        /// twice per event.
        /// </summary>
        public override void SetHandlers()
        {
            _chain.ActionChainFinished += new InstallerChain.ActionEventHandler(InstallerChain_ActionChainFinished);
            _chain.ActionChainFailed += new InstallerChain.ActionEventHandler(InstallerChain_ActionChainFailed);
            _chain.ActionBegin += new InstallerChain.ActionEventHandler(InstallerChain_ActionBegin);
        }

        private void InstallerChain_ActionBegin(InstallerChain chain, InstallerChainEventArgs args)
        {
            OnActionBegin(chain, args);
        }
        protected override void SetInstallationStatus(string message)
        {
            Logger.LogInfo(message);
        }

        /// <summary>
        /// Logs a message chosen by the executed action, then restarts IIS exactly as the finished
        /// handler does, so a failure does not leave IIS stopped.
        /// </summary>
        private void InstallerChain_ActionChainFailed(InstallerChain chain, InstallerChainEventArgs args)
        {
            Logger.LogError(GetErrorMessage(args));
            if (ShouldRestartIIS())
            {
                CommonHelpers.StartIIS();
            }
        }

        /// <summary>
        /// Restarts IIS only when the workflow components package was in the chain, matching the
        /// stop done when actions begin; the failure handler restarts it the same way.
        /// </summary>
        private void InstallerChain_ActionChainFinished(InstallerChain chain, InstallerChainEventArgs args)
        {
            if (ShouldRestartIIS())
            {
                CommonHelpers.StartIIS();
            }
        }

        /// <summary>
        /// Install, repair, modify and upgrade share one three-part message; uninstall swaps in its
        /// own first line; any other action gives an empty string, which is still logged.
        /// </summary>
        private static string GetErrorMessage(InstallerChainEventArgs e)
        {
            switch (e.ExecutedAction)
            {
                case ActionType.Install:
                case ActionType.Repair:
                case ActionType.Modify:
                case ActionType.Upgrade:
                    return string.Format("{0} {1} {2}", Resources1.InstallationErrorLine1, Resources1.InstallationErrorLine2, Resources1.InstallationErrorLine3);
                case ActionType.Uninstall:
                    return string.Format("{0} {1} {2}", Resources1.InstallationErrorLine1Uninstall, Resources1.InstallationErrorLine2, Resources1.InstallationErrorLine3);
                default:
                    return string.Empty;
            }
        }
    }
}
