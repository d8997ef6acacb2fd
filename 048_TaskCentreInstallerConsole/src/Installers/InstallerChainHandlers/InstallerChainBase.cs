/*
 * Shared base for installer-chain handlers: when a chain action begins it stops product services
 * unless ServiceStatusCalculator says the server should stay started, and stops IIS if the chain
 * includes the workflow components package; subclasses decide where status text goes.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Linq;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installer;

namespace TaskCentre_Installer_Console.Installers.InstallerChainHandlers
{
    abstract class InstallerChainBase
    {
        protected abstract void SetInstallationStatus(string message);

        /// <summary>
        /// The same check decides both stopping IIS at the start and restarting it afterwards.
        /// </summary>
        protected bool ShouldRestartIIS()
        {
            return InstallerChain.PackageIds.Contains(WorkflowComponentsInstaller.packageId);
        }

        protected virtual void OnActionBegin(InstallerChain chain, InstallerChainEventArgs args)
        {
            if (!ServiceStatusCalculator.ShouldServerBeStarted(args))
            {
                SetInstallationStatus(Resources1.StoppingServices);
                CommonHelpers.StopProductServicesAsync();
            }

            if (ShouldRestartIIS())
            {
                CommonHelpers.StopIIS();
            }
        }
        public virtual void SetHandlers() { }
    }
}
