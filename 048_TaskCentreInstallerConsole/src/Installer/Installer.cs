/*
 * Base class for one bundle package's installer. Install calls ShowWizard, which builds the
 * subclass's dialogs through SetWizardDialogs, links them, shows the first one modally and returns
 * the collected properties, or null on cancel. Those properties then go to Run, which raises
 * InstallerActionBegin, passes them to the engine wrapper as run conditions and starts the chain's
 * packages with a launch action. Uninstall, Upgrade and RunMaintanance take the same path with
 * other launch actions.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installers;

namespace TaskCentre_Installer_Console.Installer
{
    /// <summary>
    /// One setup package of the bundle. The main installer of a chain shows the wizard, sets the
    /// MSI properties as engine variables and runs the chain's packages through the engine.
    /// </summary>
    public abstract class Installer
    {
        /// <summary>
        /// Filled by SetWizardDialogs. Null or empty means no wizard, and ShowWizard then returns
        /// GetMSIProperties instead.
        /// </summary>
        protected InstallationDialogWizardBase[] InstallationDialogs;
        /// <summary>
        /// Reset before each wizard run and set by any dialog's Cancelled event.
        /// </summary>
        protected bool _instalationCancelled;

        public event EventHandler InstallerActionBegin;

        public abstract string PackageId { get; }

        public abstract string ComponentId { get; }

        public virtual bool IsComponentInstaller => true;

        protected BootstrapperWrapperBase Bootstrapper => global::TaskCentre_Installer_Console.Bootstrapper.Current;

        protected BootstrapperWrapperBase _installerApp => Bootstrapper;

        public virtual MSIPropertyCollection GetMSIProperties()
        {
            return CommonHelpers.ReadRequiredProperties();
        }

        public virtual void SetWizardDialogs()
        {
        }

        /// <summary>
        /// Shows the wizard from its first dialog; null means the user cancelled.
        /// </summary>
        public virtual MSIPropertyCollection ShowWizard()
        {
            SetWizardDialogs();
            if (InstallationDialogs == null || InstallationDialogs.Length == 0)
                return GetMSIProperties();

            AddHandlers();
            _instalationCancelled = false;
            // Blocks until the first dialog closes. Later steps open modally from its Next button,
            // so by the time this returns the whole chain has closed.
            InstallationDialogs[0].ShowDialog(MessageDialog.DialogOwner);
            if (_instalationCancelled)
                return null;
            // Every step shares one collection handed on by GoNext, so the last dialog's
            // MSIProperties holds the values of all steps.
            return InstallationDialogs[InstallationDialogs.Length - 1].MSIProperties;
        }

        /// <summary>
        /// Links each dialog to the next one and records a cancel from any of them.
        /// </summary>
        protected void AddHandlers()
        {
            for (int i = 0; i < InstallationDialogs.Length; i++)
            {
                var dialog = InstallationDialogs[i];
                dialog.NextDialog = i + 1 < InstallationDialogs.Length ? InstallationDialogs[i + 1] : null;
                dialog.IsFirst = i == 0;
                // Removing the handler first keeps a repeated ShowWizard on the same dialogs from
                // subscribing twice.
                dialog.Cancelled -= DialogCancelled;
                dialog.Cancelled += DialogCancelled;
            }
        }

        private void DialogCancelled(object sender, EventArgs e)
        {
            _instalationCancelled = true;
        }

        protected void OnInstallerActionBegin()
        {
            InstallerActionBegin?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Install()
        {
            var properties = ShowWizard();
            // A cancelled wizard ends here without starting the engine.
            if (properties == null)
            {
                Logger.LogInfo("Installation cancelled in the wizard: " + ComponentId);
                return;
            }
            Install(properties);
        }

        public virtual void Install(MSIPropertyCollection properties)
        {
            Run(properties, LaunchAction.Install);
        }

        public virtual void Uninstall(MSIPropertyCollection properties)
        {
            Run(properties, LaunchAction.Uninstall);
        }

        public virtual void Upgrade()
        {
            Upgrade(CommonHelpers.ReadRequiredProperties());
        }

        public virtual void Upgrade(MSIPropertyCollection properties)
        {
            // The flag stays set after the run; the console's chain handler clears it in Finish
            // when the chain finishes or fails.
            Bootstrapper.IsUpgrading = true;
            Run(properties ?? CommonHelpers.ReadRequiredProperties(), LaunchAction.Install);
        }

        public virtual void RunMaintanance(MSIPropertyCollection properties)
        {
            Run(properties, LaunchAction.Repair);
        }

        /// <summary>
        /// Adds the given features to the installed package through a Modify run.
        /// </summary>
        protected virtual void Modify(System.Collections.Generic.List<string> features)
        {
            OnInstallerActionBegin();
            // Modify reads its run conditions from GetMSIProperties rather than from a caller's
            // collection.
            _installerApp.SetRunConditions(GetMSIProperties());
            _installerApp.RunProcess(InstallerChain.PackageIds, features, LaunchAction.Modify);
        }

        protected void Run(MSIPropertyCollection properties, LaunchAction action)
        {
            OnInstallerActionBegin();
            // The properties go to the wrapper before RunProcess starts the packages.
            _installerApp.SetRunConditions(properties);
            _installerApp.RunProcess(InstallerChain.PackageIds, action);
        }
    }
}
