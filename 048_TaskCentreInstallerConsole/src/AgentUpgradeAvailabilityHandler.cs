/*
 * Decides which agent components must stay unavailable in the console by probing each agent's
 * registry data. It first disables every mapped agent in the console. It then runs an
 * AgentStatusDetector for each agent on a worker task and blocks until that task finishes. Finally
 * it re-enables only the agents whose detection came back Forbidden. Any component ID whose result
 * is not Forbidden goes into the returned list and stays disabled, while an agent whose detection
 * throws is logged, left out of the list and so re-enabled. Quiet installations skip both console
 * updates but still run detection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using WiXDetectionWrapper;

namespace TaskCentre_Installer_Console
{
    class AgentUpgradeAvailabilityHandler
    {
        private TCConsoleMain _console;
        /// <summary>
        /// The detection task and EnableAgentInstallers both use this list, and the same instance
        /// is handed back to the caller.
        /// </summary>
        private List<string> _disabledComponentIDs = new List<string>();

        public AgentUpgradeAvailabilityHandler(TCConsoleMain console)
        {
            _console = console;
        }

        public List<string> HandleAgentsUpgradeCheckAsync()
        {
            var agentMapper = GetAgents();

            DisableAgentInstallers(agentMapper);

            // The Wait call below makes the method synchronous, so EnableAgentInstallers only runs
            // once the list is complete.
            var detectAgent = Task.Factory.StartNew(() =>
            {
                AgentStatusDetector detector = null;

                foreach (var agent in agentMapper)
                {
                    try
                    {
                        // Each agent gets its own detector with the AllowIfAny policy, built over
                        // a RegistryAgentDataProvider for that agent's CLSID.
                        detector = GetDetector(agent.Key);
                        if (detector.Detect() != DetectionResult.Forbidden) //not forbidden meaning no component in range found
                        {
                            _disabledComponentIDs.Add(agent.Value);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);
                    }
                }
                detector.Unload();
            });
            detectAgent.Wait();

            EnableAgentInstallers(agentMapper);

            return _disabledComponentIDs;
        }

        /// <summary>
        /// Gets component id's and CLSID key value mapper.
        /// </summary>
        private Dictionary<string, string> GetAgents()
        {
            // Keys are CLSIDs passed to RegistryAgentDataProvider, and values are component IDs
            // that also key ComponentInstallerFactory.Map and the console's components.
            return new Dictionary<string, string>()
            {
                { "{9BF39EB1-E243-40AC-8574-785C069017A1}", "EmailEventAgent"  },
                { "{2A495F48-98F4-479C-9C83-190DD906C301}", "SQLTriggerAgent" },
                { "{BBD308F9-2008-4DCC-AB6E-D98179A86430}", "Workflow" }
            };
        }

        private AgentStatusDetector GetDetector(string agentCLSID)
        {
            return new AgentStatusDetector(new RegistryAgentDataProvider(agentCLSID))
            {
                DetectionPolicy = DetectionPolicy.AllowIfAny
            };
        }

        private void EnableAgentInstallers(Dictionary<string, string> agentMapper)
        {
            if (Bootstrapper.Current.IsQuietInstallation == true)
                return;

            foreach (var item in agentMapper)
            {
                if (!_disabledComponentIDs.Contains(item.Value))
                {
                    _console.EnableComponent(item.Value);
                }
            }
            _console.Refresh();
        }

        private void DisableAgentInstallers(Dictionary<string, string> agentMapper)
        {
            if (Bootstrapper.Current.IsQuietInstallation == true)
                return;

            foreach (var item in agentMapper)
            {
                _console.DisableAgentBecuaseOfLicence(item.Value);
            }
            _console.Refresh();
        }
    }
}
