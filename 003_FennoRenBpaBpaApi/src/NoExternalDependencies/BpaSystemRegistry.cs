/*
 * Reads a string value from a fixed key under HKEY_LOCAL_MACHINE, returning null when the key or
 * value is missing or is not a string.
 */
using Microsoft.Win32;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class BpaSystemRegistry : IBpaSystemRegistry
    {
        private const string subKey = @"SOFTWARE\Allador Software\TaskCentre";
        public string GetStringValue(string valueName)
        {
            using ( var key = Registry.LocalMachine.OpenSubKey(subKey) )
            {
                return key?.GetValue(valueName) as string;
            }
        }
    }
}
