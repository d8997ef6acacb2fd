using System.Collections.Generic;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installers;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console.Installer
{
    /// <summary>
    /// Workflow agent, web portal and web service, three root features of one package that share
    /// the web feature.
    /// </summary>
    public class WorkflowComponentsInstaller : Installer
    {
        public static readonly string packageId = "WorkflowComponents.msi";
        public override string PackageId => packageId;
        public override string ComponentId => "Workflow";

        public static class Features
        {
            public const string WorkflowAgent = "WorkflowAgent";
            public const string WebPortal = "WebPortal";
            public const string WebService = "WebService";
            public const string WebShared = "WebShared";
        }

        private static readonly string[] RootFeatures = { Features.WorkflowAgent, Features.WebPortal, Features.WebService };

        /// <summary>
        /// Root features that are installed locally, in the order agent, portal, service.
        /// </summary>
        public static List<string> GetInstalledRootFeatures()
        {
            var installed = new List<string>();
            if (InstallationData.IsWorkflowAgentInstalled) installed.Add(Features.WorkflowAgent);
            if (InstallationData.IsWebPortalInstalled) installed.Add(Features.WebPortal);
            if (InstallationData.IsWebServiceInstalled) installed.Add(Features.WebService);
            return installed;
        }

        /// <summary>
        /// Clears the web-shared dependency so a full uninstall also removes it.
        /// </summary>
        public static void RemoveDependencies()
        {
            InstallationData.ToInstallWhileUpgrading = InstallationData.ToInstallWhileUpgrading?
                .Where(i => i.PackageId != packageId).ToList();
        }

        public override void SetWizardDialogs()
        {
            if (InstallationData.IsKeyNeeded)
            {
                var dialogData = new DialogData { MSIProperties = GetMSIProperties(), Installer = this };
                InstallationDialogs = new InstallationDialogWizardBase[] { new GetTaskCentreKeyDialog(dialogData) };
            }
        }

        public override MSIPropertyCollection ShowWizard()
        {
            if (!InstallationData.IsKeyNeeded)
                return CommonHelpers.ReadRequiredProperties();
            return base.ShowWizard();
        }

        /// <summary>
        /// Installs all three root features with the shared web feature.
        /// </summary>
        public override void Install(MSIPropertyCollection properties)
        {
            OnInstallerActionBegin();
            _installerApp.SetRunConditions(properties);
            _installerApp.RunProcess(InstallerChain.PackageIds, RootFeatures.Concat(new[] { Features.WebShared }).ToList(), LaunchAction.Install);
        }

        /// <summary>
        /// Maintenance reinstalls the root features that are installed now, keeping the others out.
        /// </summary>
        public override void RunMaintanance(MSIPropertyCollection properties)
        {
            OnInstallerActionBegin();
            _installerApp.SetRunConditions(properties);
            var features = GetInstalledRootFeatures();
            features.Add(Features.WebShared);
            _installerApp.RunProcess(InstallerChain.PackageIds, features, LaunchAction.Modify, true, packageId);
        }
    }
}
