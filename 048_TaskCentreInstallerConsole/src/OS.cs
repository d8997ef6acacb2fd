/*
 * Answers whether Windows is a server edition by calling a native shell library function.
 */
using System.Runtime.InteropServices;

namespace TaskCentre_Installer_Console
{
    class OS
    {
        private const int OS_ANYSERVER = 29;

        /// <summary>
        /// The function is bound by its export ordinal, not by name.
        /// </summary>
        [DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")] 
        private static extern bool IsOS(int os);

        public static bool IsWindowsServer()
        {
            return IsOS(OS_ANYSERVER);
        }
    }
}
