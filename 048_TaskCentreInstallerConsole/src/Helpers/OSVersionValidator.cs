/*
 * Reads the Windows version through GetVersionEx to decide whether the OS meets the minimum. The
 * minimum is any version above 5.2, or 5.2 with a service-pack string ending in "2". On 5.2
 * systems it also queries WMI for update KB938397 to tell whether that update is still needed.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace TaskCentre_Installer_Console.Helpers
{
    class OSVersionValidator
    {
        private static string minimumSpVersion = "2";

        /// <summary>
        /// The field order and the fixed 128-character buffer mirror the Win32 OSVERSIONINFO layout
        /// that GetVersionEx fills.
        /// </summary>
        public struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        [DllImport("kernel32.Dll")]
        public static extern short GetVersionEx(ref OSVERSIONINFO o);

        /// <summary>
        /// Checks if os satisfies minimal requirements
        /// </summary>
        /// <returns></returns>
        public static bool IsValid()
        {
            OSVERSIONINFO os = new OSVERSIONINFO();
            // GetVersionEx requires the size field to be set to the structure's size before the
            // call.
            os.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
            GetVersionEx(ref os);

            //Windows 2003 or later Windows version is valid
            var minimalValidVersion = new Version(5, 2);
            var actualOSVersion = new Version(os.dwMajorVersion, os.dwMinorVersion);
            // Example: 6.1 is above 5.2 and returns true, while 5.1 falls through to false. If the
            // call leaves the fields at 0, the version is 0.0, which also returns false.
            if (actualOSVersion > minimalValidVersion)
            {
                return true;
            }
            else if (actualOSVersion == minimalValidVersion)
            {
                // The trimmed CSD text must end in "2": "Service Pack 2" passes, while "Service
                // Pack 1" or an empty string fails.
                if (!string.IsNullOrEmpty(os.szCSDVersion) && os.szCSDVersion.Trim().EndsWith(minimumSpVersion))
                {
                    //Windows 2003, Service Pack 2 or later is valid
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if OS is Windows Server 2003 and doesn't have KB938397 installed.
        /// KB938397 can be downloaded from: http://support.microsoft.com/kb/938397
        /// </summary>
        /// <returns></returns>
        public static bool RequiresKB938397()
        {
            // Only 5.2 systems can need the update, so WMI is queried only on those.
            if (!IsWindows2003())
            {
                return false;
            }

            if (HasKB938397Installed())
            {
                return false;
            }

            return true;
        }

        public static bool HasKB938397Installed()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_QuickFixEngineering WHERE HotFixID = \"KB938397\""))
            {
                using (ManagementObjectCollection data = searcher.Get())
                {
                    // Any matching Win32_QuickFixEngineering row counts as installed.
                    return data.Count > 0;
                }
            }
        }

        public static bool IsWindows2003()
        {
            OSVERSIONINFO os = new OSVERSIONINFO();
            os.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
            GetVersionEx(ref os);

            return os.dwMajorVersion == 5 && os.dwMinorVersion == 2;
        }
    }
}
