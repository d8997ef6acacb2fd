/*
 * Finds the two runtime packages under the product's install path and looks up installed Windows
 * Installer products by name. It also keeps one flag per runtime that records whether this add-in
 * installed it. Name lookups first match a case-insensitive prefix and then, for a single product,
 * an exact case-insensitive name. The flags are stored as the strings "1" or "0" under one key
 * below HKLM, which setFlag creates first when it is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeltaTor.Shared.Helpers;

namespace MSRSAddIn.Helpers
{
    /// <summary>
    /// The two Microsoft runtimes the add-in installs: their packages (shipped in the add-in's
    /// folder), their detection among the installed products, and whether this add-in installed
    /// them (kept under the add-in's Components key).
    /// </summary>
    public static class PackageHelper
    {
        public const string ReportViewerName = "Microsoft Report Viewer";
        public const string ReportViewer2017Name = "Microsoft Report Viewer 2017 Runtime";
        public const string SqlClrTypesName = "Microsoft System CLR Types for SQL Server";
        public const string SqlClrTypes2017Name = "Microsoft System CLR Types for SQL Server 2017";

        public const string AddInFolder = "CLRTools\\Run Microsoft Reporting Services";
        public const string ReportViewerPackage = "ReportViewer.msi";
        public const string SqlClrTypesPackage = "SQLSysClrTypes.msi";

        /// <summary>
        /// The path is built at compile time from the shared registry constants; the readers and
        /// setFlag use this same key.
        /// </summary>
        private const string ComponentKey = RegistryHelper.MainTCKeyPath + "\\" + RegistryHelper.ComponentsKeyName + "\\MSRS";
        private const string ReportViewerWithTcValue = "ReportViewerInstalledWithTc";
        private const string SqlClrTypesWithTcValue = "SqlClrTypesInstalledWithTc";

        public static string PackagePath(string package)
        {
            return Path.Combine(TaskCentreHelper.InstallPath, AddInFolder, package);
        }

        /// <summary>Installed products whose name starts with the given name.</summary>
        public static List<WindowsInstallerHelper.InstalledProduct> FindProducts(string name)
        {
            // Products with a null name are skipped. Because this is a prefix match, "Microsoft
            // Report Viewer" also lists "Microsoft Report Viewer 2017 Runtime" and any other name
            // that begins with it.
            return WindowsInstallerHelper.GetInstalledProducts()
                .Where(p => p.ProductName != null && p.ProductName.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        public static WindowsInstallerHelper.InstalledProduct FindProduct(string exactName)
        {
            // Narrows the prefix matches to the first one whose whole name matches, ignoring case,
            // or returns null when there is none.
            return FindProducts(exactName).FirstOrDefault(p => string.Equals(p.ProductName, exactName, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsReportViewer2017Installed()
        {
            return FindProduct(ReportViewer2017Name) != null;
        }

        public static bool IsSqlClrTypes2017Installed()
        {
            return FindProduct(SqlClrTypes2017Name) != null;
        }

        public static bool IsReportViewerInstalledWithTc()
        {
            // Any value ReadRegistryKey returns other than "1" counts as not installed by the
            // add-in.
            return RegistryHelper.ReadRegistryKey(ComponentKey, ReportViewerWithTcValue) == "1";
        }

        public static bool IsSqlClrTypesInstalledWithTc()
        {
            return RegistryHelper.ReadRegistryKey(ComponentKey, SqlClrTypesWithTcValue) == "1";
        }

        public static void SetReportViewerInstalledWithTc(bool value)
        {
            setFlag(ReportViewerWithTcValue, value);
        }

        public static void SetSqlClrTypesInstalledWithTc(bool value)
        {
            setFlag(SqlClrTypesWithTcValue, value);
        }

        private static void setFlag(string name, bool value)
        {
            if (!RegistryHelper.RegistryKeyExists(ComponentKey))
            {
                // CreateSubKey creates the key under LocalMachine. The handle is closed at once
                // because the helper writes the value afterwards by path.
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(ComponentKey).Close();
            }
            // Writes "1" for true and "0" for false, which matches the check against "1" in the
            // readers.
            RegistryHelper.CreateRegistryKey(ComponentKey, name, value ? "1" : "0");
        }
    }
}
