/*
 * Reads which Crystal Reports runtimes Windows Installer lists as installed into Storage, and
 * installs or removes the runtime whose package lies under the product's install folder. The
 * refresh methods only fill Storage. Install and uninstall change the machine, then record in a
 * registry value whether the product put the runtime there, and RefreshRuntimes reads that value
 * back. A failed install or removal throws before the value is written.
 */
using System;
using System.IO;
using System.Linq;
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.Crystal
{
    /// <summary>
    /// Detection of the Crystal Reports runtimes among the installed products, and installing or
    /// removing the runtime built into this release (its package ships in the tool's folder).
    /// </summary>
    public class InternalOperations : InternalOperationsBase<Storage>
    {
        public const string ToolFolder = "CLRTools\\Run Crystal Report";
        public const string RuntimePackage = "CRRuntime.msi";
        public const string RuntimeAssembly = "CrystalDecisions.CrystalReports.Engine";

        /// <summary>
        /// setInstalledByProduct creates this key under LocalMachine when it is missing and writes
        /// InstalledByProductValue into it as "1" or "0".
        /// </summary>
        private const string ComponentKey = RegistryHelper.MainTCKeyPath + "\\" + RegistryHelper.ComponentsKeyName + "\\CRYSTAL";
        private const string InstalledByProductValue = "BuiltinRuntimeInstalled";

        public InternalOperations(Storage storage)
            : base(storage)
        {
        }

        public static string PackagePath
        {
            get { return Path.Combine(TaskCentreHelper.InstallPath, ToolFolder, RuntimePackage); }
        }

        [DisplayDescriptionAttr(705, "<Crystal Reports Runtime>")]
        public void RefreshRuntimes()
        {
            // Keeps products whose name starts with the runtime product name, compared
            // case-insensitively, and whose version parses as 13.0.x. Products with another major
            // or minor version, or an unreadable one, drop out because Parse returns null for
            // them.
            var runtimes = WindowsInstallerHelper.GetInstalledProducts()
                .Where(p => p.ProductName != null && p.ProductName.StartsWith(RuntimeVersions.RuntimeProductName, StringComparison.OrdinalIgnoreCase))
                .Select(p => RuntimeVersions.Parse(p.Version))
                .Where(v => v != null)
                .ToList();

            _storage.InstalledRuntimes = runtimes.Select(v => v.ToString()).ToList();
            _storage.IsCrystalRuntime13Installed = runtimes.Count > 0;
            _storage.IsCrystalRuntime13NewerThanSupportedInstalled = runtimes.Any(RuntimeVersions.IsNewerThanSupported);
            // Each release flag is true when some installed build maps to that release in
            // RuntimeVersions.BuiltInBuilds. For example, 13.0.22.x sets only
            // Is49BuiltInRuntimeInstalled, and a build missing from the table, such as 13.0.25,
            // sets none.
            _storage.IsCurrentCrystalRuntimeInstalled = runtimes.Any(v => RuntimeVersions.ReleaseOf(v) == RuntimeVersions.BuiltInRelease.Current);
            _storage.Is46BuiltInRuntimeInstalled = runtimes.Any(v => RuntimeVersions.ReleaseOf(v) == RuntimeVersions.BuiltInRelease.Release46);
            _storage.Is46SR1Aor47BuiltInRuntimeInstalled = runtimes.Any(v => RuntimeVersions.ReleaseOf(v) == RuntimeVersions.BuiltInRelease.Release46SR1AOr47);
            _storage.Is48or48U1BuiltInRuntimeInstalled = runtimes.Any(v => RuntimeVersions.ReleaseOf(v) == RuntimeVersions.BuiltInRelease.Release48Or48U1);
            _storage.Is49BuiltInRuntimeInstalled = runtimes.Any(v => RuntimeVersions.ReleaseOf(v) == RuntimeVersions.BuiltInRelease.Release49);
            // Any value other than "1" counts as not installed by the product.
            _storage.IsBuiltInRuntimeInstalledByProduct = RegistryHelper.ReadRegistryKey(ComponentKey, InstalledByProductValue) == "1";
            _storage.IsBuiltinRuntimePackageAvailable = File.Exists(PackagePath);
            Version highest = RuntimeVersions.Highest(runtimes);
            // Highest returns null when nothing was found, so the summary page then shows an empty
            // string.
            _storage.VisibleNETRuntimeVersion = highest == null ? string.Empty : highest.ToString();
        }

        /// <summary>The runtime version each existing product program's .config redirects to.</summary>
        [DisplayDescriptionAttr(705, "<Crystal Reports Runtime>")]
        public void RefreshBindingRedirects()
        {
            // Cleared first so programs that no longer exist or no longer redirect do not keep an
            // old entry.
            _storage.RedirectedRuntimeVersions.Clear();
            foreach (string exe in ConfigurableExecutables.GetExistingAbsolutePaths())
            {
                string version = BindingRedirectHelper.GetBindingRedirectVersion(exe, RuntimeAssembly);
                if (version != null)
                {
                    // Keyed by file name only, so programs of the same name in different folders
                    // share one entry and the last one wins. Programs without a redirect for the
                    // engine assembly are left out.
                    _storage.RedirectedRuntimeVersions[Path.GetFileName(exe)] = version;
                }
            }
        }

        [DisplayDescriptionAttr(718, "<Install>")]
        public void InstallBuiltinRuntime()
        {
            // REBOOT=ReallySuppress is the Windows Installer property that stops the package from
            // restarting the machine.
            uint result = WindowsInstallerHelper.InstallPackage(PackagePath, "REBOOT=ReallySuppress");
            // A result asking for a restart still counts as success. Any other code throws, so the
            // registry value keeps its old state.
            if (result != WindowsInstallerHelper.ERROR_SUCCESS && result != WindowsInstallerHelper.ERROR_SUCCESS_REBOOT_REQUIRED)
            {
                throw new InvalidOperationException($"Installation of {RuntimePackage} failed with error {result}");
            }
            setInstalledByProduct(true);
        }

        [DisplayDescriptionAttr(726, "<Uninstall>")]
        public void UninstallBuiltinRuntime()
        {
            // Only the product whose build maps to the current release is removed, so older
            // built-in runtimes stay installed. A version that Parse rejects maps to None and
            // never matches.
            var product = WindowsInstallerHelper.GetInstalledProducts().FirstOrDefault(p =>
                p.ProductName != null && p.ProductName.StartsWith(RuntimeVersions.RuntimeProductName, StringComparison.OrdinalIgnoreCase)
                && RuntimeVersions.ReleaseOf(RuntimeVersions.Parse(p.Version)) == RuntimeVersions.BuiltInRelease.Current);
            if (product != null)
            {
                uint result = WindowsInstallerHelper.UninstallProduct(product.ProductCode);
                if (result != WindowsInstallerHelper.ERROR_SUCCESS && result != WindowsInstallerHelper.ERROR_SUCCESS_REBOOT_REQUIRED)
                {
                    throw new InvalidOperationException($"Removal of the Crystal Reports runtime failed with error {result}");
                }
            }
            // Written as false even when no matching product was found, so the product no longer
            // claims a runtime that is gone.
            setInstalledByProduct(false);
        }

        private static void setInstalledByProduct(bool value)
        {
            if (!RegistryHelper.RegistryKeyExists(ComponentKey))
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(ComponentKey).Close();
            }
            RegistryHelper.CreateRegistryKey(ComponentKey, InstalledByProductValue, value ? "1" : "0");
        }
    }
}
