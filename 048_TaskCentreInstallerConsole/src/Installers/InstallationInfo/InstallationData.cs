/*
 * Answers questions about what is already installed, mostly by filtering the shared PackageInfo
 * list by package id, PackageState.Present and per-package feature state. For older installs it
 * instead walks the MSI products related by upgrade code through msi.dll and checks their local
 * features, or looks for a named Windows service. Small predicates such as IsInstalled and
 * IsFeatureOfPackagePresent are combined into broader answers like IsKeyNeeded and
 * IsTaskCentreServerInstalled. All state is static and shared, so PackageInfo must be assigned,
 * for example through SetData, before most members are read; RelatedPackageInfo and
 * InstallationComponents must be assigned before the methods that query them.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.InstallationInfo;

namespace TaskCentre_Installer_Console.Installers.InstallationInfo
{
    public static class InstallationData
    {
        /// <summary>
        /// Nearly every query reads this list directly, so while it is null they throw; only
        /// IsCoreInstalled catches that and answers false.
        /// </summary>
        public static List<PackageInfo> PackageInfo { get; set; }
        /// <summary>
        /// Read only by IsFeatureOfRelatedPackagePresent, and never assigned by SetData, so it must
        /// be set on its own.
        /// </summary>
        public static List<PackageInfo> RelatedPackageInfo { get; set; }
        internal static void SetData(List<PackageInfo> data)
        {
            PackageInfo = data;
        }

        internal static Version ExistingBundleVersion { get; set; }

        internal static List<Installer.Installer> ToInstallWhileUpgrading { get; set; }

        internal static List<Installer.Installer> ForUpgrade { get; set; }

        internal static IList<InstallationComponent> InstallationComponents { get; set; }

        /// <summary>
        /// True only when exactly one present package remains besides core and x64 components:
        /// core, x64 and client present gives 1 and true, adding workflow gives 2 and false, and
        /// core alone gives 0 and false.
        /// </summary>
        internal static bool CanUninstallCore
        {
            get
            {
                var packages = PackageInfo
                .Where(pack => pack.PackageState == PackageState.Present && pack.PackageId != MSICoreInstaller.packageId && pack.PackageId != X64ComponentsInstaller.packageId);
                return packages.Count() == 1;
            }
        }

        internal static string OldBundleProductCode { get; set; }

        /// <summary>
        /// Win32 enumeration of products sharing an upgrade code: it returns 0 and fills the buffer
        /// for each index that exists, and a non-zero code once the index runs past the last
        /// product.
        /// </summary>
        [DllImport("msi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern UInt32 MsiEnumRelatedProducts(string strUpgradeCode, int reserved, int iIndex,
            StringBuilder sbProductCode);

        /// <summary>
        /// True only when none of the listed components is found, including a pre-5.0 server;
        /// several of these checks enumerate MSI products, so reading this can be slow.
        /// </summary>
        internal static bool IsKeyNeeded
        {
            get
            {
                return !IsClientOnlyInstalled && !IsTaskCentreServerInstalled &&
                    !IsEmailAgentInstalled &&
                    !IsSQLAgentInstalled &&
                    !IsAnyWorkflowComponentInstalled &&
                    !IsPre50FeatureInstalled("server");
            }
        }

        internal static bool IsAnyClientOnlyInstalled
        {
            get
            {
                // Counts a pre-5.0 client as client-only only when no pre-5.0 server feature is
                // found alongside it.
                return (IsPre50FeatureInstalled("client") && !IsPre50FeatureInstalled("server")) || IsClientOnlyInstalled;
            }
        }

        internal static bool IsOracleAgentInstalled
        {
            get
            {
                return IsInstalled(OracleTriggerAgentInstaller.packageId);
            }
        }

        internal static bool IsEmailAgentInstalled
        {
            get
            {
                return IsInstalled(EmailEventAgentInstaller.packageId);
            }
        }

        internal static bool IsSQLAgentInstalled
        {
            get
            {
                return IsInstalled(SQLServerTriggerInstaller.packageId);
            }
        }

        internal static bool IsMoreThanOneFeatureInstalled
        {
            get
            {
                // Plain negation, so it is true whenever the count in CanUninstallCore is not
                // exactly one, including zero.
                return !CanUninstallCore;
            }
        }

        internal static bool IsCoreInstalled
        {
            get
            {
                // Any exception, such as PackageInfo still being null, is logged and reported as
                // "not installed" rather than propagated.
                try
                {
                    var packages = PackageInfo
                    .Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == MSICoreInstaller.packageId);
                    return packages.Count() > 0;
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    return false;
                }
            }
        }

        internal static bool IsClientOnlyInstalled
        {
            get
            {
                var clientPackages = PackageInfo
                .Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == ClientOnlyInstaller.packageId);
                // A present client package whose scheduler feature is local counts as a server
                // install, so it is excluded here.
                return clientPackages.Count() > 0 && !IsTaskCentreServerInstalled;
            }
        }

        internal static bool Is64BitInstalled
        {
            get
            {
               return PackageInfo
                .Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == X64ComponentsInstaller.packageId).Count() > 0;
            }
        }

        public static bool IsOnlyOraclePresent
        {
            get
            {
                // True when the old Oracle service exists, no bundle-tracked Oracle agent is
                // present and the installed build number reads as 0.
                return IsOracleAgentInstalledPre47() && CommonHelpers.GetInstalledBuildNumber() == 0;
            }
        }

        /// <summary>
        /// A client package older than the current bundle whose MSI product has a local scheduler
        /// feature counts first; otherwise it falls back to the pre-5.0 server check.
        /// </summary>
        internal static bool IsPreviousTaskCentreServerInstalled
        {
            get
            {
                var packages = GetPreviouslyInstalledServerClientPackages();
                if (packages.Count > 0 && IsPreviousSchedulerFeaturePresent(packages))
                {
                    return true;
                }
                return IsPre50FeatureInstalled("server");
            }
        }

        /// <summary>
        /// Asks Windows Installer directly through each product code instead of the bundle's
        /// feature data, compares names case-insensitively, and stops at the first product with a
        /// local scheduler.
        /// </summary>
        private static bool IsPreviousSchedulerFeaturePresent(List<PackageInfo> packages)
        {
            foreach (var pack in packages)
            {
                var package = new ProductInstallation(pack.ProductCode);
                if (package.IsInstalled)
                {
                    var features = package.Features.Where(feature => (feature.FeatureName.ToLower() == "scheduler"
                                           && feature.State == InstallState.Local));
                    if (features.Count() > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static List<PackageInfo> GetPreviouslyInstalledServerClientPackages()
        {
            // PackageState is not checked here, only that a version was recorded and is lower: an
            // installed 4.9 against a 5.0 bundle is included, an equal version is not.
            return PackageInfo
            .Where(pack => pack.PackageId == ClientOnlyInstaller.packageId &&
                    pack.InstalledVersion != null &&
                    pack.InstalledVersion < CommonHelpers.GetCurrentBundleVersion()).ToList();
        }

        internal static bool IsTaskCentreServerInstalled
        {
            get
            {
                var packages = PackageInfo
                .Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == ClientOnlyInstaller.packageId);
                // Once a present client package exists, its scheduler feature alone decides; the
                // pre-5.0 fallback is reached only when no such package exists.
                if (packages.Count() > 0)
                {
                    var package = packages.FirstOrDefault();
                    if (package != null)
                    {
                        // Only the first present client package is examined, with the feature id
                        // matched case-insensitively.
                        var schedulerFeatures = package.Features.Where(feature => feature.FeatureId.ToLower() == "scheduler"
                                    && feature.FeatureState == FeatureState.Local);
                        return schedulerFeatures.Count() > 0;
                    }
                }
                return IsPre50FeatureInstalled("server");
            }
        }

        /// <summary>
        /// Returns on the first name found, and false for an empty sequence; names reach
        /// IsPre50FeatureInstalled unchanged, so they must already be lowercase.
        /// </summary>
        public static bool IsAnyPre47FeaureInstalled(IEnumerable<string> featureNames)
        {
            foreach (var feature in featureNames)
            {
                if (IsPre50FeatureInstalled(feature))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The name is compared with lowercased feature names but is not lowercased itself, so it
        /// must be passed in lowercase; "oracle" is answered by the service check instead.
        /// </summary>
        public static bool IsPre50FeatureInstalled(string name)
        {
            if (name == "oracle")
            {
                return IsOracleAgentInstalledPre47();
            }
            bool result = false;
            int index = 0;
            // 39 characters hold a braced GUID product code of 38 characters plus the terminating
            // null.
            StringBuilder productCode = new StringBuilder(39);
            // The post-increment makes the first call use index 0; the loop ends on the first
            // match or when enumeration reports a non-zero code.
            while (!result && MsiEnumRelatedProducts(CommonHelpers.GetUpgradeCode(), 0, index++, productCode) == 0)
            {
                ProductInstallation product = new ProductInstallation(productCode.ToString());
                var feature = product.Features.Where(f => f.FeatureName.ToLower() == name && f.State == InstallState.Local).FirstOrDefault();
                if (feature != null)
                {
                    result = true;
                }
            }
            return result;
        }

        public static bool IsOracleAgentInstalledPre47()
        {
            var oracleServiceName = "TCOracleEvProcessor";
            // Enumerates every service on the local machine and matches the name exactly.
            var oracleService = ServiceController.GetServices().Where(service => service.ServiceName == oracleServiceName).FirstOrDefault();
            // The service alone is not enough: a present Oracle agent package means the current
            // version owns it, so the result is false.
            return oracleService != null && !IsOracleAgentInstalled;
        }

        internal static string GetComponentNameById(string id)
        {
            // SingleOrDefault gives null when no component has the id and throws when two share
            // it; the same holds for GetComponentById.
            var feature = InstallationComponents.Where(c => c.ComponentId == id).SingleOrDefault();
            if (feature != null)
            {
                return feature.Name;
            }
            return null;
        }

        internal static InstallationComponent GetComponentById(string id)
        {
            return InstallationComponents.Where(c => c.ComponentId == id).SingleOrDefault();
        }

        internal static bool IsInstalled(string packageId)
        {
            // Only PackageState.Present counts; any version qualifies.
            var packages = PackageInfo.Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == packageId);
            return packages.FirstOrDefault() != null;
        }

        internal static bool IsPreviousInstalled(string packageId)
        {
            // Unlike IsInstalled, this ignores PackageState and needs a recorded version below the
            // current bundle version.
            var packages = PackageInfo.Where(pack => pack.PackageId == packageId && pack.InstalledVersion != null && pack.InstalledVersion < CommonHelpers.GetCurrentBundleVersion());
            return packages.FirstOrDefault() != null;
        }

        internal static bool IsAnyWorkflowComponentInstalled
        {
            get
            {
                // WebShared is not part of this check, so a package with only WebShared local
                // gives false.
                return IsWorkflowAgentInstalled || IsWebPortalInstalled || IsWebServiceInstalled;
            }
        }

        internal static bool IsWorkflowAgentInstalled
        {
            get
            {
                return IsFeatureOfPackagePresent(WorkflowComponentsInstaller.packageId, WorkflowComponentsInstaller.Features.WorkflowAgent);
            }
        }

        internal static bool IsWebPortalInstalled
        {
            get
            {
                return IsFeatureOfPackagePresent(WorkflowComponentsInstaller.packageId, WorkflowComponentsInstaller.Features.WebPortal);
            }
        }

        internal static bool IsWebServiceInstalled
        {
            get
            {
                return IsFeatureOfPackagePresent(WorkflowComponentsInstaller.packageId, WorkflowComponentsInstaller.Features.WebService);
            }
        }

        internal static bool IsWebSharedInstalled
        {
            get
            {
                return IsFeatureOfPackagePresent(WorkflowComponentsInstaller.packageId, WorkflowComponentsInstaller.Features.WebShared);
            }
        }

        internal static bool IsMoreThanOneWorkflowItemInstalled
        {
            get
            {
                var workflowPackage = PackageInfo
                .Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == WorkflowComponentsInstaller.packageId).FirstOrDefault();
                if (workflowPackage != null)
                {
                    // Counts every local feature of the package, not only the three root ones:
                    // three local features give true, two give false.
                    return workflowPackage.Features.Where(f => f.FeatureState == FeatureState.Local).Count() > 2;
                }
                return false;
            }
        }

        internal static bool NoComponentsInstalled
        {
            get
            {
                // Also consults CommonHelpers.IsUpgradableVersionInstalled, so an upgradable older
                // version counts as installed even when core is absent.
                return !IsCoreInstalled && !CommonHelpers.IsUpgradableVersionInstalled();
            }
        }

        private static bool IsFeatureOfRelatedPackagePresent(string package, string feature)
        {
            var packages = RelatedPackageInfo
                            .Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == package).FirstOrDefault();
            if (packages != null)
            {
                // Matches feature ids case-insensitively, and SingleOrDefault throws if two local
                // features share the id.
                var result = packages.Features.Where(f => f.FeatureId.ToLower() == feature.ToLower() && f.FeatureState == FeatureState.Local)
                                              .SingleOrDefault();
                return result != null;
            }
            return false;
        }

        private static bool IsFeatureOfPackagePresent(string package, string feature)
        {
            var packages = PackageInfo.Where(pack => pack.PackageState == PackageState.Present && pack.PackageId == package).FirstOrDefault();
            if (packages != null)
            {
                // The comparison here is case-sensitive, unlike the related-package variant, so
                // feature ids must match exactly.
                var result = packages.Features.Where(f => f.FeatureId == feature && f.FeatureState == FeatureState.Local).SingleOrDefault();
                return result != null;
            }
            return false;
        }

        internal static bool IsPost47ServerInstalled()
        {
            // Uses RelatedPackageInfo rather than PackageInfo, looking for a local "server"
            // feature on the client package.
            return IsFeatureOfRelatedPackagePresent(ClientOnlyInstaller.packageId, "server");
        }

        internal static bool IsAgent(string id)
        {
            var component = GetComponentById(id);
            // An unknown id gives false rather than an exception, unless duplicate ids make
            // GetComponentById throw.
            return component != null && component.IsAgent;
        }

        /// <summary>
        /// Maps the installed root workflow features to one label: all three, or the agent with any
        /// other, give "Workflow"; portal without agent gives "WebPortal"; a lone service gives
        /// "WebService".
        /// </summary>
        public static string GetInstalledWorkflowFeatures()
        {
            var installedFeatures = WorkflowComponentsInstaller.GetInstalledRootFeatures();
            if (installedFeatures.Count == 3)
            {
                return "Workflow";
            }
            else if (installedFeatures.Count == 2)
            {
                // With two features the agent decides: agent plus portal gives "Workflow", portal
                // plus service gives "WebPortal".
                if (installedFeatures.Contains(WorkflowComponentsInstaller.Features.WorkflowAgent))
                {
                    return "Workflow";
                }
                else
                {
                    return "WebPortal";
                }
            }
            else
            {
                // This branch also receives an empty result, where First() throws instead of
                // choosing a label.
                if (installedFeatures.First() == WorkflowComponentsInstaller.Features.WorkflowAgent)
                {
                    return "Workflow";
                }
                else if (installedFeatures.First() == WorkflowComponentsInstaller.Features.WebPortal)
                {
                    return "WebPortal";
                }
                else 
                {
                    return "WebService";
                }
            }
        }
    }
}
