/*
 * Compares the versions of .dll and .exe files on disk against the versions recorded in each
 * installed package's cached MSI. Each package id maps to a product code from the manifest's
 * WixPackageProperties, and the product code maps to the local MSI through ProductInstallation.
 * That MSI's File table is read through one View, and each file's version under
 * InstallationHelper.InstallationPath is checked against its matching rows. A mismatch in any
 * package makes the whole check fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Deployment.WindowsInstaller.Package;
using Installers = TaskCentre_Installer_Console;

namespace TaskCentre_Installer_Console.Helpers
{
    public class InstallationFilesValidator
    {
        private const string TASKCENTRE = @"taskcentre";

        /// <summary>
        /// Validates if all dll and exe files in installed packages are correct (diffrent versions)
        /// </summary>
        public bool AreInstallationFilesValid()
        {
            // Starts as true, so having no installed packages, or none with a cached MSI, counts
            // as valid.
            bool result = true;
            foreach (var packageInfo in InstallationData.PackageInfo)
            {
                if (InstallationData.IsInstalled(packageInfo.PackageId))
                {
                    var msiPath = GetMSIPath(packageInfo.PackageId);
                    if (msiPath == null)
                    {
                        continue;
                    }
                    
                    result = IsPacakgeInstallationValid(msiPath);
                    if (!result)
                    {
                        return false;
                    }
                }
            }
            return result;
        }

        private bool IsPacakgeInstallationValid(string path)
        {
            // The package is opened read-only, and both the package and the view are disposed when
            // each call ends.
            using (var installPackage = new InstallPackage(path, DatabaseOpenMode.ReadOnly))
            {
                //it builds file model don't use the file model just access it
                using (View view = installPackage.OpenView(installPackage.Tables["File"].SqlSelectString))
                {
                    // The view must be executed before GetRelatedMSIFile can enumerate its
                    // records.
                    view.Execute();
                    
                    // The extension match is case-sensitive, so names ending in ".DLL" or ".EXE"
                    // are not checked.
                    var files = installPackage.Files.Where(f => Path.GetExtension(f.Value.TargetName) == ".dll" || Path.GetExtension(f.Value.TargetName) == ".exe");
                    foreach (var file in files)
                    {
                        var installedFileVersion = GetInstalledFileVersion(file.Value);
                        var msiFileVersions = GetMSIFileVersion(view, file.Value);

                        Helpers.Logger.LogInfo(string.Format("File: {0}, File Version={1}", file.Value.TargetName, installedFileVersion.ToString()));

                        // A file with no version in the File table is skipped. Otherwise the rules
                        // in AreDiffrentVersions decide whether it counts as a mismatch.
                        if (msiFileVersions.Count > 0 && AreDiffrentVersions(msiFileVersions, installedFileVersion))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }

        internal bool AreDiffrentVersions(List<Version> versions, Version installedFileVersion)
        {
            bool result = false;
            foreach (var item in versions)
            {
                if (item != installedFileVersion && installedFileVersion.Major != 0 && item.Major != 0)
                {
                    result = true;
                }
                else
                {
                    return false;
                }
            }
            return result;
        }

        private List<Version> GetMSIFileVersion(View view, InstallPath path)
        {
            List<Version> versions = new List<Version>();

            var records = GetRelatedMSIFile(view, path);
            if (records.Count > 0)
            {
                foreach (Record record in records)
                {
                    var versionString = record.GetString("Version");
                    if (!string.IsNullOrEmpty(versionString))
                    {
                        // Version.Parse throws for text it cannot read, and nothing in this class
                        // catches the exception, so such a value ends the validation with that
                        // exception.
                        versions.Add(Version.Parse(versionString));
                    }
                }
            }
            return versions;
        }

        private List<Record> GetRelatedMSIFile(View view, InstallPath installPath)
        {
            List<Record> result = new List<Record>();
            foreach (Record record in view)
            {
                var name = record["FileName"].ToString();
                if (!string.IsNullOrEmpty(name))
                {
                    name = GetProperName(name);
                    if (name.ToLowerInvariant() == installPath.TargetName.ToLowerInvariant())
                    {
                        result.Add(record);
                    }
                }
            }
            // Enumerating the view consumes its results. Executing it again here lets the next
            // file's lookup read every row from the start.
            view.Execute();
            return result;
        }

        /// <summary>
        /// The MSI FileName column may hold "short|long", and the part after the bar is the long
        /// name. Example: "TCCONF~1.EXE|TCConfig.exe" gives "TCConfig.exe". A name without a bar is
        /// returned unchanged.
        /// </summary>
        private string GetProperName(string fileName)
        {
            int ix = fileName.IndexOf("|");
            if (ix > -1)
            {
                return fileName.Substring(ix + 1);
            }
            return fileName;
        }

        /// <summary>
        /// Turns a file's MSI directory into a path relative to the installation folder, based on
        /// the target name of its parent directory.
        /// </summary>
        private Version GetInstalledFileVersion(InstallPath installPath)
        {
            //filter path
            if (installPath.ParentPath.TargetName.ToLowerInvariant() == TASKCENTRE)
            {
                return GetFileVersionAtPath(installPath.TargetName);
            }
            else if (installPath.ParentPath.TargetName.ToLowerInvariant().StartsWith(TASKCENTRE))
            {
                // For a parent named "taskcentre" plus one separator character and a suffix, the
                // suffix after 11 characters is used as the folder of the file. For example,
                // "taskcentre\bin" gives "bin" combined with the file name.
                var startIndex = TASKCENTRE.Length + 1;
                var difference = installPath.ParentPath.TargetName.Substring(startIndex);
                return GetFileVersionAtPath(Path.Combine(difference, installPath.TargetName));
            }
            else
            {
                // Parents whose names do not start with "taskcentre" also resolve to the
                // installation root.
                return GetFileVersionAtPath(installPath.TargetName);
            }
        }

        private Version GetFileVersionAtPath(string relativePath)
        {
            var notFoundVersion = new Version(0, 0, 0, 0);
            var full = Path.Combine(InstallationHelper.InstallationPath, relativePath);
            if (File.Exists(full))
            {
                var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(full).FileVersion;
                if (!string.IsNullOrEmpty(fileVersion))
                {
                    return Version.Parse(fileVersion);
                }
            }
            return notFoundVersion;
        }

        private string GetMSIPath(string packagedId)
        {
            string productCode = GetProductCode(packagedId);
            return GetMSIPathInternal(productCode);
        }

        private string GetMSIPathInternal(string productCode)
        {
            if (!string.IsNullOrEmpty(productCode))
            {
                ProductInstallation productInstallation = new ProductInstallation(productCode);
                // LocalPackage is the path of Windows Installer's cached copy of the product's
                // MSI.
                return productInstallation.LocalPackage;
            }
            return null;
        }

        private string GetProductCode(string packagedId)
        {
            var query = from elem in InstallationHelper.ApplicationData.Elements(InstallationHelper.ManifestNamespace + "WixPackageProperties")
                        where elem.Attribute("Package").Value == packagedId
                        select elem.Attribute("ProductCode");
            // SingleOrDefault throws when the manifest lists the package more than once. It gives
            // null when the package is absent, which makes GetMSIPath return null and the package
            // be skipped.
            var findings = query.SingleOrDefault();

            if (findings != null)
            {
                return findings.Value;
            }
            return null;
        }
    }
}
