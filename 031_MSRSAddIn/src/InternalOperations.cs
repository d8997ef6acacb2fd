/*
 * The Refresh methods query Windows Installer and the add-in's registry flags and write the
 * results into the shared Storage that the pages read. The install and uninstall methods run the
 * packages and then update those flags. A runtime counts as compatible only when its exact 2017
 * product name is installed; other products with the same name prefix are listed as
 * non-compatible. A failed Report Viewer install or a failed removal of either runtime throws
 * before its flag is written. A failed SQL CLR Types install returns false instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MSRSAddIn.Helpers;

namespace MSRSAddIn
{
    /// <summary>
    /// The add-in's steps: detection of Windows Installer, the Report Viewer and the SQL CLR Types,
    /// and installing or removing the two runtimes through Windows Installer.
    /// </summary>
    public class InternalOperations : InternalOperationsBase<Storage>
    {
        /// <summary>Windows Installer 4.5 is the minimum the runtimes' packages need.</summary>
        public static readonly Version MinimumWindowsInstallerVersion = new Version(4, 5);

        public InternalOperations(Storage storage)
            : base(storage)
        {
        }

        [MSRSDisplayDescriptionAttr(LanguageConstants.IDS_ADDIN_MSRS_WINDOWSINSTALLER)]
        public void RefreshWindowsInstaller()
        {
            Version version = WindowsInstallerHelper.InstallerVersion;
            // This is a Version comparison: 5.0 and 4.5 pass, while 4.0 fails.
            _storage.IsWindowsInstaller45OrAboveFound = version >= MinimumWindowsInstallerVersion;
            TraceHelper.Debug($"Windows Installer {version}: 4.5 or above {_storage.IsWindowsInstaller45OrAboveFound}");
        }

        [MSRSDisplayDescriptionAttr(LanguageConstants.IDS_ADDIN_MSRS_REPORTVIEWER)]
        public void RefreshReportViewer()
        {
            List<WindowsInstallerHelper.InstalledProduct> viewers = PackageHelper.FindProducts(PackageHelper.ReportViewerName);
            // Only an exact name match counts; a product that merely shares the prefix ends up in
            // NonCompatibleReportViewers.
            bool compatible = viewers.Any(p => string.Equals(p.ProductName, PackageHelper.ReportViewer2017Name, StringComparison.OrdinalIgnoreCase));
            bool installedWithTc = PackageHelper.IsReportViewerInstalledWithTc();

            _storage.IsReportViewerInstalled = compatible;
            // Both flags hold the same value; the summary page reads IsReportViewerInstalled.
            _storage.IsCompatibleReportViewerFound = compatible;
            _storage.NonCompatibleReportViewers = viewers
                .Where(p => !string.Equals(p.ProductName, PackageHelper.ReportViewer2017Name, StringComparison.OrdinalIgnoreCase))
                .Select(p => p.ProductName + " " + p.Version)
                .ToList();
            // Removal on component uninstall applies only to the compatible runtime that this
            // add-in installed itself.
            _storage.ShouldRemoveReportViewerOnComponentUninstallation = compatible && installedWithTc;
            // Installed by an earlier version of the product, but not the version this one needs.
            _storage.ReportViewerUpgradeRequired = installedWithTc && !compatible;
            // The CLR version of the running process is recorded on each Report Viewer refresh.
            _storage.NETRuntimeVersion = Environment.Version.ToString();
        }

        [MSRSDisplayDescriptionAttr(LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR)]
        public void RefreshSqlClrTypes()
        {
            List<WindowsInstallerHelper.InstalledProduct> types = PackageHelper.FindProducts(PackageHelper.SqlClrTypesName);
            WindowsInstallerHelper.InstalledProduct compatible = types.FirstOrDefault(p => string.Equals(p.ProductName, PackageHelper.SqlClrTypes2017Name, StringComparison.OrdinalIgnoreCase));
            bool installedWithTc = PackageHelper.IsSqlClrTypesInstalledWithTc();

            // Any product with the prefix counts here, so AreSqlClrTypesInstalled can be true
            // while IsSqlClrTypesInstalled is false, for example when only a differently named CLR
            // Types product is present.
            _storage.AreSqlClrTypesInstalled = types.Count > 0;
            _storage.IsSqlClrTypesInstalled = compatible != null;
            _storage.IsCompatibleSqlClrTypesFound = compatible != null;
            _storage.SqlClrTypesVersion = compatible != null ? compatible.Version : null;
            // This compares by reference with the chosen product: if two entries carry the 2017
            // name, only the first is compatible and the second is listed as non-compatible.
            _storage.NonCompatibleSqlClrTypes = types.Where(p => p != compatible).Select(p => p.ProductName + " " + p.Version).ToList();
            _storage.ShouldRemoveSqlClrTypesOnComponentUninstallation = compatible != null && installedWithTc;
            // The flag says the add-in installed these types, yet no exact 2017 product is found
            // now.
            _storage.SqlClrUpgradeRequired = installedWithTc && compatible == null;
        }

        [MSRSDisplayDescriptionAttr(LanguageConstants.IDS_ADDIN_MSRS_INSTALLING_REPORTVIEWER)]
        public void InstallReportViewer()
        {
            install(PackageHelper.ReportViewerPackage);
            // Reached only when install returned without throwing, so the flag marks a successful
            // install.
            PackageHelper.SetReportViewerInstalledWithTc(true);
        }

        [MSRSDisplayDescriptionAttr(LanguageConstants.IDS_ADDIN_MSRS_UNINSTALLING_REPORTVIEWER)]
        public void UninstallReportViewer()
        {
            uninstall(PackageHelper.ReportViewer2017Name);
            // Also reached when the product was not found, so the flag is cleared either way.
            PackageHelper.SetReportViewerInstalledWithTc(false);
        }

        /// <summary>False when Windows Installer refused the package.</summary>
        [MSRSDisplayDescriptionAttr(LanguageConstants.IDS_ADDIN_MSRS_INSTALLING_SQLCLR)]
        public bool InstallSqlClrTypes()
        {
            // REBOOT=ReallySuppress is the standard Windows Installer property that stops the
            // package from restarting the machine; a needed reboot comes back as a result code
            // instead.
            uint result = WindowsInstallerHelper.InstallPackage(PackageHelper.PackagePath(PackageHelper.SqlClrTypesPackage), "REBOOT=ReallySuppress");
            // A reboot-required result counts as success here, the same rule that install applies.
            if (result != WindowsInstallerHelper.ERROR_SUCCESS && result != WindowsInstallerHelper.ERROR_SUCCESS_REBOOT_REQUIRED)
            {
                TraceHelper.Error($"SQL CLR Types installation failed: {result}");
                // Reports the failure to the caller instead of throwing and leaves the
                // installed-by-add-in flag unchanged.
                return false;
            }
            PackageHelper.SetSqlClrTypesInstalledWithTc(true);
            return true;
        }

        [MSRSDisplayDescriptionAttr(LanguageConstants.IDS_ADDIN_MSRS_UNINSTALLING_SQLCLR)]
        public void UninstallSqlClrTypes()
        {
            uninstall(PackageHelper.SqlClrTypes2017Name);
            PackageHelper.SetSqlClrTypesInstalledWithTc(false);
        }

        private static void install(string package)
        {
            string path = PackageHelper.PackagePath(package);
            uint result = WindowsInstallerHelper.InstallPackage(path, "REBOOT=ReallySuppress");
            if (result != WindowsInstallerHelper.ERROR_SUCCESS && result != WindowsInstallerHelper.ERROR_SUCCESS_REBOOT_REQUIRED)
            {
                throw new InvalidOperationException($"Installation of {Path.GetFileName(path)} failed with error {result}");
            }
        }

        private static void uninstall(string productName)
        {
            // The exact product is looked up to get the ProductCode that UninstallProduct needs.
            WindowsInstallerHelper.InstalledProduct product = PackageHelper.FindProduct(productName);
            if (product == null)
            {
                TraceHelper.Debug(productName + " is not installed");
                // A product that is not installed is not an error; the method just returns.
                return;
            }
            uint result = WindowsInstallerHelper.UninstallProduct(product.ProductCode);
            if (result != WindowsInstallerHelper.ERROR_SUCCESS && result != WindowsInstallerHelper.ERROR_SUCCESS_REBOOT_REQUIRED)
            {
                throw new InvalidOperationException($"Removal of {productName} failed with error {result}");
            }
        }
    }
}
