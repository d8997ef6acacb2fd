/*
 * Wraps msi.dll calls to read the installer's own version, install a package from a path, remove a
 * product by its code, test whether a product is fully installed and read product properties.
 * GetInstalledProducts walks the product enumeration by index and fills each entry through
 * GetProductInfo, whose two-call buffer sizing handles long values. Install and removal return the
 * raw Windows Installer code, and ERROR_SUCCESS and ERROR_SUCCESS_REBOOT_REQUIRED are exposed so
 * callers can test it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Windows Installer (msi.dll): its version, installing and removing packages, and the
    /// installed products.
    /// </summary>
    public static class WindowsInstallerHelper
    {
        public const uint ERROR_SUCCESS = 0;
        /// <summary>
        /// Counts as success, but a restart is needed to finish the operation.
        /// </summary>
        public const uint ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
        private const uint ERROR_MORE_DATA = 234;
        private const uint ERROR_NO_MORE_ITEMS = 259;
        /// <summary>
        /// Requested state for MsiConfigureProduct that removes the product.
        /// </summary>
        private const int INSTALLSTATE_ABSENT = 2;
        /// <summary>
        /// Query result meaning installed for use; advertised, absent or unknown products return
        /// other values.
        /// </summary>
        private const int INSTALLSTATE_DEFAULT = 5;
        private const int INSTALLLEVEL_DEFAULT = 0;

        [StructLayout(LayoutKind.Sequential)]
        private struct DLLVERSIONINFO
        {
            /// <summary>
            /// Must hold the struct size before DllGetVersion fills the rest.
            /// </summary>
            public int cbSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformID;
        }

        [DllImport("msi.dll")]
        private static extern int DllGetVersion(ref DLLVERSIONINFO versionInfo);

        [DllImport("msi.dll", EntryPoint = "MsiInstallProductW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern uint MsiInstallProduct(string packagePath, string commandLine);

        [DllImport("msi.dll", EntryPoint = "MsiConfigureProductW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern uint MsiConfigureProduct(string productCode, int installLevel, int installState);

        [DllImport("msi.dll", EntryPoint = "MsiQueryProductStateW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int MsiQueryProductState(string productCode);

        [DllImport("msi.dll", EntryPoint = "MsiGetProductInfoW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern uint MsiGetProductInfo(string productCode, string property, StringBuilder value, ref int length);

        [DllImport("msi.dll", EntryPoint = "MsiEnumProductsW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern uint MsiEnumProducts(int index, StringBuilder productCode);

        /// <summary>Version of the installed Windows Installer.</summary>
        public static Version InstallerVersion
        {
            get
            {
                var info = new DLLVERSIONINFO { cbSize = Marshal.SizeOf(typeof(DLLVERSIONINFO)) };
                int result = DllGetVersion(ref info);
                // A nonzero HRESULT throws; dwPlatformID is not used in the result.
                if (result != 0)
                {
                    throw new InvalidOperationException($"DllGetVersion failed: 0x{result:X8}");
                }
                return new Version(info.dwMajorVersion, info.dwMinorVersion, info.dwBuildNumber);
            }
        }

        /// <summary>Installs the package quietly; returns the Windows Installer result code.</summary>
        public static uint InstallPackage(string packagePath, string properties)
        {
            TraceHelper.Debug($"Installing {packagePath} {properties}");
            // A null property string is passed as an empty one.
            return MsiInstallProduct(packagePath, properties ?? string.Empty);
        }

        /// <summary>Removes the product; returns the Windows Installer result code.</summary>
        public static uint UninstallProduct(string productCode)
        {
            TraceHelper.Debug($"Removing product {productCode}");
            // The default install level with the absent state asks Windows Installer to remove the
            // whole product.
            return MsiConfigureProduct(productCode, INSTALLLEVEL_DEFAULT, INSTALLSTATE_ABSENT);
        }

        public static bool IsProductInstalled(string productCode)
        {
            // Only the fully installed state counts, so an advertised product reads as not
            // installed.
            return MsiQueryProductState(productCode) == INSTALLSTATE_DEFAULT;
        }

        /// <summary>A property of an installed product, or null when the product is unknown.</summary>
        public static string GetProductInfo(string productCode, string property)
        {
            // Length is counted in characters without the terminating null, so the buffer gets one
            // extra character for it.
            int length = 256;
            var value = new StringBuilder(length + 1);
            uint result = MsiGetProductInfo(productCode, property, value, ref length);
            // ERROR_MORE_DATA sets length to the needed size without the null. Example: a
            // 300-character value fails on the first call, then is retried with length 301 and a
            // 302-character buffer.
            if (result == ERROR_MORE_DATA)
            {
                length++;
                value = new StringBuilder(length + 1);
                result = MsiGetProductInfo(productCode, property, value, ref length);
            }
            // Any other result, such as an unknown product or property, gives null rather than an
            // exception.
            return result == ERROR_SUCCESS ? value.ToString() : null;
        }

        public class InstalledProduct
        {
            public string ProductCode { get; set; }
            public string ProductName { get; set; }
            public string Version { get; set; }
        }

        /// <summary>Every installed product with its name and version.</summary>
        public static List<InstalledProduct> GetInstalledProducts()
        {
            var products = new List<InstalledProduct>();
            // Product codes are 38-character GUID strings, so a capacity of 40 leaves room for the
            // null; the same builder is reused for every index.
            var code = new StringBuilder(40);
            // Indexes must run from 0 upward without gaps, and the loop ends on the first
            // non-success result, whether that is the end of the list or an error.
            for (int index = 0; MsiEnumProducts(index, code) == ERROR_SUCCESS; index++)
            {
                string productCode = code.ToString();
                // ProductName and Version are null for a product whose property lookup fails.
                products.Add(new InstalledProduct
                {
                    ProductCode = productCode,
                    ProductName = GetProductInfo(productCode, "ProductName"),
                    Version = GetProductInfo(productCode, "VersionString")
                });
            }
            return products;
        }
    }
}
