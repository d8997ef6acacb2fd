/*
 * Handles the actions a user triggers on one component block of the installer console: install,
 * upgrade, maintain, uninstall, configure, open help and the unlicensed-upgrade notice. The
 * constructor subscribes private handlers to the block's events. Before changing anything, the
 * install, upgrade, maintain and uninstall handlers check that related applications are not
 * running. Each action then either hands off to the console controller's ExecuteRequiredUpgrade or
 * builds a new InstallerChain on Bootstrapper.Current through SetupAction and runs it.
 * Install-during-upgrade and uninstall share state through the static
 * InstallationData.ToInstallWhileUpgrading, which is filled before the IIS restart check reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Helpers.Help;
using TaskCentre_Installer_Console.Helpers.IIS;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.Installers;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using TaskCentre_Installer_Console.Installers.InstallerChainHandlers;
using TaskCentre_Installer_Console.InstallationInfo;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Policies;

namespace TaskCentre_Installer_Console.UI.Controls.ComponentEventHandlers
{
	class ComponentInstallationBlockEvents
	{

		private TCConsoleMain _console;
		private ComponentInstallationBlock _block;
		private ConfiguratorHelper _configuratorHelper;


		public ComponentInstallationBlockEvents(ComponentInstallationBlock block, TCConsoleMain console)
		{
			_block = block;
			_console = console;
			// One configurator helper per block handler, bound to the same console.
			_configuratorHelper = new ConfiguratorHelper(_console);

			AddListeners();
		}

		void AddListeners()
		{
			_block.InstallationRequested += InstallationRequested;
			_block.ConfigurationRequested += ConfigurationRequested;
			_block.MaintanaceRequested += MaintanaceRequested;
			_block.UninstallationRequested += UninstallationRequested;
			_block.UpgradeRequested += UpgradeRequested;
			_block.TCHelpRequested += HelpRequested;
			_block.UnlicensedUpgradeRequested += UnlicensedUpgradeRequested;
		}

		private void ConfigurationRequested(object sender, EventArgs e)
		{
			var componentBlock = sender as ComponentInstallationBlock;
			// The Oracle trigger agent gets no configurator; every other component id is passed
			// through unchanged.
			if (componentBlock.ComponentId != "OracleTriggerAgent")
			{
			  _configuratorHelper.RunConfigurator(componentBlock.ComponentId);
			}
		}

		void HelpRequested(object sender, EventArgs e)
		{
			var id = (sender as ComponentInstallationBlock).ComponentId;

			// The block's id is looked up in the console's component list, and that entry's help
			// URL is opened.
			TCHelpProvider.OpenHelp(GetComponentById(id).HelpUrl);
		}

		/// <summary>
		/// A true result lets an action go ahead; a false result makes the caller return without
		/// doing anything.
		/// </summary>
		public bool ValidateIfRelatedAppsAreNotRunning()
		{
			var validator = new ApplicationRunningPolicyValidator();
			return validator.Validate();
		}

		void InstallationRequested(object sender, EventArgs e)
		{
			if (!ValidateIfRelatedAppsAreNotRunning())
			{
				return;
			}

			var id = (sender as ComponentInstallationBlock).ComponentId;
			var name = (sender as ComponentInstallationBlock).ComponentName;

			// The Oracle trigger agent skips the upgrade-state branch and uses its own handler,
			// which either installs it or offers an upgrade.
			if (id == "OracleTriggerAgent")
			{
				HandleOracleAgentnstallation(sender);
				return;
			}

		    // In upgrade state a missing component is installed as part of the upgrade. The user
		    // confirms, the installers are stored in shared state, and the IIS restart handler may
		    // cancel. The main installer's wizard then supplies MSI properties for
		    // ExecuteRequiredUpgrade. If the user answers No, nothing happens.
		    if (_console.IsInUpgradeState)
		    {
                //while in upgrade some component was not installed
		        if (MessageDialog.Show(MessageFactory.GetUpgradeMessage(id, name), System.Windows.Forms.MessageBoxButtons.YesNo) ==
		            System.Windows.Forms.DialogResult.Yes)
		        {
		            InstallationData.ToInstallWhileUpgrading = GetInstallersForComponent(sender);

		            if (!IISRestartHandler.HandleIISRestart(InstallationData.ToInstallWhileUpgrading))
		            {
		                return;
		            }

                    //starts upgrade with configuration window openned
		            var prop = HandleAdditionalComponentInstall();
		            // The upgrade starts only when the wizard returned a property collection.
		            if (prop != null)
		            {
		                _console.Controller.ExecuteRequiredUpgrade(InstallationData.PackageInfo, false, prop);
		            }

		            return;
		        }
		    }
		    else
		    {
			    // Every component except the Oracle trigger agent is installed together with the
			    // core.
			    bool shouldCoreBeAdded = ShouldCoreBeAdded((sender as ComponentInstallationBlock).ComponentId);
			    // This must run before Install, because SetupAction replaces
			    // Bootstrapper.Current.InstallerChain with one built for this block.
			    SetupAction(sender);
			    Bootstrapper.Current.InstallerChain.Install(shouldCoreBeAdded);
		    }
		}

		void MaintanaceRequested(object sender, EventArgs e)
		{
			if (!ValidateIfRelatedAppsAreNotRunning())
			{
				return;
			}

			// The IIS maintenance check runs before the confirmation question, so answering false
			// skips the question entirely.
			if (!IISRestartHandler.HandleIISRestartOnMainteinance(GetInstallersForComponent(sender)))
			{
				return;
			}

			if (MessageDialog.Show(MessageFactory.GetQuestionMessage(GetInstallationComponent(sender),
                Resources1.AreYouSureToMaintain, Resources1.AreYouSureToMaintainNoComponent, Resources1.AreYouSureToMaintainMultipleComponents),
				System.Windows.Forms.MessageBoxButtons.YesNo, GetComponentName(sender)) == System.Windows.Forms.DialogResult.Yes)
			{
				SetupAction(sender);
				// Workflow goes through the chain's maintenance run; every other component goes
				// through repair.
				if ((sender as ComponentInstallationBlock).ComponentId == "Workflow")
				{
					Bootstrapper.Current.InstallerChain.RunMaintanance();
				}
				else
				{
					Bootstrapper.Current.InstallerChain.RunRepair();
				}
			}
		}

		void RepairRequested(object sender, EventArgs e)
		{
			if (!ValidateIfRelatedAppsAreNotRunning())
			{
				return;
			}

			if (MessageDialog.Show(String.Format(Resources1.AreYouSureToMaintain, GetComponentName(sender)),
				System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
			{
				SetupAction(sender);
				Bootstrapper.Current.InstallerChain.RunRepair();
			}
		}

		void UninstallationRequested(object sender, EventArgs e)
		{
			if (!ValidateIfRelatedAppsAreNotRunning())
			{
				return;
			}

			// The installer list is kept in the shared field and also passed to the uninstall
			// variant of the IIS restart check.
			InstallationData.ToInstallWhileUpgrading = GetInstallersForComponent(sender);
			if (!IISRestartHandler.HandleIISRestartOnUninstall(InstallationData.ToInstallWhileUpgrading))
			{
				return;
			}

			var block = sender as ComponentInstallationBlock;
			UninstallationHandlerUIHelper.CreateInstance(_console, block).HandleUninstallation();
		}

	    void UnlicensedUpgradeRequested(object sender, EventArgs e)
	    {
            MessageDialog.Show(String.Format(Resources1.UpgradeUnlicensed,OemData.Instance.ProductName),
                System.Windows.Forms.MessageBoxButtons.OK);
	    }

		void UpgradeRequested(object sender, EventArgs e)
		{
			if (!ValidateIfRelatedAppsAreNotRunning())
			{
				return;
			}

			var id = (sender as ComponentInstallationBlock).ComponentId;
			var name = (sender as ComponentInstallationBlock).ComponentName;

			if (id == "OracleTriggerAgent")
			{
				HandleOracleAgentnstallation(sender);
				return;
			}

			if (MessageDialog.Show(MessageFactory.GetUpgradeMessage(id, name),
				System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
			{
				// Short-circuit evaluation means the IIS restart handler is consulted only when
				// CommonHelpers.IsVersionPre50Present returns true.
				if (CommonHelpers.IsVersionPre50Present()
                    && (!IISRestartHandler.HandleIISRestart(GetInstallersForComponent(sender))))
				{
					return;
				}

                // No MSI properties are passed here, unlike the install-during-upgrade path.
                _console.Controller.ExecuteRequiredUpgrade(InstallationData.PackageInfo, false, null);
			}
		}

		void HandleOracleAgentnstallation(object sender)
		{
			// Installation happens only when neither InstallationData check reports the agent as
			// installed; otherwise the user is asked whether to upgrade.
			if (!InstallationData.IsOracleAgentInstalled && !InstallationData.IsOracleAgentInstalledPre47())
			{
				bool shouldCoreBeAdded = ShouldCoreBeAdded((sender as ComponentInstallationBlock).ComponentId);
				SetupAction(sender);
				Bootstrapper.Current.InstallerChain.Install(shouldCoreBeAdded);

				return;
			}

			if (MessageDialog.Show(Resources1.DoYouWantToUpgrade, System.Windows.Forms.MessageBoxButtons.YesNo) ==
				System.Windows.Forms.DialogResult.Yes)
			{
                _console.Controller.ExecuteRequiredUpgrade(InstallationData.PackageInfo, false, null);
			}
		}
        
		void SetupAction(object sender)
		{
			// The default is to act only on the clicked component's installers.
			SetupAction(sender, false);
		}

        /// <summary>
        /// Configures <see cref="Bootstrapper.InstallerChain"/> with installers and handlers for given <paramref name="sender"/> block.
        /// </summary>
        /// <param name="sender">ComponentInstallerBlock which is clicked by user</param>
        /// <param name="includeAdditionalInstalledComponents">Defines whether or not let all installed components to perform full uninstal along with component clicked by user.</param>
		void SetupAction(object sender, bool includeAdditionalInstalledComponents)
		{
			var installers = GetInstallersForComponent(sender);
			if (includeAdditionalInstalledComponents)
			{
				// Full uninstall mode also adds every additional installed component, so those are
				// processed together with the clicked one.
				Bootstrapper.Current.PerformFullUninstall = true;
				//add to all installers installed in previous versions
				installers.AddRange(ComponentInstallerFactory.GetAllAdditionalInstalledComponents());
			}

			// A fresh chain is created on each call, and UIInstallerChainHandler attaches the
			// console's UI handlers to it through SetHandlers.
			Bootstrapper.Current.InstallerChain = new InstallerChain(installers, _console);
			var eventHandler = new UIInstallerChainHandler(Bootstrapper.Current.InstallerChain, _console);
			eventHandler.SetHandlers();
		}

		private InstallationComponent GetInstallationComponent(object obj)
		{
			var id = (obj as ComponentInstallationBlock).ComponentId;
			return GetComponentById(id);
		}

		string GetComponentName(object sender)
		{
			return (sender as ComponentInstallationBlock).ComponentName;
		}

		List<Installer.Installer> GetInstallersForComponent(object sender)
		{
			try
			{
				// When the factory throws NotSupportedException, its message is shown and the
				// method returns null.
				return ComponentInstallerFactory.BuildInstallersFor((sender as ComponentInstallationBlock).ComponentId);
			}
			catch (NotSupportedException ex)
			{
				MessageDialog.Show(ex.Message, "", "");
			}

			return null;
		}

		internal InstallationComponent GetComponentById(string id)
		{
			// SingleOrDefault returns null when no component has the id and throws
			// InvalidOperationException when more than one does.
			return _console.Components.Where(c => c.ComponentId == id).SingleOrDefault();
		}

		private bool ShouldCoreBeAdded(string componentID)
		{
			// An installer instance is created only to read its ComponentId, so the result is
			// false only for the Oracle trigger agent's id.
			var tempInstaller = new OracleTriggerAgentInstaller();
			return componentID != tempInstaller.ComponentId;
		}

        private MSIPropertyCollection HandleAdditionalComponentInstall()
        {
            // The wizard comes from the installers stored in shared state; a null list gives a
            // null result and no upgrade.
            if (InstallationData.ToInstallWhileUpgrading != null)
            {
                var mainInstaller = GetMainInstaller(InstallationData.ToInstallWhileUpgrading);
                if (mainInstaller != null)
                {
                    return mainInstaller.ShowWizard();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first installer flagged IsComponentInstaller, or else the first in the list.
        /// For example, [core, component] returns component, and [a, b] with neither flagged
        /// returns a.
        /// </summary>
        private Installer.Installer GetMainInstaller(IList<TaskCentre_Installer_Console.Installer.Installer> installers)
        {
            if (installers == null)
            {
                return null;
            }

            foreach (var installer in installers)
            {
                if (installer.IsComponentInstaller)
                {
                    return installer;
                }
            }

            return installers[0];
        }
	}
}
