/*
 * Describes one installable component: its display names, the bundle package and component
 * identifiers it maps to, the package's detected state and installed version, and flags for
 * server-only, agent and plural-name handling. It also records whether the server was started
 * during install or uninstall. All members are plain settable properties with no validation.
 */
using TaskCentre_Installer_Console.Configuration;
using System;
using System.ServiceProcess;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using Microsoft.Win32;
using RegistryHive = Microsoft.Win32.RegistryHive;
using RegistryKey = Microsoft.Win32.RegistryKey;


namespace TaskCentre_Installer_Console.InstallationInfo
{
	public class InstallationComponent
	{
		public string Name { get; set; }
		public string AlternateName { get; set; }
		public string PackageId { get; set; }
		public string ComponentId { get; set; }
		public PackageState PackageState { get; set; }
		public Version ComponentInstalledVersion { get; set; }
		public bool IsServerOnly { get; set; }
		public bool IsPluralName { get; set; }
		public bool IsAgent { get; set; }
		public string HelpUrl { get; set; }
		public bool ServerStartedOnInstall { get; set; }
		public bool ServerStartedOnUnInstall { get; set; }

		public void MaintainState()
		{
		}
	}
}
