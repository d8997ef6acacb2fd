/*
 * Drives uninstalling a component from the console UI. HandleUninstallation sets a default
 * confirmation text and lets the subclass hook override it or take over. On Yes it rebuilds the
 * bootstrapper's installer chain through SetupAction before uninstalling. CreateInstance chooses
 * the subclass by component id.
 */
using System.Collections.Generic;
using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Installers;
using TaskCentre_Installer_Console.Installers.InstallerChainHandlers;

namespace TaskCentre_Installer_Console.Helpers
{
    class UninstallationHandlerUIHelper
    {
        protected ComponentInstallationBlock _component;
        protected TCConsoleMain _consoleWindow;
        /// <summary>
        /// Set by the base before the hook runs; a subclass may replace it to change the prompt
        /// shown afterwards.
        /// </summary>
        protected string _messageToShow = string.Empty;

        public UninstallationHandlerUIHelper(TCConsoleMain consoleWindow, ComponentInstallationBlock component)
        {
            _component = component;
            _consoleWindow = consoleWindow;
        }

        /// <summary>
        /// True lets the base show its Yes/No prompt. False means the subclass has already
        /// uninstalled or the user cancelled, so the base stops.
        /// </summary>
        protected virtual bool HandleUninstallationInternal() { return true; }

        public void HandleUninstallation()
        {
           _messageToShow = string.Format(Resources1.AreYouSureToUninstall, _component.ComponentName);
            if (!HandleUninstallationInternal())
                return;

            if (MessageDialog.Show(_messageToShow, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                SetupAction(false);
                Bootstrapper.Current.InstallerChain.Uninstall();
            }
        }

        /// <summary>
        /// Only "ClientServer" and "Workflow" get special handling, and every other id uses this
        /// base class.
        /// </summary>
        public static UninstallationHandlerUIHelper CreateInstance(TCConsoleMain console, ComponentInstallationBlock component)
        {
            switch (component.ComponentId)
            {
                case "ClientServer":
                    return new ClientUninstallationHandlerUIHelper(console, component);
                case "Workflow":
                    return new WorkflowUninstallationHandlerUIHelper(console, component);
                default: return new UninstallationHandlerUIHelper(console, component);
            }
        }

        /// <summary>
        /// Must run before InstallerChain.Uninstall, because it replaces
        /// Bootstrapper.Current.InstallerChain and attaches the UI handlers to the new chain. With
        /// the flag set, it also marks a full uninstall, removes the workflow dependencies and
        /// appends the installers of the additional installed components.
        /// </summary>
        protected void SetupAction(bool includeAdditionalInstalledComponents)
        {
            List<Installer.Installer> installers = GetInstallersForComponent();
            if (includeAdditionalInstalledComponents)
            {
                Bootstrapper.Current.PerformFullUninstall = true;
                Installer.WorkflowComponentsInstaller.RemoveDependencies();
                installers.AddRange(ComponentInstallerFactory.GetAllAdditionalInstalledComponents());
            }
            Bootstrapper.Current.InstallerChain = new InstallerChain(installers, _consoleWindow);
            new UIInstallerChainHandler(Bootstrapper.Current.InstallerChain, _consoleWindow).SetHandlers();
        }

        /// <summary>
        /// If the factory does not support the id, the exception message is shown and null is
        /// returned.
        /// </summary>
        List<Installer.Installer> GetInstallersForComponent()
        {
            try
            {
                return ComponentInstallerFactory.BuildInstallersFor(_component.ComponentId);
            }
            catch (System.NotSupportedException ex)
            {
                MessageDialog.Show(ex.Message, string.Empty, string.Empty);
            }
            return null;
        }
    }
}
