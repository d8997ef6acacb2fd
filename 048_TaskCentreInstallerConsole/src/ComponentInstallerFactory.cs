/*
 * Maps bundle component IDs to shared installer instances that the static constructor builds once.
 * BuildInstallersFor looks up one component and throws NotSupportedException for an unknown ID.
 * GetAllAdditionalInstalledComponents collects installers for optional components that are already
 * installed, then adds the core installer and, on 64-bit systems, the x64 installer.
 */
using System;
using System.Collections.Generic;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console
{
    public class ComponentInstallerFactory
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "client" does not match "Client".
        /// </summary>
        private static Dictionary<string, Installer.Installer> _componentToInstallerMap;

        static ComponentInstallerFactory()
        {
            _componentToInstallerMap = new Dictionary<string, Installer.Installer>();
            _componentToInstallerMap.Clear();
            _componentToInstallerMap.Add("Client", new ClientOnlyInstaller());
            _componentToInstallerMap.Add("ClientServer", new ClientServerInstaller());
            _componentToInstallerMap.Add("EmailEventAgent", new EmailEventAgentInstaller());
            _componentToInstallerMap.Add("OracleTriggerAgent", new OracleTriggerAgentInstaller());
            _componentToInstallerMap.Add("SQLTriggerAgent", new SQLServerTriggerInstaller());
            _componentToInstallerMap.Add("Workflow", new WorkflowComponentsInstaller());
        }

        /// <summary>
        /// Returns a Dictionary where
        /// the key is component ID in bundled BootstrapperApplicationData
        /// the value is matching installer
        /// </summary>
        public static Dictionary<string, Installer.Installer> Map
        {
            // Returns the shared dictionary itself, so any change made through it affects every
            // later lookup and build.
            get
            {
                return _componentToInstallerMap;
            }
        }

        /// <summary>
        /// Returns installers for all the components
        /// including msi core installer and x64 components installer if x64 is machine's architecture
        /// </summary>
        /// <returns></returns>
        public static List<Installer.Installer> GetAllAdditionalInstalledComponents()
        {
            var installers = new List<Installer.Installer>();

            // Client and ClientServer are skipped, and each remaining component is kept only when
            // InstallationData reports its PackageId as installed. Example: on a 64-bit system
            // where only the email event agent package is installed, the result holds
            // EmailEventAgentInstaller, MSICoreInstaller and X64ComponentsInstaller.
            foreach (var componentId in _componentToInstallerMap.Keys)
            {

                if (componentId == "ClientServer")
                    continue;

                if (componentId == "Client")
                    continue;

                if (InstallationData.IsInstalled(_componentToInstallerMap[componentId].PackageId))
                {
                    installers.Add(_componentToInstallerMap[componentId]);
                }
            }

            // The core installer is appended whatever is installed.
            installers.Add(new MSICoreInstaller());

            if (Environment.Is64BitOperatingSystem)
            {
                installers.Add(new X64ComponentsInstaller());
            }

            return installers;
        }

        /// <summary>
        /// Returns installer(s) for a particular component.
        /// </summary>
        /// <param name="component">component to return the installers for</param>
        public static List<Installer.Installer> BuildInstallersFor(string component)
        {
            if (_componentToInstallerMap.ContainsKey(component))
            {
                // The list wraps the same instance that is stored in the map, not a new installer.
                return new List<Installer.Installer> { _componentToInstallerMap[component] };
            }
            else
            {
                // The exception is logged before it is thrown, so the failure is recorded even if
                // a caller swallows it.
                var e = new NotSupportedException(string.Format("The component \"{0}\" is not supported", component));
                Logger.LogError(e);
                throw e;
            }
        }
    }
}
