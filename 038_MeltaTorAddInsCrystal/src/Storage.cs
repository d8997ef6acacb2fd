using System.Collections.Generic;
using MeltaTor.Shared.Storages;

namespace MeltaTor.AddIns.Crystal
{
    /// <summary>
    /// What the Crystal add-in found: the Crystal Reports runtimes installed (by build), whether
    /// the built-in runtime of this release was installed by the product, and the runtime version
    /// the product's programs are redirected to.
    /// </summary>
    public class Storage : BaseInfoStorage, Modules.PreRequisites.IPreRequisitesStorage, Modules.IRunCrystalReportStorage
    {
        public Storage()
        {
            InstalledRuntimes = new List<string>();
            RedirectedRuntimeVersions = new Dictionary<string, string>();
        }

        /// <summary>Versions of the Crystal Reports runtimes found.</summary>
        public List<string> InstalledRuntimes { get; set; }

        /// <summary>Runtime version each of the product's programs is redirected to.</summary>
        public Dictionary<string, string> RedirectedRuntimeVersions { get; set; }

        /// <summary>The product installed the current runtime (it may remove it again).</summary>
        public bool IsBuiltInRuntimeInstalledByProduct { get; set; }

        /// <summary>The package of the built-in runtime is in the product's folder.</summary>
        public bool IsBuiltinRuntimePackageAvailable { get; set; }

        public bool IsValidOS
        {
            get { return (IsWinKernel62OrGreater && !IsWindows8) || IsWindows81x64; }
        }

        public bool IsCrystalInstalled { get { return InstalledRuntimes.Count > 0; } }

        public bool IsNoRuntimeInstalled { get { return !IsCrystalInstalled; } }

        public bool IsCrystalRuntime13Installed { get; set; }

        public bool IsCrystalRuntime13NewerThanSupportedInstalled { get; set; }

        public bool IsCurrentCrystalRuntimeInstalled { get; set; }

        public bool Is46BuiltInRuntimeInstalled { get; set; }

        public bool Is46SR1Aor47BuiltInRuntimeInstalled { get; set; }

        public bool Is48or48U1BuiltInRuntimeInstalled { get; set; }

        public bool Is49BuiltInRuntimeInstalled { get; set; }

        /// <summary>The current runtime is installed, and it was the product that installed it.</summary>
        public bool IsBuiltInRuntimeInstalled
        {
            get { return IsCurrentCrystalRuntimeInstalled && IsBuiltInRuntimeInstalledByProduct; }
        }

        public bool CanInstallBuiltinRuntime
        {
            get { return IsValidOS && IsBuiltinRuntimePackageAvailable && !IsCurrentCrystalRuntimeInstalled; }
        }

        public bool CanUninstallBuiltinRuntime
        {
            get { return IsBuiltInRuntimeInstalled; }
        }

        public bool DisplayBuiltinRuntimeAction
        {
            get { return CanInstallBuiltinRuntime || CanUninstallBuiltinRuntime; }
        }

        /// <summary>Version of the newest runtime installed, shown on the summary page.</summary>
        public string VisibleNETRuntimeVersion { get; set; }

        public override bool ArePreRequisitesMet
        {
            get { return IsValidOS && IsCrystalInstalled; }
        }
    }
}
