using System.Linq;
using System.ServiceProcess;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console.Installers.Configs
{
    /// <summary>
    /// The workflow parts are configured once the workflow agent's service exists; the web parts
    /// alone need no configurator step.
    /// </summary>
    internal class WorkflowConfiguration
    {
        public bool IsConfigured()
        {
            if (!InstallationData.IsWorkflowAgentInstalled)
                return InstallationData.IsAnyWorkflowComponentInstalled;
            try
            {
                return ServiceController.GetServices().Any(s => s.ServiceName.ToLowerInvariant().Contains("tcwfevprocessor"));
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
