/*
 * Estimates the bytes needed to install a set of packages from manifest data. It sums the Size of
 * each package feature listed in WixPackageFeatureInfo, leaving out features that the MSI
 * properties rule out. It then adds the size of the help folders in the setup folder when core is
 * not installed. Finally it adds each package's PackageSize from WixPackageProperties as cache
 * space. Exclusions are built once per call and applied to every package.
 */
using System.Collections.Generic;
using System.Linq;
using TaskCentre_Installer_Console.Installer;

namespace TaskCentre_Installer_Console.Helpers
{
    public class InstallationSizeCalculator
    {
        public static long CalculcateInstallationSize(IEnumerable<string> packageIds)
        {
            // new string[0] binds to the private IEnumerable<string> overload, so this version
            // sums every feature with nothing excluded.
            return CalculcateInstallationSize(packageIds, new string[0]);
        }

        public static long CalculcateInstallationSize(IEnumerable<string> packageIds, MSIPropertyCollection properties)
        {
            List<string> featuresToExclude = new List<string>();
            if (properties != null)
            {
                // A client-only install drops the five server-side features listed below.
                if (properties.ContainsKey("CLIENT_ONLY_INSTALLATION") && properties["CLIENT_ONLY_INSTALLATION"] != null)
                {
                    featuresToExclude.AddRange(new string[] { "Scheduler", "Backends", "ServerAndClient", "iwpuflib", "DataExtractAndCommunication" });
                }

                // Workflow exclusions are added on every call with properties, whether or not the
                // install is client-only.
                featuresToExclude.AddRange(GetNotInstalledWorkflowFeatures(properties));
            }

            return CalculcateInstallationSize(packageIds, featuresToExclude);
        }

        private static long CalculcateInstallationSize(IEnumerable<string> packageIds, IEnumerable<string> featuresToExclude)
        {
            long sum = 0;
            foreach (string package in packageIds)
            {
                //select features that match the given package
                var packageFeatures = InstallationHelper.ApplicationData.Elements(InstallationHelper.ManifestNamespace + "WixPackageFeatureInfo")
                                     .Where(elem => elem.Attribute("Package").Value == package)
                                     .Select(elem => new
                                     {
                                         FeatureName = elem.Attribute("Feature").Value,
                                         FeatureSize = elem.Attribute("Size").Value
                                     });


                foreach (var feature in packageFeatures)
                {
                    // Example: a package has features A (Size 100) and B (Size 50), B is excluded,
                    // PackageSize is 400 and core is installed. The total is 100 + 400 = 500.
                    if (!featuresToExclude.Contains(feature.FeatureName))
                    {
                        long featureSize = 0;
                        // An unparsable Size leaves featureSize at 0, so that feature adds nothing
                        // instead of failing.
                        long.TryParse(feature.FeatureSize, out featureSize);
                        sum = sum + featureSize;
                    }
                }
            }

            //add help
            if (!TaskCentre_Installer_Console.Installers.InstallationInfo.InstallationData.IsCoreInstalled)
            {
                sum += CalculateHelpSize();
            }
            // Cache size is added per package and is not affected by feature exclusions.
            sum += CalculateRequiredCacheSize(packageIds);

            return sum;
        }

        /// <summary>
        /// Return the cache space required for selected packages
        /// </summary>
        /// <param name="packageIds"></param>
        /// <returns></returns>
        private static long CalculateRequiredCacheSize(IEnumerable<string> packageIds)
        {
            long sum = 0;
            foreach (string package in packageIds)
            {
                var packageFeatures = InstallationHelper.ApplicationData.Elements(InstallationHelper.ManifestNamespace + "WixPackageProperties")
                                     .Where(elem => elem.Attribute("Package").Value == package)
                                     .Select(elem => elem.Attribute("PackageSize").Value);

                foreach (var feature in packageFeatures)
                {
                    long size = 0;
                    if (long.TryParse(feature, out size))
                    {
                        sum += size;
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// Return the size of help files
        /// </summary>
        /// <returns></returns>
        private static long CalculateHelpSize()
        {
            long size = 0;
            try
            {
                // Only top-level help_* folders of SetupFolder are matched, but all files beneath
                // them are counted at any depth.
                var allFolders = System.IO.Directory.GetDirectories(InstallationHelper.SetupFolder, "help_*");
                foreach (var folder in allFolders)
                {
                    if (System.IO.Directory.Exists(folder))
                    {
                        try
                        {
                            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(folder);
                            foreach (System.IO.FileInfo fi in di.EnumerateFiles("*", System.IO.SearchOption.AllDirectories))
                            {
                                size += fi.Length;
                            }
                        }
                        catch (System.Exception e)
                        {
                            Logger.LogError(e);
                            // Any error while reading one folder gives 0 for all help, discarding
                            // the sizes already summed.
                            return 0;
                        }
                    }
                }
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                // A missing setup folder gives 0; other exceptions from GetDirectories are not
                // caught here.
                Logger.LogError(e);
                return 0;
            }

            return size;
        }

        private static List<string> GetNotInstalledWorkflowFeatures(MSIPropertyCollection properties)
        {
            List<string> result = new List<string>();

            if (!IsSet(properties, "WORKFLOW_MYTASKCENTRE"))
            {
                result.Add(WorkflowComponentsInstaller.Features.WebPortal);
            }

            if (!IsSet(properties, "WORKFLOW_WEBSERVICE"))
            {
                result.Add(WorkflowComponentsInstaller.Features.WebService);
            }

            if (!IsSet(properties, "WORKFLOW_WORKFLOWAGENT"))
            {
                result.Add(WorkflowComponentsInstaller.Features.WorkflowAgent);
            }

            // WebShared is dropped only when all three workflow features are absent. For example,
            // leaving only WORKFLOW_WEBSERVICE set keeps WebShared.
            if (result.Count == 3)
            {
                result.Add(WorkflowComponentsInstaller.Features.WebShared);
            }

            return result;
        }

        private static bool IsSet(MSIPropertyCollection properties, string property)
        {
            // A property that is present with any non-null value counts as set.
            return properties.ContainsKey(property) && properties[property] != null;
        }
    }
}
