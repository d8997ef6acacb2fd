/*
 * Checks a product key through the native iwinstall.dll and, when it passes, copies the edition
 * details returned by the library into OemData.Instance. Validate calls ValidateKey once with each
 * flag value and accepts the key if either call does.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace TaskCentre_Installer_Console.Helpers
{
    internal class TCKeyValidator
    {
        [DllImport("iwinstall.dll", EntryPoint = "DecodeLK", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int DecodeLK(string key, out int keyType, out int OEMCode, out int editionCode, out int evalCode);

        [DllImport("iwinstall.dll", SetLastError = false, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int GetEditionInf([In, MarshalAs(UnmanagedType.I4)] int dwOEMCode, [In, MarshalAs(UnmanagedType.I4)] int dwReserved, [In] string lpszOEMEXE, [Out] StringBuilder lpszProdNameClient, [Out] StringBuilder lpszProdNameServer, [Out, MarshalAs(UnmanagedType.I4)] out int pdwOperatingSystems, [Out, MarshalAs(UnmanagedType.I4)] out int pbLocalIPOnly, [Out, MarshalAs(UnmanagedType.I4)] out int pdwMinPasswordLength, [Out, MarshalAs(UnmanagedType.I4)] out int pdwMaxProcessors, [Out] StringBuilder lpszURL, [Out] StringBuilder lpszReadMeFile, [Out] StringBuilder lpszLicenseFile, [Out] StringBuilder lpszCompanyName, [Out] StringBuilder lpszProgramGroup, [Out] StringBuilder lpszShortcutName, [Out] StringBuilder lpszInstallDir);

        /// <summary>
        /// Only keys of exactly this length reach the native decode; any other length returns false
        /// at once, and a null key throws.
        /// </summary>
        private readonly int OLD_KEY_LENGTH = 31;

        public bool Validate(string key)
        {
            return NewKeyValidator(key) ||
                   OldKeyValidator(key);
        }

        private bool NewKeyValidator(string key)
        {
            return ValidateKey(key, true);
        }

        private bool OldKeyValidator(string key)
        {
            return ValidateKey(key, false);
        }

        private bool ValidateKey(string key, bool isNewKeyFormat)
        {
            if (key.Length != OLD_KEY_LENGTH)
            {
                return false;
            }

            // A return of 0 is treated as a successful decode, and the key is accepted only if
            // type is also 0.
            var result = DecodeLK(key, out var type, out var oemCode, out var editionCode, out var evalCode);

            if (result == 0)
            {
                if (type != 0)
                {
                    return false;
                }

                // The directory returned by SetInsdefValues is passed to GetEditionInf as
                // lpszOEMEXE.
                string defaultDir = OemData.SetInsdefValues();
                // Each output buffer is created with a capacity of 1024 characters, and the
                // marshaler exposes that capacity to the native call for the text it writes.
                StringBuilder prodNameClient = new StringBuilder(1024);
                StringBuilder prodNameServer = new StringBuilder(1024);
                StringBuilder url = new StringBuilder(1024);
                StringBuilder readMe = new StringBuilder(1024);
                StringBuilder licenseFile = new StringBuilder(1024);
                StringBuilder companyName = new StringBuilder(1024);
                StringBuilder programGroup = new StringBuilder(1024);
                StringBuilder shortcutName = new StringBuilder(1024);
                StringBuilder installDir = new StringBuilder(1024);
                int pdwOperatingSystems = 0;
                int pbLocalIPOnly = 0;
                int pdwMinPasswordLength = 0;
                int pdwMaxProcessors = 0;

                var editionInfo = GetEditionInf(oemCode, editionCode, defaultDir, prodNameClient, prodNameServer, out pdwOperatingSystems, out pbLocalIPOnly, out pdwMinPasswordLength, out pdwMaxProcessors, url, readMe, licenseFile, companyName, programGroup, shortcutName, installDir);

                // A non-zero result rejects the key before OemData is changed.
                if (editionInfo != 0)
                {
                    return false;
                }

                OemData.Instance.ProgramGroupFolder = programGroup.ToString();
                OemData.Instance.CompanyName = companyName.ToString();
                OemData.Instance.InstallDirectory = OemData.ExpandInstallDir(installDir.ToString());
                OemData.Instance.LicenseFile = licenseFile.ToString();
                OemData.Instance.ShortcutName = shortcutName.ToString();

                // Runs again once the new OEM values are set; its return value is ignored here.
                OemData.SetInsdefValues();

                return true;
            }

            return false;
        }
    }
}
