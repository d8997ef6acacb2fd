/*
 * Holds vendor-specific branding and paths for the installer UI in the Instance singleton, filled
 * once by the static constructor. SetInsdefValues reads the product name, colours and bitmap paths
 * from insdef.dat in the setup folder and returns the OEM executable path. SetCompanyName then
 * opens that path to get the company, licence file, install directory and shortcut name for the
 * edition chosen by decoding the current licence key. Each loader logs and swallows its failures,
 * so unreadable data leaves the constructor defaults in place. Program group folders are resolved
 * lazily through the same OEM edition lookup.
 */
using solvotor;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// Container for all oem specefic parameters
    /// </summary>
    public class OemData
    {
        /// <summary>
        /// Singleton access to the instance itselfe
        /// </summary>
        [XmlIgnore]
        public static OemData Instance { get; set; }
        /// <summary>
        /// Instance is assigned before either loader runs because both write through
        /// OemData.Instance, and code they reach, such as SetupFolder falling back to
        /// InstallationPath, reads it too. If an exception still escapes, a fresh default instance
        /// replaces the partly filled one.
        /// </summary>
        static OemData()
        {
            try
            {
              Instance = new OemData();
              SetCompanyName(SetInsdefValues());
             }
             catch (Exception ex)
              {
               Logger.LogError(ex);
               Instance = new OemData();
              }
        }


        /// <summary>
        /// If opening the OEM data or resolving the edition fails, the install directory falls back
        /// to the expanded [PROGRAMFILES]\ProductName path. Properties already set before the
        /// failure keep their new values.
        /// </summary>
        public static void SetCompanyName(string oemExePath)
        {
            try
            {
                using (OEM theOEM = new OEM(oemExePath))
                {
                    OemData.Instance.CompanyName = theOEM.CompanyName;
                    // Only the reserved output is used: it selects the edition whose licence file,
                    // install path and shortcut name are applied.
                    NativeMethods.DecodeLK(InstallationHelper.CurrentKey, out int keyType, out int OEMCode, out int reserved, out int evalCode);
                    OEM.Edition theEdition = theOEM.GetEdition(reserved);
                    // The English licence file is chosen regardless of Lang.
                    Instance._licenseFile = theEdition.GetLicenseFileLang("ENG");
                    Instance.InstallDirectory = ExpandInstallDir(theEdition.DefaultInstallPath);
                    Instance.ShortcutName = theEdition.ShortcutName;

                    if (!string.IsNullOrEmpty(theEdition.WebPortalName))
                        OemData.Instance.MyTaskCentreName = theEdition.WebPortalName;
                }
            }
            catch (Exception ex)
            {                
                Logger.LogError(ex);                
                Instance.InstallDirectory = ExpandInstallDir($@"[PROGRAMFILES]\{Instance.ProductName}");
            }
        }

        public static string SetInsdefValues()
        {            
            string oemExePath = null;
            try
            {
                // insdef.dat must be in SetupFolder. If it cannot be opened, the failure is logged
                // and null is returned, leaving the defaults.
                using (InsDef theInsDef = new InsDef(Path.Combine(InstallationHelper.SetupFolder, "insdef.dat")))
                {                    
                    oemExePath = theInsDef.OemExe;
                    OemData.Instance.ProductName = theInsDef.ProductName;
                    // ProductNameShort keeps the plain product name, while ProductName is
                    // overwritten with LongProductName when that read succeeds.
                    OemData.Instance.ProductNameShort = theInsDef.ProductName;
                    OemData.Instance.TextColor = GetColor(theInsDef.SetupHelpColor);
                    OemData.Instance.BorderColor = GetColor(theInsDef.SetupBorderColor);
                    OemData.Instance.BackgroundColor = GetColor(theInsDef.SetupBackgroundColor);
                    OemData.Instance.UnavailableColor = GetColor(theInsDef.SetupUnavailableColor);
                    OemData.Instance.HelpColor = GetColor(theInsDef.SetupHelpColor);
                    OemData.Instance.IconsBackColor = GetColor(theInsDef.SetupBorderColor);                    
                    OemData.Instance.AlternateIconsBackColor = GetColor(theInsDef.SetupIconsBackColor);                    
                    OemData.Instance.AlternateTextColor = GetColor(theInsDef.SetupTextColor);                  
                    OemData.Instance._bpaLogoPath = theInsDef.BmpBanner;
                    OemData.Instance._bpaRightGraphics = theInsDef.BmpLeft;

                    try
                    {
                        OemData.Instance.ProductName = theInsDef.LongProductName;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }

                    try
                    {
                        // A failure here is logged and leaves the values already read from
                        // insdef.dat untouched.
                        using (OEM theOEM = new OEM(oemExePath))
                        {
                            NativeMethods.DecodeLK(InstallationHelper.CurrentKey, out int keyType, out int OEMCode, out int reserved, out int evalCode);
                            OEM.Edition theEdition = theOEM.GetEdition(reserved);

                            if (!string.IsNullOrEmpty(theEdition.WebPortalName))
                                OemData.Instance.MyTaskCentreName = theEdition.WebPortalName;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                }
            }
            catch (Exception ex)
            {                
                Logger.LogError(ex);
            }
            return oemExePath;
        }

        /// <summary>
        /// Returns Program Group Folder name for the provided licence key OR an empty string if something is worng with the key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetProgramGroupFolder(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            // The key argument decides validity and the OEM code used to open the OEM data, while
            // the edition still comes from decoding InstallationHelper.CurrentKey.
            LicenceKey lk = new LicenceKey(key);
            if (lk.Valid)
            {
                // Calls SetInsdefValues again to get the OEM executable path, which also rewrites
                // the insdef-derived properties of Instance.
                string oemExePath = SetInsdefValues();
                try
                {
                    using (OEM theOEM = new OEM(oemExePath, lk.OEMCode))
                    {
                        NativeMethods.DecodeLK(InstallationHelper.CurrentKey, out int keyType, out int OEMCode, out int reserved, out int evalCode);
                        return theOEM.GetEdition(reserved).ProgramGroup;
                    }
                }
                catch (Exception ex)
                {                
                    Logger.LogError(ex);
                    return string.Empty;
                }
            }

            return string.Empty;
        }        

        /// <summary>
        /// These defaults apply whenever insdef.dat or the OEM data cannot be read; ProductCode and
        /// VendorCode both start at 1.
        /// </summary>
        public OemData()
        {
            ProductName = "Contoso TaskCentre";
            CompanyName = "Contoso";
            TempDirectory = @"C:\iwtemp";
            ProductCode = VendorCode = 1;
            Lang = "eng";        
        }

        public static string ExpandInstallDir(string pathToExpand)
        {
            // On a 64-bit OS the placeholder maps to the Program Files (x86) folder, otherwise to
            // Program Files. For example, "[PROGRAMFILES]\Contoso TaskCentre" becomes that folder
            // followed by \Contoso TaskCentre.
            Environment.SpecialFolder spFldr = Environment.SpecialFolder.ProgramFiles;
            if (Environment.Is64BitOperatingSystem)
                spFldr = Environment.SpecialFolder.ProgramFilesX86;
            return pathToExpand.Replace("[PROGRAMFILES]", Environment.GetFolderPath(spFldr));
        }

        public Color BackgroundColor { get; set; }
        public Color AlternateIconsBackColor { get; set; }
        public Color AlternateTextColor { get; set; }
        public Color IconsBackColor { get; set; }
        /// <summary>
        /// AlternateIconsColor and IconColor are read-only aliases of BackgroundColor and
        /// AlternateTextColor.
        /// </summary>
        public Color AlternateIconsColor => BackgroundColor;
        public Color IconColor => AlternateTextColor;
        public Color BorderColor { get; set; }
        public string CompanyName { get; set; }
        public Color HelpColor { get; set; }
        public string InstallDirectory { get; set; }
        public string TempDirectory { get; set; }
        public string ProductName { get; set; }
        public string ProductNameShort { get; set; }
        public string ShortcutName { get; set; }
        public string MyTaskCentreName { get; set; }
        public Color TextColor { get; set; }
        /// <summary>
        /// Exposes UnavailableColor as an HTML colour string through ColorTranslator, such as
        /// #FF0000 or a known colour name, and the setter parses the same formats.
        /// </summary>
        public string UnavailableColorAsArgb
        {
            get
            {
                return FormatColor(UnavailableColor);
            }

            set
            {
                UnavailableColor = GetColor(value);
            }
        }

        public Color UnavailableColor { get; set; }
        public int OEMCode
        {
            get
            {
                // Returns -1 for an empty key, and LicenceKey also yields -1 when DecodeLK rejects
                // the key.
                if (InstallationHelper.CurrentKey == string.Empty)
                    return -1;

                return new LicenceKey(InstallationHelper.CurrentKey).OEMCode;
            }
        }

        public int ProductCode { get; set; }
        public int VendorCode { get; set; }
        public string Lang { get; set; }
        private int EditionCode { get; set; }
        private int EvalCode { get; set; }
        private string _licenseFile;

        public string LicenseFile
        {
            get
            {
                return _licenseFile;
            }

            set
            {
                _licenseFile = value;
            }
        }

        private string _licenseText;
        public string LicenseText
        {
            get
            {
                // The file is read from disk on first access and then cached. This throws if no
                // licence file has been resolved or the file cannot be read.
                if (_licenseText == null)
                {
                    _licenseText = File.ReadAllText(_licenseFile);
                }

                return _licenseText;
            }                
        }

        private string _bpaLogoPath;
        private string _bpaRightGraphics;

        public Image BPALogo
        {
            get
            {
                // Each read loads a new Image from the file, which the caller should dispose, and
                // returns null when no banner path was set.
                Image image = null;
                if (!string.IsNullOrEmpty(_bpaLogoPath))
                {
                    image = Image.FromFile(_bpaLogoPath);
                }

                return image;
            }
        }

        public Image BPARightGraphics 
        {
            get
            {
                Image image = null;
                if (!string.IsNullOrEmpty(_bpaRightGraphics))
                {
                    image = Image.FromFile(_bpaRightGraphics);
                }

                return image;
            }
        }

        private string _programGroupFolder;
        private string _oldProgramGroupFolder;

        /// <summary>
        /// Returns ProgramGroupFolder based on registry key StorePath and current installed edition
        /// </summary>
        public string ProgramGroupFolder
        {
            get
            {
                // Only a non-empty value is cached. With no version present, or when the lookup
                // fails and returns empty, the next read tries again.
                if (!string.IsNullOrEmpty(_programGroupFolder))
                    return _programGroupFolder;

                if (!Helpers.CommonHelpers.IsAnyVersionPresent())
                    return "";

                if (string.IsNullOrEmpty(_programGroupFolder))
                {
                    _programGroupFolder = GetProgramGroupFolder(InstallationHelper.CurrentKey);
                }
                return _programGroupFolder;
            }
            set
            {
                _programGroupFolder = value;
            }
        }
        /// <summary>
        /// Program Group Folder for previousely installed version
        /// </summary>
        public string OldProgramGroupFolder
        {
            get
            {
                // This check runs on every read before the cache, so the result is empty whenever
                // no upgradable version is installed.
                if (!Helpers.CommonHelpers.IsUpgradableVersionInstalled())
                    return "";

                if (!string.IsNullOrEmpty(_oldProgramGroupFolder))
                    return _oldProgramGroupFolder;
                try
                {
                    // Opens the OEM data using OEMExePath from the registry and the OEM code of
                    // the current key. A failure caches an empty string, which the check above
                    // treats as not cached, so the lookup repeats on the next read.
                    using (OEM theOEM = new OEM(InstallationHelper.OemExePath, OEMCode))
                    {
                        NativeMethods.DecodeLK(InstallationHelper.CurrentKey, out int keyType, out int OEMCode, out int reserved, out int evalCode);
                        OEM.Edition theEdition = theOEM.GetEdition(reserved);
                        _oldProgramGroupFolder = theEdition.ProgramGroup;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    _oldProgramGroupFolder = "";
                }
                return _oldProgramGroupFolder;
            }
        }


        private static class NativeMethods
        {
            /// <summary>
            /// Because of Ansi marshalling with ThrowOnUnmappableChar, a key containing characters
            /// outside the ANSI code page throws instead of being silently mapped.
            /// </summary>
            [DllImport("iwinstall.dll", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            [return: MarshalAs(UnmanagedType.I4)]
            public static extern int DecodeLK(string key, out int keyType, out int OEMCode, out int reserved, out int evalCode);
        }

        private string FormatColor(Color color)
        {
            return System.Drawing.ColorTranslator.ToHtml(color);
        }

        /// <summary>
        /// FromHtml accepts #RRGGBB strings and known colour names and throws on text it cannot
        /// parse, which the callers' try blocks log.
        /// </summary>
        private static Color GetColor(string value)
        {
            return System.Drawing.ColorTranslator.FromHtml(value);
        }

        private class LicenceKey
        {
            public readonly bool Valid;
            public readonly int OEMCode;

            public LicenceKey(string key)
            {
                // Only a zero return from DecodeLK counts as valid, and an invalid key records OEM
                // code -1.
                Valid = NativeMethods.DecodeLK(key, out int keyType, out int OEMCode, out int reserved, out int evalCode) == 0;
                if (!Valid)
                {
                    this.OEMCode = -1;
                    return;
                }

                this.OEMCode = OEMCode;
            }
        }
    }
} 
