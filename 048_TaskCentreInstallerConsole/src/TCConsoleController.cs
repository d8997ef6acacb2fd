/*
 * Builds and runs the main console window, and lazily loads the component list from
 * InstallationComponents.xml next to the executing assembly. When detected packages are reported,
 * it stores them in InstallationData, merges them with the components through
 * PackageStateComponents, hands the result to the window and asks the upgraders factory for an
 * upgrade unless one is already running. Status text is marshalled to the UI thread through
 * UIInvoker. Run or BuildMainConsoleWindow must come first, since the window field they create is
 * used by most other members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.IO;
using System.ServiceProcess;
using Microsoft.Deployment.WindowsInstaller;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Configuration;
using TaskCentre_Installer_Console.Controllers;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.InstallationInfo;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using File = System.IO.File;
using Path = System.IO.Path;
using View = Microsoft.Deployment.WindowsInstaller.View;

namespace TaskCentre_Installer_Console
{
	public class TCConsoleController
	{
		TCConsoleMain _console;
		/// <summary>
		/// While true, SetDetectedStates skips ExecuteRequiredUpgrade, so a fresh detection during
		/// an upgrade does not start a second one.
		/// </summary>
		bool _upgradeInProgress;
		UpgradersFactory _upgradersFactory;
		IList<InstallationComponent> _components;

		//Holds the current properties to be passed to the installer
		private MSIPropertyCollection _properties = new MSIPropertyCollection();

		//Holds installers for selected packages
		private Stack<Installer.Installer> _toInstall = new Stack<Installer.Installer>();
		/// <summary>
		/// Replaced as a whole by HandleAgentUpgrades with the list returned by the agent upgrade
		/// check.
		/// </summary>
		List<string> _disabledComponents = new List<string>();

		//Retrieve related product given its upgrade guid
		[DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Auto)]
		static extern uint MsiEnumRelatedProducts(string strUpgradeCode,
												  int reserved,
												  int iIndex,
												  StringBuilder sbProductCode);


		public TCConsoleController()
		{
			// The factory receives this controller so the upgraders it creates can call back into
			// it.
			_upgradersFactory = new UpgradersFactory(this);
		}


		public TCConsoleMain Console
		{
			get { return _console; }
		}

		internal bool UpgradeInProgress
		{
			get { return _upgradeInProgress; }
			set { _upgradeInProgress = value; }
		}

		internal List<string> DisabledComponents
		{
			get { return _disabledComponents; }
		}

		/// <summary>
		/// Run the app! :)
		/// </summary>
		/// <param name="bootstrapper"></param>
		public void Run(BootstrapperWrapperBase bootstrapper)
		{
			// WinForms only accepts this call before any window is created, so it comes before the
			// console is built.
			Application.SetCompatibleTextRenderingDefault(false);


			BuildMainConsoleWindow(bootstrapper);
			// Set once the window exists so later message dialogs are owned by the console.
			MessageDialog.DialogOwner = _console;
			// Blocks until the main window closes.
			Application.Run(_console);
		}

		public void DisableConsole(bool withX)
		{
			_console.DisableConsole(withX);
		}

		public void BuildMainConsoleWindow(BootstrapperWrapperBase bootstrapper)
		{
			_console = new TCConsoleMain();
			_console.Bootstrapper = bootstrapper;

			_console.Controller = this;
			_console.SetHeight();
		}

		public IList<InstallationComponent> Components
		{
			get
			{
				// Lazy load: a failed read still caches an empty list, so later accesses do not
				// retry or show the message again.
				if(_components == null)
				{
					_components = GetOSValidComponents();
				}
				return _components;
			}
		}

		private IList<InstallationComponent> GetOSValidComponents()
		{
			var comps = new List<InstallationComponent>();
			try
			{
				// Reads the raw component list from the XML file in the assembly's directory and
				// passes it through ValidComponents before copying it to a list.
				comps =
					new ValidComponents(
						new XmlComponentReader(
							Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
								"InstallationComponents.xml")).Read()).Components.ToList();
			}
			catch(FileNotFoundException ex)
			{
				// Caught before the general handler so a missing file gets its own message; any
				// other exception is reported as a malformed file.
				Logger.LogError(ex);
				MessageDialog.Show(Resources1.InstallationFileMissing, MessageBoxButtons.OK);
			}
			catch(Exception ex)
			{
				Logger.LogError(ex);
				MessageDialog.Show(Resources1.InstallationFileMalformed, MessageBoxButtons.OK);
			}

			return comps;
		}

		internal IList<InstallationComponent> ReadComponents(List<PackageInfo> packages)
		{
			try
			{
				// Merges the detected package states into the cached component list; on any
				// exception it shows a message and returns an empty list.
				return new PackageStateComponents(Components, packages).Components.ToList();
			}
			catch(Exception ex)
			{
				Logger.LogError(ex);
				MessageDialog.Show(Resources1.InstallationFileMalformed, MessageBoxButtons.OK);
			}

			return new List<InstallationComponent>();
		}

		public void SetDetectedStates(List<PackageInfo> packages, List<PackageInfo> relatedPackages)
		{
			// Before the window handle exists the detected states are ignored, because the UI
			// invoke needs a handle.
			if(_console.IsHandleCreated)
			{
				UIInvoker.CallInvokeAvare(_console, () => SetDetectedStatatesUIInvariant(packages, relatedPackages));
			}
		}

		private void SetDetectedStatatesUIInvariant(List<PackageInfo> packages, List<PackageInfo> relatedPackages)
		{
			InstallationData.PackageInfo = packages;
			InstallationData.RelatedPackageInfo = relatedPackages;
			InstallationData.InstallationComponents = ReadComponents(packages);
			_console.Components = InstallationData.InstallationComponents;
			// The upgrade check runs last, after the window already has the new component list.
			if(!_upgradeInProgress)
			{
				ExecuteRequiredUpgrade(packages, true);
			}
		}


		internal void ExecuteRequiredUpgrade(List<PackageInfo> packages, bool ask,
			MSIPropertyCollection installProperties = null)
		{
			// The ask flag selects which upgrader runs; installProperties defaults to null.
			_upgradersFactory.GetUpgrader(ask).ExecuteUpgrade(installProperties);
		}

		internal void HandleAgentUpgrades()
		{
			AgentUpgradeAvailabilityHandler handler = new AgentUpgradeAvailabilityHandler(_console);
			// Replaces, rather than merges into, the previous disabled list.
			_disabledComponents = handler.HandleAgentsUpgradeCheckAsync();
		}

		/// <summary>
		/// This is to disable the installation console and not allow user to click and do anything
		/// while some installation is in progress
		/// </summary>
		internal void DisableConsole()
		{
			// Disables only the component container, unlike DisableConsole(bool), which delegates
			// to the window.
			_console.componentContainer.Enabled = false;
		}

		/// <summary>
		/// Starts the installation of a given component(package..msi)
		/// </summary>
		private void StartInstallation()
		{
			// The stack is last-in, first-out, so the most recently pushed installer runs first;
			// Pop throws InvalidOperationException when the stack is empty.
			_toInstall.Pop().Install(_properties);
		}

		private void InstallBaseComponents(MSIPropertyCollection properties)
		{
			new MSICoreInstaller().Install(properties);
		}
		/// <summary>
		/// Restore registry keys from base values
		/// </summary>
		private void RestoreRegistryKeys()
		{
			CommonHelpers.RestoreTCKeys();
		}

		public void SetInstallationStatus(string text)
		{
			// Calls before the window is built are dropped; otherwise the text is set on the UI
			// thread.
			if(_console != null)
				UIInvoker.CallInvokeAvare(_console, () => _console.SetInstallationStatus(text));
		}

		/// <summary>
		/// Set installation progress
		/// </summary>
		/// <param name="progress"></param>
		internal void SetInstallationProgress(int progress)
		{
			// Does nothing until the window has been built.
			if(_console != null)
				_console.SetProgress(progress);
		}

		/// <summary>
		/// Called by boostrapper
		/// </summary>
		/// <param name="statusCode"></param>
		internal void CurrentInstallationFinished(int statusCode)
		{
			try
			{
				// Exceptions are logged and shown in a plain MessageBox, not through
				// MessageDialog.
				Bootstrapper.Current.CurrentInstallationFinished();
			}
			catch(Exception ex)
			{
				Logger.LogError(ex);
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}
	}
}
