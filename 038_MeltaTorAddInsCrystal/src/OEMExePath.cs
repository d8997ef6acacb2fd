/*
 * Reads the OEMEXEPath value from a key under HKEY_LOCAL_MACHINE, returning null when the key is
 * absent.
 */
using Microsoft.Win32;

namespace MeltaTor.AddIns.Crystal
{
    internal static class OEMExePath
    {
        public static string Get()
        {
            using (var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Allador Software\TaskCentre\"))
            {
                if (registryKey == null) return null;
                return registryKey.GetValue("OEMEXEPath").ToString();
            }
        }
    }
}
