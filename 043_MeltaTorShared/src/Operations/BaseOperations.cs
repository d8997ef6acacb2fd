/*
 * Fills the storage with facts about the machine: whether an indicator file exists under the
 * install path, and a set of Windows version and edition flags. IndicatorFile treats an unset file
 * name as present and rethrows file-system errors after tracing them. DetectWindowsVersion reads
 * the major and minor version, product type and service pack. It derives kernel-level flags from a
 * version clamped to 6.2 and named-release flags from the unclamped one. The IIS flows branch on
 * these flags.
 */
using System;
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.Shared.Operations
{
    public class BaseOperations : InternalOperationsBase<IBaseInfoStorage>
    {
        public BaseOperations(IBaseInfoStorage storage)
            : base(storage)
        {
        }

        [CoreDisplayDescriptionAttr(504, "<Checking if the indicator file exists>")]
        public void IndicatorFile()
        {
            // Starts false so that a thrown error leaves the file reported as absent.
            _storage.IndicatorFileExists = false;
            // A null or empty name counts as present: the flag becomes true without touching the
            // disk.
            if(!string.IsNullOrEmpty(_storage.IndicatorFile))
            {
                try
                {
                    // Path.Combine returns the second part unchanged when it is rooted, so an
                    // absolute IndicatorFile ignores InstallPath.
                    string indicatorFileFullPath = System.IO.Path.Combine(TaskCentreHelper.InstallPath, _storage.IndicatorFile);
                    _storage.IndicatorFileExists = System.IO.File.Exists(indicatorFileFullPath);
                    TraceHelper.Debug($"Checking IndicatorFile {indicatorFileFullPath} - {_storage.IndicatorFileExists} (Storage: {_storage.ToString()})");
                }
                catch (Exception exception)
                {
                    TraceHelper.Debug($"failed:{exception.ToString()}");
                    // A bare throw keeps the original stack trace.
                    throw;
                }
            }
            else
            {
                TraceHelper.Debug($"IndicatorFile is empty for storage {_storage}. Set IndicatorFileExists to TRUE");
                _storage.IndicatorFileExists = true;
            }
        }

        [CoreDisplayDescriptionAttr(511, "<Detecting Windows Version>")]
        public void DetectWindowsVersion()
        {
            // If detection throws, these defaults (0.0, Workstation, SP0) stay in place, and the
            // finally block sets every flag from them, all false, before the exception propagates.
            uint major = 0;
            uint minor = 0;
            var productType = WindowsProductType.Workstation;
            short servicePackMajor = 0;
            Version winver = new Version(0, 0);
            try
            {
                WindowsHelper.DetectWindowsVersion(out major, out minor, out productType, out servicePackMajor);
                winver = new Version((int)major, (int)minor);
                TraceHelper.Debug($"OS Detected: {major}.{minor} {productType.ToString()} SP{servicePackMajor}");
            }
            finally

            {
                uint detectedMajor = major;
                // treat Windows 8.1 and any future OS as Windows 8
                if (major > 6 || (major == 6 && minor > 2))
                {
                    // Clamping means kernel flags above 6.2 must read the detected major:
                    // IsWinKernel10OrGreater uses it, and Windows 10 otherwise reports as 6.2.
                    // Example: 10.0 becomes 6.2.
                    major = 6;
                    minor = 2;
                }
                _storage.IsWinKernel50OrGreater = major >= 5;
                // Example: 6.1 sets the 5.0, 5.1, 6.0 and 6.1 flags true and the 6.2 flag false.
                // Version 10.0, clamped to 6.2, sets all five true.
                _storage.IsWinKernel51OrGreater = major > 5 || (major >= 5 && minor >= 1);
                _storage.IsWinKernel60OrGreater = major >= 6;
                _storage.IsWinKernel61OrGreater = major > 6 || (major >= 6 && minor >= 1);
                _storage.IsWinKernel62OrGreater = major > 6 || (major >= 6 && minor >= 2);
                _storage.IsWinKernel10OrGreater = detectedMajor >= 10;

                // A server edition is any product type other than Workstation.
                _storage.IsWindows2008Svr = major == 6 && minor == 0 && productType != WindowsProductType.Workstation;
                _storage.IsWindows2008SvrSP264Bit = major == 6 && minor == 0 && servicePackMajor >= 2 && productType != WindowsProductType.Workstation && Environment.Is64BitOperatingSystem;
                _storage.IsWindows2008R2Svr = major == 6 && minor == 1 && productType != WindowsProductType.Workstation;
                // The 2003, 2000 and XP flags test only the version and service pack, not the
                // product type. Windows 2000 needs SP4, XP needs SP2 and 2003 needs SP1.
                _storage.IsWindows2003Svr = major == 5 && minor == 2 && servicePackMajor >= 1;
                _storage.IsWindows2000Svr = major == 5 && minor == 0 && servicePackMajor >= 4;
                _storage.IsWindows7 = major == 6 && minor == 1 && productType == WindowsProductType.Workstation;
                _storage.IsWindowsVista = major == 6 && minor == 0 && productType == WindowsProductType.Workstation;
                _storage.IsWindowsXP = major == 5 && minor == 1 && servicePackMajor >= 2;
                // The checks below read the unclamped detected version so that 8.1, 2012 R2, 10 and
                // 2016 stay distinguishable (the version RtlGetVersion reports does not depend on
                // the process manifest).
                _storage.IsWindows2016Svr = winver.Major == 10 && winver.Minor == 0 && productType != WindowsProductType.Workstation;
                // winver holds the version as detected, before clamping, or 0.0 if detection
                // threw. So a 6.2 Workstation reads as Windows 8, while 6.3 reads as 8.1.
                _storage.IsWindows2012Svr = winver.Major == 6 && winver.Minor == 2 && productType != WindowsProductType.Workstation;
                _storage.IsWindows2012R2Svr = winver.Major == 6 && winver.Minor == 3 && productType != WindowsProductType.Workstation;
                _storage.IsWindows10 = winver.Major == 10 && winver.Minor == 0 && productType == WindowsProductType.Workstation;
                _storage.IsWindows81 = winver.Major == 6 && winver.Minor == 3 && productType == WindowsProductType.Workstation;
                _storage.IsWindows81x64 = winver.Major == 6 && winver.Minor == 3 && productType == WindowsProductType.Workstation && Environment.Is64BitOperatingSystem;
                _storage.IsWindows8 = winver.Major == 6 && winver.Minor == 2 && productType == WindowsProductType.Workstation;
                // A Windows 2000 or 2003 match also makes this true, even with a Workstation
                // product type. Example: 10.0 with a non-Workstation type gives IsWindows2016Svr
                // and IsWindowsServer true and both 2012 flags false.
                _storage.IsWindowsServer = _storage.IsWindows2000Svr || _storage.IsWindows2003Svr || productType != WindowsProductType.Workstation;
                _storage.IsAboveWindows2000 = _storage.IsWinKernel51OrGreater;

            }
        }
    }
}
