/*
 * Static helpers for the installer console. They read and write the product's registry data (build
 * number, installation ID, store path) and compare the installed build with the running bundle's
 * file version to decide whether an upgrade, a newer install or no install is present. They also
 * stop and restart the product's Windows services and IIS around an installation. Service handling
 * relies on shared static state: StopProductServices records each product service's status in
 * _serviceStatus before stopping it, and StartProductServicesUpgrade later writes those statuses
 * to the registry and stops again the services that were stopped beforehand. StopIIS likewise
 * records W3SVC's dependents in _servicesToStart for StartIIS. External tools run through
 * RunProcessWorkingDir, which waits for each process to exit and logs failures instead of
 * throwing.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.InstallationInfo;
using TaskCentre_Installer_Console.Installers.Configs;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console.Helpers
{
    /// <summary>
    /// All members are static, so the two static collections below carry results from one call to
    /// the next within the process.
    /// </summary>
    public class CommonHelpers
    {
        /// <summary>
        /// Dependents of W3SVC captured by SetDependendServices during StopIIS and read back by
        /// StartIIS.
        /// </summary>
        private static List<ServiceController> _servicesToStart = new List<ServiceController>();

        /// <summary>
        /// Full path including the hive, in the form Registry.GetValue and Registry.SetValue
        /// expect.
        /// </summary>
        private const string TC_REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\Software\Allador Software\TaskCentre";
        private const string TC_REGISTRY_X64_PATH = @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Allador Software\TaskCentre";
        private const string TC_REGISTRY_PATH_BACKUP = @"Software\TaskCentreBackup";

        public const string INSTALLER_LANGUAGE_DLL_NAME = "inlang{0}.dll";

        /// <summary>
        /// Service name to status snapshot filled by SetServicesStatus. It stays empty until that
        /// runs, and while it is empty RestoreServiceStatus and RestoreServiceStatusInRegistry do
        /// nothing.
        /// </summary>
        private static Dictionary<string, ServiceControllerStatus> _serviceStatus = new Dictionary<string, ServiceControllerStatus>();

        /// <summary>
        /// Lowest installed build that IsUpgradableVersionInstalled accepts as upgradable.
        /// </summary>
        private const int BPA_2020_BUILD = 6333;

        /// <summary>
        /// Returns the physical address of the first interface whose status is Up, as the
        /// separator-free hex string PhysicalAddress.ToString produces. Returns an empty string
        /// when no interface is up.
        /// </summary>
        public static string GetMacAddress()
        {
            var macAddress = string.Empty;
            foreach (var nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    macAddress += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return macAddress;
        }

        /// <summary>
        /// Registry.GetValue returns null when the key itself is missing and the empty-string
        /// default only when the value is missing, so callers can receive either.
        /// </summary>
        public static string GetInstsallationId()
        {
            return (string)Registry.GetValue(TC_REGISTRY_PATH, "InstallationId", string.Empty);
        }

        /// <summary>
        /// Registry.SetValue creates the key if it does not exist and stores the string as a string
        /// value.
        /// </summary>
        public static void SetInstsallationId(string iid)
        {
            Registry.SetValue(TC_REGISTRY_PATH, "InstallationId", iid);
        }

        public static string GetUnixTimestampAsString()
        {
            return GetUnixTimestamp().ToString();
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC; the cast truncates any fractional second.
        /// </summary>
        public static int GetUnixTimestamp()
        {
            return (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        }

        /// <summary>
        /// A component counts as previously installed only when an upgradable build is present. It
        /// must then have either its own package installed or one of the older features it
        /// replaces.
        /// </summary>
        public static bool IsPreviousVersionInstalled(InstallationComponent component)
        {
            if (!IsUpgradableVersionInstalled())
            {
                return false;
            }

            // The Oracle agent also counts when the older-layout install reported by
            // IsOracleAgentInstalledPre47 is found.
            if (component.ComponentId == "OracleTriggerAgent")
            {
                return InstallationData.IsPreviousInstalled(component.PackageId) || InstallationData.IsOracleAgentInstalledPre47();
            }
            else if (component.ComponentId == "ClientServer")
            {
                return CheckIfServerPresent(component);
            }
            else
            {
                // Any other component is looked up by its ID in Pre47Features.CurrentToPre47 and
                // counts if its package or any mapped older feature is installed.
                var allPre47Features = Pre47Features.CurrentToPre47[component.ComponentId];
                return InstallationData.IsPreviousInstalled(component.PackageId) || InstallationData.IsAnyPre47FeaureInstalled(allPre47Features);
            }
        }

        /// <summary>
        /// With the current package installed, the answer is whether a current-layout server is
        /// present. Otherwise, any of the older features mapped for this component is enough.
        /// </summary>
        private static bool CheckIfServerPresent(InstallationComponent component)
        {
            if (InstallationData.IsPreviousInstalled(component.PackageId))
            {
                return InstallationData.IsPost47ServerInstalled();
            }
            else
            {
                return InstallationData.IsAnyPre47FeaureInstalled(Pre47Features.CurrentToPre47[component.ComponentId]);
            }
        }

        /// <summary>
        /// Matching of the three workflow part IDs is case-sensitive, and any other ID throws
        /// instead of returning false.
        /// </summary>
        internal static bool IsWorkflowPartInstalled(string workflowId)
        {
            switch (workflowId)
            {
                case "WORKFLOWTRIGGER":
                    return InstallationData.IsWorkflowAgentInstalled;
                case "MYTASKCENTRE":
                    return InstallationData.IsWebPortalInstalled;
                case "WEBSERVICE":
                    return InstallationData.IsWebServiceInstalled;

            }
            throw new Exception($"Workflow ID was not recognised: {workflowId}");
        }

        /// <summary>
        /// The ID must be a key in ComponentToServiceMapper even for Workflow and Client, which
        /// never use the mapped name. An unknown ID throws.
        /// </summary>
        internal static bool IsConfigured(string componentId)
        {
            var map = new ComponentToServiceMapper();

            if (!map.ContainsKey(componentId))
            {
                throw new Exception($"Key was not found in components dictionary: {componentId}");
            }

            if (componentId == "Workflow")
            {
                return new WorkflowConfiguration().IsConfigured();
            }
            else if (componentId == "Client")
            {
                // Client counts as configured once tcentre.exe exists in the installation folder.
                return File.Exists(Path.Combine(InstallationHelper.InstallationPath, "tcentre.exe"));
            }
            else
            {
                var serviceName = map[componentId];

                try
                {
                    // Case-insensitive substring match against every service name, so a mapped
                    // name "TCServer" also matches a service called "TCServer2". A failure
                    // enumerating services is reported as not configured.
                    return ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToLowerInvariant().Contains(serviceName.ToLowerInvariant())) != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// checks whether any version is installed
        /// </summary>
        public static bool IsAnyVersionPresent()
        {
            // 0 means neither the registry nor InstallationData.ExistingBundleVersion supplied a
            // build (see GetInstalledBuildNumber).
            return GetInstalledBuildNumber() != 0;

        }

        /// <summary>
        /// checks installed version and compared with cuirrent bundle version
        /// </summary>
        public static bool IsUpgradableVersionInstalled()
        {
            // Worked example with a bundle build of 6500: installed 6400 gives true; 6500 or 7000
            // gives false; 6000 gives false as it is below BPA_2020_BUILD; 0 gives true only when
            // the older Oracle agent is present.
            var installedVersion = GetInstalledBuildNumber();

            if (installedVersion == 0)
            {
                //need to check just for oracle
                if (InstallationData.IsOracleAgentInstalledPre47())
                {
                    return true;
                }

                return false;
            }

            //if installed version is greater than the current bundles no upgrade required
            if (installedVersion >= GetCurrentBundleVersion().Build)
            {
                return false;
            }

            //if installed version is less then 2020 then no upgrade required
            if (installedVersion >= BPA_2020_BUILD)
            {
                return true;
            }

            return false;
        }

        public static bool IsVersionPre50Present()
        {
            // True only for an upgradable installed build that is 4500 or lower.
            return IsUpgradableVersionInstalled() && !IsVersion5OrLaterPresent();
        }

        public static bool IsVersion5OrLaterPresent()
        {
            // Builds 4501 and above count; 0, meaning nothing installed, gives false.
            return GetInstalledBuildNumber() > 4500;
        }

        /// <summary>
        /// checks installed version and compared with cuirrent bundle version
        /// </summary>
        public static bool IsNewerVersionInstalled()
        {
            // Only a strictly greater build counts, so an installed build equal to the bundle's is
            // neither newer nor upgradable.
            var tcVer = GetInstalledBuildNumber();

            if (tcVer == 0)
                return false;

            return (tcVer > GetCurrentBundleVersion().Build);
        }

        /// <summary>
        /// Returns the file version of the current bundle
        /// </summary>
        public static Version GetCurrentBundleVersion()
        {
            // Reads the Win32 file version of the running executable. Version.Parse throws if that
            // string is null or not in dotted numeric form.
            return Version.Parse(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
        }

        public static string GetCurrentBundleVersionFormatted()
        {
            var v = GetCurrentBundleVersion();
            // Example: file version 5.2.6500.0 gives "5.2".
            return $"{v.Major}.{v.Minor}";
        }

        public static bool IsNotUpgradableVersionInstalled()
        {
            // True for a present build that differs from the bundle's and is not upgradable, that
            // is, one below BPA_2020_BUILD or above the bundle's build. Each call re-reads the
            // registry.
            return !IsUpgradableVersionInstalled() && GetInstalledBuildNumber() != 0 && GetInstalledBuildNumber() != GetCurrentBundleVersion().Build;
        }

        public static int GetInstalledBuildNumber()
        {
            try
            {
                // A missing value yields the default 0, while a missing key yields null, which is
                // turned into 0 below.
                var version = Registry.GetValue(TC_REGISTRY_PATH, "BuildNumber", 0);

                if (version == null)
                {
                    version = 0;
                }

                // Unboxing throws when the stored value is not a DWORD, for example a string; the
                // catch logs that and returns 0.
                var number = (int)version;
                if (number == 0)
                {
                    // With no registry build, falls back to the build of the existing bundle, so 0
                    // is returned only when neither source has one.
                    if (InstallationData.ExistingBundleVersion != null)
                    {
                        return InstallationData.ExistingBundleVersion.Build;
                    }
                }

                return number;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return 0;
            }
        }

        /// <summary>
        /// Copies the product key, with all values and subkeys, to TaskCentreCOPY directly under
        /// HKLM\Software, replacing values already in the copy. Nothing happens when the vendor key
        /// is absent. RemoveBackupTCKeys deletes the copy.
        /// </summary>
        public static void BackupTCKeys()
        {
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey("Software", true))
            {
                using (RegistryKey source = Registry.LocalMachine.OpenSubKey("Software\\Allador Software\\"))
                {
                    if (source == null)
                    {
                        return;
                    }
                    CopyKey(source, root, "TaskCentre", "TaskCentreCOPY", true);
                }
            }
        }

        public static void RemoveBackupTCKeys()
        {
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey("Software\\", true))
            {
                if (root != null)
                {
                    // The false argument makes deleting an absent key a no-op instead of an
                    // exception.
                    root.DeleteSubKeyTree("TaskCentreCOPY", false);
                }
            }
        }

        /// <summary>
        /// Deletes the old bundle's entry under the Uninstall key, which is named by its product
        /// code. This is skipped when no old product code is known.
        /// </summary>
        public static void RemovePreviousBundleAddRemoveEntry()
        {
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true))
            {
                if (root != null)
                {
                    if (!string.IsNullOrEmpty(InstallationData.OldBundleProductCode))
                    {
                        root.DeleteSubKeyTree(InstallationData.OldBundleProductCode, false);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the whole vendor key, which holds the product key and the ServiceStatus values
        /// written by RestoreServiceStatusInRegistry.
        /// </summary>
        public static void RemoveRegistryRoot()
        {
            using (RegistryKey root = Registry.LocalMachine.OpenSubKey("Software", true))
            {
                if (root != null)
                {
                    root.DeleteSubKeyTree("Allador Software", false);
                }
            }
        }

        /// <summary>
        /// Order matters: config files are registered and the saved statuses are written before
        /// TCConfig starts the services. RestoreServiceStatus runs last, so services stopped before
        /// the upgrade are stopped again. This depends on StopProductServices having filled
        /// _serviceStatus earlier in the same process.
        /// </summary>
        public static void StartProductServicesUpgrade(int upgradedFromBuild)
        {
            RegisterAppConfigFiles();
            RestoreServiceStatusInRegistry(true);

            var tcConfig = Path.Combine(InstallationHelper.InstallationPath, "TCConfig.exe");
            // Example: upgrading from build 6400 passes "/SilentInit /StartReadyTCServices
            // /Upgrade:6400".
            var parameters = $"/SilentInit /StartReadyTCServices /Upgrade:{upgradedFromBuild}";

            // There is no File.Exists check here, but RunProcess validates the path and only logs
            // when TCConfig.exe is absent.
            RunProcess(tcConfig, parameters);

            if (InstallationData.IsOracleAgentInstalled || InstallationData.IsOracleAgentInstalledPre47())
            {
                StartService(OracleTriggerAgentInstaller.ServiceName);
            }

            RestoreServiceStatus();
        }

        /// <summary>
        /// Stop only sends the request and does not wait for the Stopped state. An unknown service
        /// name or an access error is logged, not thrown.
        /// </summary>
        public static void StopService(string name)
        {
            try
            {
                var service = new ServiceController(name);
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    service.Stop();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }

        /// <summary>
        /// Start is requested without waiting for Running; errors are logged, not thrown.
        /// </summary>
        public static void StartService(string name)
        {
            try
            {
                var service = new ServiceController(name);
                if (service.Status != ServiceControllerStatus.Running)
                {
                    service.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }

        public static bool IsTCClientRunning()
        {
            // True when at least one process named iwtskcntr or ClientHost exists on the local
            // machine.
            var procMgnt = Process.GetProcessesByName("iwtskcntr");
            var procClientRun = Process.GetProcessesByName("ClientHost");
            var euProc = procMgnt.Length + procClientRun.Length;
            return euProc == 0 ? false : true;
        }

        public static bool IsMeltaTorRunning()
        {
            // True when at least one tcconfig process exists.
            var procTCConfig = Process.GetProcessesByName("tcconfig");
            var xProc = procTCConfig.Length;
            return xProc == 0 ? false : true;
        }

        private static IEnumerable<InstallationComponent> FilterClientIfNeeded(IEnumerable<InstallationComponent> components)
        {
            // Single throws unless the list holds exactly one ClientServer component. When an
            // earlier install of it is found, InstallationData.InstallationComponents without the
            // Client entry is returned.
            var isPrevInstallPresent = IsPreviousVersionInstalled(components.Where(c => c.ComponentId == "ClientServer").Single());

            if (isPrevInstallPresent)
            {
                return InstallationData.InstallationComponents.Where(c => c.ComponentId != "Client");
            }
            else
            {
                return components;
            }
        }

        public static bool AreAdditionalComponentsInstalledApartFromOracle(string ci)
        {
            // Skips ci and the Oracle agent and returns at the first other component found
            // installed. Each check reads the registry through IsPreviousVersionInstalled.
            foreach (var c in FilterClientIfNeeded(InstallationData.InstallationComponents).Where(component => !component.ComponentId.Equals(ci) && component.ComponentId != "OracleTriggerAgent"))
            {
                if (IsPreviousVersionInstalled(c))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// CreateSubKey opens the destination when it already exists, so a repeat copy merges into
        /// it. The method returns true whenever nothing throws.
        /// </summary>
        private static bool CopyKey(RegistryKey parentSourceKey, RegistryKey parentDestinationKey, string keyNameToCopy, string newKeyName,
                                               bool overwrite)
        {
            var destinationKey = parentDestinationKey.CreateSubKey(newKeyName);
            RecurseCopyKey(parentSourceKey.OpenSubKey(keyNameToCopy), destinationKey, overwrite);
            return true;
        }

        /// <summary>
        /// Depth-first copy: this key's values go first, then each subkey is created under the
        /// destination and filled the same way.
        /// </summary>
        private static void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey, bool overwrite)
        {
            foreach (string valueName in sourceKey.GetValueNames())
            {
                var objValue = sourceKey.GetValue(valueName);
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
                // With overwrite false an existing destination value is kept. Values are written
                // with their source registry kind, so a DWORD stays a DWORD.
                if (overwrite || destinationKey.GetValue(valueName) == null)
                {
                    destinationKey.SetValue(valueName, objValue, valKind);
                }
            }

            foreach (string sourceSubKeyName in sourceKey.GetSubKeyNames())
            {
                var sourceSubKey = sourceKey.OpenSubKey(sourceSubKeyName);
                var destSubKey = destinationKey.CreateSubKey(sourceSubKeyName);
                //Recurse!
                RecurseCopyKey(sourceSubKey, destSubKey, overwrite);
            }
        }

        /// <summary>
        /// Replaces the snapshot with the current status of every service whose name starts with
        /// one of these prefixes, so instances such as a suffixed TCServer are included.
        /// </summary>
        public static void SetServicesStatus()
        {
            string[] myServices = new string[]
            {
           "TCMailEvProcessor",
           "TCSQLEvProcessor",
           "TCScheduler",
           "TCServer",
           "TCWfEvProcessor"
            };

            _serviceStatus.Clear();

            var services = ServiceController.GetServices();
            foreach (var service in myServices)
            {
                // StartsWith(string) is case-sensitive here.
                foreach (var s in services.Where(s => s.ServiceName.StartsWith(service)))
                {
                    _serviceStatus.Add(s.ServiceName, s.Status);
                }
            }
        }

        /// <summary>
        /// Only services recorded as Stopped are acted on: any of them not stopped now is asked to
        /// stop. Services recorded in other states are left as they are, and a recorded service
        /// that no longer exists is skipped.
        /// </summary>
        public static void RestoreServiceStatus()
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (var service in _serviceStatus)
            {
                if (service.Value == ServiceControllerStatus.Stopped)
                {
                    foreach (var s in services.Where(s => s.ServiceName == service.Key))
                    {
                        if (s.Status != ServiceControllerStatus.Stopped)
                        {
                            try
                            {
                                s.Stop();
                            }
                            catch (Exception exc)
                            {
                                Logger.LogError(exc);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each recorded status, as its ServiceControllerStatus number (for example Stopped
        /// = 1, Running = 4), to a value named after the service, creating the ServiceStatus key if
        /// needed. With overwrite false, only services without an existing value are written.
        /// </summary>
        public static void RestoreServiceStatusInRegistry(bool overwrite)
        {
            using (var serviceKey = Registry.LocalMachine.CreateSubKey(@"Software\Allador Software\TaskCentre\ServiceStatus"))
            {
                foreach (var service in _serviceStatus)
                {
                    try
                    {
                        if (serviceKey.GetValue(service.Key) == null || overwrite)
                        {
                            serviceKey.SetValue(service.Key, (int)service.Value);
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.LogError(exc);
                    }
                }
            }
        }

        /// <summary>
        /// The snapshot is taken first, while services are still in their pre-install state,
        /// because StartProductServicesUpgrade later uses it. TCConfig.exe is only run if it
        /// exists, and the Oracle agent is stopped separately.
        /// </summary>
        public static void StopProductServices()
        {
            SetServicesStatus();

            //Stop TC Services
            var tcConfig = Path.Combine(InstallationHelper.InstallationPath, "TCConfig.exe");
            if (File.Exists(tcConfig))
            {
                RunProcess(tcConfig, "/SilentInit /StopAllTCServices");
            }

            if (InstallationData.IsOracleAgentInstalled || InstallationData.IsOracleAgentInstalledPre47())
            {
                StopService(OracleTriggerAgentInstaller.ServiceName);
            }
        }

        /// <summary>
        /// Same start sequence as the upgrade path, but it neither writes nor restores the recorded
        /// statuses.
        /// </summary>
        public static void StartProductServices()
        {
            RegisterAppConfigFiles();

            var tcConfig = Path.Combine(InstallationHelper.InstallationPath, "TCConfig.exe");
            if (File.Exists(tcConfig))
            {
                RunProcess(tcConfig, "/SilentInit /StartReadyTCServices");
            }

            if (InstallationData.IsOracleAgentInstalled || InstallationData.IsOracleAgentInstalledPre47())
            {
                StartService(OracleTriggerAgentInstaller.ServiceName);
            }
        }

        /// <summary>
        /// Each executable is run with /RegisterAppConfigFile and awaited in turn; a missing one is
        /// logged and skipped.
        /// </summary>
        private static void RegisterAppConfigFiles()
        {
            RunProcess(Path.Combine(InstallationHelper.InstallationPath, "iwtskcntr.exe"), "/RegisterAppConfigFile");
            RunProcess(Path.Combine(InstallationHelper.InstallationPath, "iwtskrun.exe"), "/RegisterAppConfigFile");
            RunProcess(Path.Combine(InstallationHelper.InstallationPath, "iwaplicr.exe"), "/RegisterAppConfigFile");
            RunProcess(Path.Combine(InstallationHelper.InstallationPath, "regtool.exe"), "/RegisterAppConfigFile");
        }

        /// <summary>
        /// Skips the file-existence check, so a command resolved through the system path can be
        /// run; returns its standard output.
        /// </summary>
        public static string RunCommand(string name, string args)
        {
            return RunProcessWithOutput(name, args, false);
        }

        /// <summary>
        /// The file must exist, and any output is discarded.
        /// </summary>
        private static void RunProcess(string name, string args)
        {
            RunProcessWorkingDir(name, args, null, false);
        }

        private static string RunProcessWithOutput(string name, string args, bool validateIfFilePresent = true)
        {
            return RunProcessWorkingDir(name, args, null, true, validateIfFilePresent);
        }

        /// <summary>
        /// Returns the standard output that was read, or an empty string if the file check fails or
        /// starting throws. Output is redirected whatever getOutput is.
        /// </summary>
        private static string RunProcessWorkingDir(string name, string args, string workingDir, bool getOutput = false, bool validateIfFilePresent = true)
        {
            var output = string.Empty;
            try
            {
                if (validateIfFilePresent && !File.Exists(name))
                {
                    Logger.LogError($"CommonHelper::RunProcessWorkingDir->File: {name} does not exist. Exiting");
                    return output;
                }

                using (var process = new Process())
                {
                    if (!string.IsNullOrEmpty(workingDir))
                    {
                        process.StartInfo.WorkingDirectory = workingDir;
                    }

                    process.StartInfo.FileName = name;
                    process.StartInfo.Arguments = args;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.Start();
                    // Reading to the end before WaitForExit stops a child that writes a lot from
                    // blocking on a full pipe.
                    output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    process.Close();
                }

                return output;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }

            return output;
        }

        internal static string GetStoreLocation()
        {
            // A missing value returns null, the same as a missing key.
            return (string)Registry.GetValue(TC_REGISTRY_PATH, "StorePath", null);
        }

        internal static string GetUpgradeCode()
        {
            // The same fixed GUID string, braces included, is returned on every call.
            return "{371C9AF1-96E7-472F-A7F8-5C5A18987DBC}";
        }

        internal static void RestoreTCKeys()
        {
        }

        public static string GetCurrentAssembyPath()
        {
            // Location is the file path of the running executable, so the directory returned is
            // the one it was started from.
            var assemblyLocation = Assembly.GetExecutingAssembly().Location;
            var dir = Path.GetDirectoryName(assemblyLocation);
            return dir;
        }

        public static string GetInstallationComponentsXmlPath()
        {
            var dir = GetCurrentAssembyPath();
            return Path.Combine(dir, "InstallationComponents.xml");
        }

        /// <summary>
        /// Builds the property set passed to the MSI packages, reading values at call time. The OEM
        /// names come from OemData.Instance, which ValidateKey fills when a key passes.
        /// INSTALLER_NAME uses ProductName as a format string with "Installation Console" in its
        /// {0} placeholder.
        /// </summary>
        internal static MSIPropertyCollection ReadRequiredProperties()
        {
            return new MSIPropertyCollection
            {
                { "INSTALLFOLDER", InstallationHelper.InstallationPath },
                { "OEM_INSTALL_DIR", InstallationHelper.InstallationPath },
                { "TEMP_PATH", InstallationHelper.TempPath },
                { "BACKUP_PATH", InstallationHelper.BackupPath },
                { "TC_KEY", InstallationHelper.CurrentKey },
                { "CURRENT_BUNDLE_PATH", InstallationHelper.CurrentBundlePath },
                { "INSTALLER_ID", InstallationHelper.BundleID },
                { "INSTALLER_NAME", string.Format(OemData.Instance.ProductName, "Installation Console") },
                { "PRODUCT_NAME", OemData.Instance.ProductName },
                { "PRODUCT_NAME_SHORT", OemData.Instance.ProductNameShort },
                { "SHORTCUT_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), OemData.Instance.ProgramGroupFolder) },
                { "OLD_SHORTCUT_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), OemData.Instance.OldProgramGroupFolder) },
                { "SHORTCUT_NAME", OemData.Instance.ShortcutName },
            };
        }

        /// <summary>
        /// The work runs on a thread-pool task, but Wait blocks the caller until it finishes.
        /// Exceptions surface as AggregateException.
        /// </summary>
        public static void StopProductServicesAsync()
        {
            System.Threading.Tasks.Task.Factory
                .StartNew(() => StopProductServices()).Wait();
        }

        /// <summary>
        /// Blocks the caller like StopProductServicesAsync.
        /// </summary>
        public static void StartProductServicesAsync()
        {
            System.Threading.Tasks.Task.Factory
                .StartNew(() => StartProductServices()).Wait();
        }

        /// <summary>
        /// W3SVC's dependents are recorded before net stop, because /yes stops them too and
        /// StartIIS needs the list.
        /// </summary>
        internal static void StopIIS()
        {
            Logger.LogInfo("Stopping IIS...");

            SetDependendServices();

            // The file check is disabled so "net" resolves through the system path; the call waits
            // for net.exe to exit.
            System.Threading.Tasks.Task.Factory
                .StartNew(() => RunProcessWorkingDir("net", "stop W3SVC /yes", null, false, false)).Wait();
        }

        internal static void StartIIS()
        {
            Logger.LogInfo("Starting IIS...");

            System.Threading.Tasks.Task.Factory
                .StartNew(() => RunProcessWorkingDir("net", "start W3SVC", null, false, false)).Wait();

            // Uses the list recorded by the last StopIIS; it is empty if StopIIS has not run in
            // this process.
            foreach (var dependentService in _servicesToStart)
            {
                Logger.LogInfo("StartIIS::SetDependendServices");

                if (dependentService.Status == ServiceControllerStatus.Running)
                {
                    try
                    {
                        dependentService.Start();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError("StartIIS::Error starting dependent service " + dependentService.ServiceName + ": " + ex.Message);
                    }
                }
            }
        }

        private static void SetDependendServices()
        {
            Logger.LogInfo("StopIIS::SetDependendServices");

            // ToUpperInvariant makes the W3SVC match case-insensitive.
            var iis = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToUpperInvariant() == "W3SVC");

            // When W3SVC is not installed, the previous list is left unchanged.
            if (iis != null)
            {
                _servicesToStart.Clear();
                _servicesToStart.AddRange(iis.DependentServices);
            }
        }
    }
}
