/*
 * Resolves module paths from the directory of the executable registered in the local machine
 * registry. Each property reads the registry again, and a missing key or value throws.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace MeltaTor.AddIns.ClientAddIn
{
    public class RegPathProvider : IPathProvider
    {
        /// <summary>
        /// Reads the OEMEXEPath value; the key is opened read-only and disposed after use.
        /// </summary>
        private static string OEMExePath
        {
            get
            {
                var oemKey = @"SOFTWARE\Allador Software\TaskCentre\";

                using (var keyOem = Registry.LocalMachine.OpenSubKey(oemKey))
                {
                    if (keyOem == null)
                    {
                        throw new Exception("no registry key found: " + oemKey);
                    }

                    var oemValue = keyOem.GetValue("OEMEXEPath");

                    if (oemValue == null)
                    {
                        throw new Exception("no OEMExePath registry value found");
                    }

                    // The value is returned through ToString, whatever registry type it has.
                    return oemValue.ToString();
                }
            }
        }

        private static string getModulePath(string moduleName)
        {
            var oemExePath = OEMExePath;

            // An empty value would leave no directory to combine with, so it is rejected with the
            // module name in the message.
            if (string.IsNullOrEmpty(oemExePath))
            {
                throw new Exception("cannot get module " + moduleName + " path because of an empty OEMExePath");
            }

            return CombinePaths(oemExePath, moduleName);
        }

        public static string CombinePaths(string oemExePath, string moduleName)
        {
            // Keeps everything before the last path separator, e.g. "C:\App\x.exe" with
            // "iwntypen.dll" gives "C:\App\iwntypen.dll"; with no separator, Substring throws.
            return Path.Combine(oemExePath.Substring(0, oemExePath.LastIndexOfAny(new[] { '\\', '/' })), moduleName);
        }

        /// <summary>
        /// Same executable name that Storage uses as its IndicatorFile.
        /// </summary>
        public string ClientPath
        {
            get
            {
                return getModulePath("iwtskcntr.exe");
            }
        }

        public string IwntypenPath
        {
            get
            {
                return getModulePath("iwntypen.dll");
            }
        }

        public string RegToolPath
        {
            get
            {
                return getModulePath("regtool.exe");
            }
        }
    }
}
