/*
 * Connects the installer chain's begin, finished and failed events to the console window. A begin
 * event switches the console into installation mode. A finish or failure first runs the IIS and
 * service restart on the event's thread. Then, through UIInvoker, it clears the upgrade flags,
 * leaves installation mode, re-enables the console and shows a closing message chosen from the
 * action, the upgrade state and the error code.
 */
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Installers.InstallerChainHandlers
{
    /// <summary>
    /// Console handler: shows progress and the closing message of each chain action, restarts the
    /// product services and IIS afterwards and gives the console back to the user.
    /// </summary>
    class UIInstallerChainHandler : InstallerChainBase
    {
        /// <summary>
        /// Both codes count as a user cancel in GetFailedMessage, which then shows the cancel text
        /// instead of the error lines.
        /// </summary>
        private const int ERROR_INSTALL_USEREXIT = 1602;
        private const int ERROR_USER_CANCELLED = -2147023294;

        private readonly InstallerChain _chain;
        private readonly TCConsoleMain _console;

        public UIInstallerChainHandler(InstallerChain chain, TCConsoleMain console)
        {
            _chain = chain;
            _console = console;
        }

        public override void SetHandlers()
        {
            // Each call adds the handlers again, so a second call would run every handler twice
            // per event.
            _chain.ActionBegin += InstallerChain_ActionBegin;
            _chain.ActionChainFinished += InstallerChain_ActionChainFinished;
            _chain.ActionChainFailed += InstallerChain_ActionChainFailed;
        }

        protected override void SetInstallationStatus(string message)
        {
            UIInvoker.CallInvokeAvare(_console, () => _console.SetInstallationStatus(message));
        }

        private void InstallerChain_ActionBegin(InstallerChain chain, InstallerChainEventArgs args)
        {
            UIInvoker.CallInvokeAvare(_console, () => _console.SwitchInstallation(true));
            OnActionBegin(chain, args);
        }

        private void InstallerChain_ActionChainFinished(InstallerChain chain, InstallerChainEventArgs args)
        {
            bool upgrade = chain.IsUpgrade;
            // Restarts run before the console is touched, so the closing message appears only
            // after the IIS and service steps have finished.
            RestartServices(args, upgrade, chain.UpgradedFromBuild);
            UIInvoker.CallInvokeAvare(_console, () =>
            {
                Finish();
                // The chain's component names fill [COMPONENTNAMELIST] in the finishing text.
                MessageDialog.Show(GetFinishedMessage(args, upgrade), MessageBoxButtons.OK, chain.ComponentNames);
            });
        }

        private void InstallerChain_ActionChainFailed(InstallerChain chain, InstallerChainEventArgs args)
        {
            // A failure never takes the upgrade path: it passes false and build 0, so the regular
            // service start is used.
            RestartServices(args, false, 0);
            UIInvoker.CallInvokeAvare(_console, () =>
            {
                Finish();
                MessageDialog.Show(GetFailedMessage(args), MessageBoxButtons.OK);
            });
        }

        private void Finish()
        {
            // Clears the upgrade flags that Installer.Upgrade set, so the next action is not
            // treated as an upgrade.
            Bootstrapper.Current.IsUpgrading = false;
            Bootstrapper.Current.Controller.UpgradeInProgress = false;
            _console.SwitchInstallation(false);
            _console.EnableConsole();
        }

        private void RestartServices(InstallerChainEventArgs args, bool upgrade, int upgradedFromBuild)
        {
            // The IIS check runs before, and independently of, the service decision below.
            if (ShouldRestartIIS())
                CommonHelpers.StartIIS();

            // When the calculator returns true for this component and action, the product services
            // are not started here.
            if (ServiceStatusCalculator.ShouldServerBeStarted(args))
                return;
            SetInstallationStatus(Resources1.StartingServices);
            if (upgrade)
                CommonHelpers.StartProductServicesUpgrade(upgradedFromBuild);
            else
                CommonHelpers.StartProductServices();
        }

        private static bool IsCancel(int errorCode)
        {
            return errorCode == ERROR_INSTALL_USEREXIT || errorCode == ERROR_USER_CANCELLED;
        }

        private static string GetFinishedMessage(InstallerChainEventArgs args, bool upgrade)
        {
            // An upgrade always reports UpgradeComplete, whatever action the chain ran. Otherwise
            // Repair and Modify share one text, and Install or any other action gets the install
            // message.
            if (upgrade)
                return Resources1.UpgradeComplete;
            switch (args.ExecutedAction)
            {
                case ActionType.Uninstall:
                    return MessageFactory.GetUninstallationMessage(args.ComponentId);
                case ActionType.Repair:
                case ActionType.Modify:
                    return Resources1.MaintananceCompleted;
                default:
                    return MessageFactory.GetInstallationMessage(args.ComponentId);
            }
        }

        private static string GetFailedMessage(InstallerChainEventArgs args)
        {
            // For example, an uninstall ending with 1602 shows UninstallationCancel1. With another
            // code it shows the uninstall error line, a blank line and the second error line.
            bool cancelled = IsCancel(args.ErrorCode);
            switch (args.ExecutedAction)
            {
                case ActionType.Uninstall:
                    return cancelled ? Resources1.UninstallationCancel1
                        : string.Format("{0}\r\n\r\n{1}", Resources1.InstallationErrorLine1Uninstall, Resources1.InstallationErrorLine2);
                case ActionType.Repair:
                case ActionType.Modify:
                    return cancelled ? Resources1.ModificationCancel1
                        : string.Format("{0}\r\n\r\n{1}", Resources1.InstallationErrorLine1, Resources1.InstallationErrorLine2);
                default:
                    return cancelled ? Resources1.InstallationCancel1
                        : string.Format("{0}\r\n\r\n{1}", Resources1.InstallationErrorLine1, Resources1.InstallationErrorLine2);
            }
        }
    }
}
