/*
 * Static access point for installation paths, the bundle manifest and the previous licence key.
 * Paths come from registry values under RegPath or fall back to OemData defaults. They stay cached
 * in static fields until a setter overrides them, so Init must run before the first read if
 * another registry path is wanted. ApplicationData re-reads BootstrapperApplicationData.xml next
 * to the assembly on every access, and BundleID is derived from it.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// Utility class for manipulating installation related data
    /// </summary>
    public class InstallationHelper
    {
        /// <summary>
        /// Holds the last manifest text read successfully, so a later failed read reuses it.
        /// </summary>
        private static string _applicationData;
        private static string _installationPath;
        private static string _setupFolder;
        private static string _tempPath;

        /// <summary>
        /// Native export that returns the previous licence key as a BSTR. Because PreserveSig is
        /// false, a failing HRESULT becomes an exception, which CurrentKey catches.
        /// </summary>
        [DllImport("iwinstall.dll", EntryPoint = "GetPrevLicenseKey2",
        CharSet = CharSet.Unicode,
        CallingConvention = CallingConvention.Cdecl,
        PreserveSig = false)]
        internal static extern void GetPrevLicenseKey2([MarshalAs(UnmanagedType.BStr)]out string key);

        public static XNamespace ManifestNamespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
        private static string RegPath = @"HKEY_LOCAL_MACHINE\Software\Allador Software\TaskCentre";
        private static string DEFAULT_BACKUP_PATH = @"C:\iwdb_Backup";

        public static void Init(string regPath)
        {
            RegPath = regPath;
        }

        private static string GetBundleId()
        {
            // First throws InvalidOperationException when the manifest has no WixBundleProperties
            // element, including when ApplicationData returns its empty fallback root.
            return ApplicationData.Elements(ManifestNamespace + "WixBundleProperties")
                              .Select(elem => elem.Attribute("Id").Value)
                              .First();
        }

        /// <summary>
        /// Gets the id of the installation package bundle
        /// </summary>
        public static string BundleID => GetBundleId();

        private static string GetInstallationPath()
        {
            string oemExePath = GetRegistryOrDefault("OEMExePath", "");

            // A stored OEMExePath wins and its directory is used; otherwise the OEM default
            // install directory applies.
            return string.IsNullOrEmpty(oemExePath) ? OemData.Instance.InstallDirectory : Path.GetDirectoryName(oemExePath);
        }

        private static string GetTempPath()
        {
            string tempPath = GetRegistryOrDefault("TempPath", string.Empty);

            if (string.IsNullOrEmpty(tempPath))
                tempPath = OemData.Instance.TempDirectory;

            return tempPath;
        }

        public static string GetRegistryOrDefault(string registryValue, string defaultValue)
        {
            // Registry.GetValue returns null, not the default, when the key itself is missing,
            // which is why null is mapped back to defaultValue.
            var result = (string)Registry.GetValue(RegPath, registryValue, defaultValue);

            return (result == null) ? defaultValue : result;
        }

        public static XElement ApplicationData
        {
            get
            {
                try
                {
                    // Read failures are ignored, so the previous text, or nothing, is used.
                    using (var file = new StreamReader(Path.Combine(Path.GetDirectoryName(typeof(InstallationHelper).Assembly.Location), "BootstrapperApplicationData.xml")))
                    {
                        _applicationData = file.ReadToEnd();
                    }
                }
                catch
                {
                    // ignored
                }

                try
                {
                    // A missing or unparsable file yields an empty BootstrapperApplicationData
                    // root instead of an exception, so element queries on it simply return
                    // nothing.
                    return string.IsNullOrEmpty(_applicationData) ?
                        new XElement(ManifestNamespace + "BootstrapperApplicationData") :
                        XDocument.Parse(_applicationData).Element(ManifestNamespace + "BootstrapperApplicationData");
                }
                catch
                {
                    return new XElement(ManifestNamespace + "BootstrapperApplicationData");
                }
            }
        }

        /// <summary>
        /// Gets or sets the path to where the installable files should be placed
        /// </summary>
        public static string InstallationPath
        {
            get
            {
                // The value is computed once and cached, but an empty result is recomputed on the
                // next read.
                if (string.IsNullOrEmpty(_installationPath))
                {
                    _installationPath = GetInstallationPath();
                    return _installationPath;
                }
                else
                {
                    return _installationPath;
                }
            }

            set
            {
                _installationPath = value;
            }
        }

        /// <summary>
        /// Gets the path from where the installable files are deployed
        /// </summary>
        public static string SetupFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_setupFolder))
                {
                    // Uses the folder the bundle was first launched from, falling back to the
                    // installation path when that folder no longer exists. Bootstrapper.Current
                    // must already be set.
                    _setupFolder = Path.GetDirectoryName(Bootstrapper.Current.GetStringVariable("WixBundleOriginalSource"));

                    if (!Directory.Exists(_setupFolder))
                    {
                        _setupFolder = GetInstallationPath();
                    }
                }

                return _setupFolder;
            }

            set
            {
                _setupFolder = value;
            }
        }

        public static string TempPath
        {
            get
            {
                if (string.IsNullOrEmpty(_tempPath))
                {
                    _tempPath = GetTempPath();
                }

                return _tempPath;
            }

            set
            {
                _tempPath = value;
            }
        }

        public static string CurrentBundlePath => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public static string BackupPath
        {
            get
            {
               var storePath = (string)Registry.GetValue(RegPath, "StorePath", string.Empty);
               if (string.IsNullOrEmpty(storePath))
                  return DEFAULT_BACKUP_PATH;

               // Appends Backup to StorePath with no separator, and while that folder exists it
               // appends the next counter to the already-extended name. For StorePath D:\Store\ it
               // tries D:\Store\Backup, then D:\Store\Backup1, then D:\Store\Backup12, and returns
               // the first one that does not exist.
               var destPath = storePath + "Backup";
               int number = 0;
               bool success = true;

               while(success)
               {
                  if (Directory.Exists(destPath))
                  {
                    number++;
                    destPath += number.ToString();
                  }
                  else
                    success = false;   
               }
               return destPath;
               }
        }

        private static string _currentKey = null;
        public static string CurrentKey
        {
            get
            {
                // An empty key is retried on every read, so a failing native call is repeated each
                // time.
                if (String.IsNullOrEmpty(_currentKey))
                {
                    try
                    {
                        GetPrevLicenseKey2(out _currentKey);
                    }
                    catch
                    {
                        _currentKey = string.Empty;
                    }
                }
                return _currentKey;
            }
        }

        public static string OemExePath => GetRegistryOrDefault("OEMExePath", "");
    }
}
