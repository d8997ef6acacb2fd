// Part of the Burn engine stand-in: what the MSI packages leave on the machine. Installed products
// live in $TC_STANDIN_STATE/msi/products (read by the native msi stand-in too); installed exe
// packages in msi/exes. Installing the core package records the product's build number, OEM exe and
// install definition paths under the product key and copies insdef.dat and the OEM data to the
// install folder, as its MSI does; payload files of a package (setup folder payload/<package>/) are
// copied to INSTALLFOLDER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace BurnEngine
{
    public class InstalledProduct
    {
        public string ProductCode;
        public string UpgradeCode;
        public Version Version;
        public string PackageId;
        public Dictionary<string, int> Features = new Dictionary<string, int>();
    }

    public static class MsiState
    {
        public const int Local = 3;
        public const int Absent = 2;
        
        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("TC_STANDIN_STATE");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tc-standins");
                Directory.CreateDirectory(Path.Combine(root, "msi"));
                return root;
            }
        }

        private static string ProductsFile => Path.Combine(Root, "msi", "products");
        private static string ExesFile => Path.Combine(Root, "msi", "exes");

        public static List<InstalledProduct> ReadProducts()
        {
            if (!File.Exists(ProductsFile))
                return new List<InstalledProduct>();
            return File.ReadAllLines(ProductsFile).Where(l => l.Length > 0).Select(l =>
            {
                var f = l.Split('\t');
                var product = new InstalledProduct { ProductCode = f[0], UpgradeCode = f[1], Version = Version.Parse(f[2]), PackageId = f[3] };
                if (f.Length > 4 && f[4].Length > 0)
                    foreach (var pair in f[4].Split(','))
                    {
                        var kv = pair.Split('=');
                        product.Features[kv[0]] = int.Parse(kv[1]);
                    }
                return product;
            }).ToList();
        }

        public static void WriteProducts(IEnumerable<InstalledProduct> products)
        {
            File.WriteAllLines(ProductsFile, products.Select(p => string.Join("\t", p.ProductCode, p.UpgradeCode, p.Version, p.PackageId,
                string.Join(",", p.Features.Select(kv => kv.Key + "=" + kv.Value)))));
        }

        public static HashSet<string> ReadExes() =>
            new HashSet<string>(File.Exists(ExesFile) ? File.ReadAllLines(ExesFile).Where(l => l.Length > 0) : new string[0]);

        public static void WriteExes(IEnumerable<string> exes) => File.WriteAllLines(ExesFile, exes);

        /// <summary>
        /// Effects of a package's MSI on the machine besides its product registration.
        /// </summary>
        public static void OnInstalled(PackageData package, string installFolder, string setupFolder)
        {
            if (package.Id == "TaskCentre_Core.msi")
            {
                // The core package carries the install definition and the OEM data into the install
                // folder and records where they are, as the Configurator reads them.
                if (!string.IsNullOrEmpty(installFolder))
                {
                    Directory.CreateDirectory(installFolder);
                    foreach (var file in new[] { "insdef.dat", "TaskCentre.exe.oem" })
                        if (File.Exists(Path.Combine(setupFolder, file)))
                            File.Copy(Path.Combine(setupFolder, file), Path.Combine(installFolder, file), true);
                }
                using (var key = Registry.LocalMachine.CreateSubKey(@"Software\Allador Software\TaskCentre"))
                {
                    key.SetValue("BuildNumber", package.Version.Build, RegistryValueKind.DWord);
                    if (!string.IsNullOrEmpty(installFolder))
                    {
                        key.SetValue("OEMEXEPath", Path.Combine(installFolder, "TaskCentre.exe"));
                        key.SetValue("InsDefPath", Path.Combine(installFolder, "insdef.dat"));
                    }
                    key.Flush();
                }
            }

            string payload = Path.Combine(setupFolder, "payload", package.Id);
            if (!string.IsNullOrEmpty(installFolder) && Directory.Exists(payload))
            {
                Directory.CreateDirectory(installFolder);
                foreach (var file in Directory.GetFiles(payload))
                    File.Copy(file, Path.Combine(installFolder, Path.GetFileName(file)), true);
            }
        }

        public static void OnRemoved(PackageData package, string installFolder, string setupFolder)
        {
            if (package.Id == "TaskCentre_Core.msi")
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Allador Software\TaskCentre", true))
                {
                    foreach (var name in new[] { "BuildNumber", "OEMEXEPath", "InsDefPath" })
                        key?.DeleteValue(name, false);
                    key?.Flush();
                }
            }
            string payload = Path.Combine(setupFolder, "payload", package.Id);
            if (!string.IsNullOrEmpty(installFolder) && Directory.Exists(payload))
            {
                foreach (var file in Directory.GetFiles(payload))
                    File.Delete(Path.Combine(installFolder, Path.GetFileName(file)));
            }
        }

        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Keys every Windows machine has that the console reads: the programs list (Uninstall)
        /// and the installed .NET Framework release (the BA runs on Mono's .NET 4.8 profile).
        /// </summary>
        public static void PrepareMachine()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(UninstallKey))
                key.Flush();

            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                if (key.GetValue("Release") == null)
                    key.SetValue("Release", 528040, RegistryValueKind.DWord);
                // Mono keeps registry writes in memory until flushed; other views read the files.
                key.Flush();
            }

            // The console's temp folder defaults to C:\iwtemp, which a Linux machine has not; the
            // product's TempPath value (read first) names this machine's folder instead.
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\Allador Software\TaskCentre"))
            {
                if (key.GetValue("TempPath") == null)
                    key.SetValue("TempPath", Path.Combine(Root, "iwtemp"));
                key.Flush();
            }
        }

        /// <summary>
        /// Burn's register step: the bundle stands in the programs list while any of its packages
        /// is installed.
        /// </summary>
        public static void RegisterBundle(string bundleId, string upgradeCode, bool registered)
        {
            using (var list = Registry.LocalMachine.CreateSubKey(UninstallKey))
            {
                if (registered)
                {
                    using (var entry = list.CreateSubKey(bundleId))
                    {
                        entry.SetValue("BundleUpgradeCode", new[] { upgradeCode }, RegistryValueKind.MultiString);
                        entry.SetValue("DisplayName", "TaskCentre");
                        entry.SetValue("BundleCachePath", string.Empty);
                    }
                }
                else
                {
                    list.DeleteSubKeyTree(bundleId, false);
                }
                list.Flush();
            }
        }
    }
}
