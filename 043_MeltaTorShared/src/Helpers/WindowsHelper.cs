/*
 * Reads the true Windows version through the native RtlGetVersion, checks that paths are rooted
 * and well formed, and deletes folder trees after clearing the file attributes that block
 * deletion. Service checks are forwarded to ServicesHelper. The version struct is marshalled by
 * hand, so it must keep the native field order and sizes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using MeltaTor.Shared.Enums;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Windows facts and file/service chores the flows need.
    /// </summary>
    public static class WindowsHelper
    {
        /// <summary>
        /// The sequential Unicode layout mirrors the native extended version structure, and the
        /// 128-character inline buffer for szCSDVersion keeps the later fields at their native
        /// offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public uint dwMajorVersion;
            public uint dwMinorVersion;
            public uint dwBuildNumber;
            public uint dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        /// <summary>Real version numbers, whatever the process manifest says.</summary>
        [DllImport("ntdll.dll")]
        private static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);

        public static void DetectWindowsVersion(out uint major, out uint minor, out WindowsProductType productType, out short servicePackMajor)
        {
            var info = new OSVERSIONINFOEX();
            // The size must be set before the call so the function knows the extended fields, such
            // as service pack and product type, are present to be filled.
            info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            int status = RtlGetVersion(ref info);
            // A nonzero NTSTATUS means failure, and its code is shown in hex in the exception.
            if (status != 0)
            {
                throw new InvalidOperationException($"RtlGetVersion failed: 0x{status:X8}");
            }
            major = info.dwMajorVersion;
            minor = info.dwMinorVersion;
            // The raw product type byte is cast without a range check, so any value passes
            // through.
            productType = (WindowsProductType)info.wProductType;
            servicePackMajor = (short)info.wServicePackMajor;
        }

        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public static string LocalComputerName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>A rooted path without invalid characters.</summary>
        public static bool IsPathValid(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            // Rejects characters the platform lists as invalid before GetFullPath gets a chance to
            // throw on them.
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            try
            {
                // Rooted means starting at a drive or root: C:\data and \\server\share pass, while
                // data\logs fails. Any exception from GetFullPath counts as invalid.
                return Path.IsPathRooted(path) && !string.IsNullOrEmpty(Path.GetFullPath(path));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Deletes the folder with its content; a missing folder is not an error.</summary>
        public static void RemoveFolder(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }
            // A recursive Directory.Delete throws on read-only files, so their attributes are
            // cleared first.
            RemoveReadOnlyArchAttr(path);
            Directory.Delete(path, true);
        }

        /// <summary>Clears the read-only and archive attributes of every file under the folder.</summary>
        public static void RemoveReadOnlyArchAttr(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                FileAttributes attributes = File.GetAttributes(file);
                // Clears only those two bits, so ReadOnly|Archive|Hidden becomes Hidden; the
                // folders' own attributes are not changed.
                File.SetAttributes(file, attributes & ~(FileAttributes.ReadOnly | FileAttributes.Archive));
            }
        }

        /// <summary>
        /// Delegates to ServicesHelper, so the name comparison ignores case.
        /// </summary>
        public static bool ServiceExists(string serviceName)
        {
            return ServicesHelper.ServiceExists(serviceName);
        }

        public static bool IsServiceRunning(string serviceName)
        {
            return ServicesHelper.IsServiceRunning(serviceName);
        }
    }
}
