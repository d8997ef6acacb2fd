/*
 * Writes text lines to standard output for command-line runs. The constructor opens an
 * auto-flushing writer on the stdout stream and attaches the process to its parent's console.
 * WriteLine then sends each line both through that writer and through Console.WriteLine.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace TaskCentre_Installer_Console.Helpers
{
    /// <summary>
    /// Use it when we need to use command line Installer Console
    /// </summary>
    class ConsoleLogger
    {
        private StreamWriter _stdOutWriter;
        const int ATTACH_PARENT_PROCESS = -1;
        
        public ConsoleLogger()
        {
            var stdout = Console.OpenStandardOutput();
            _stdOutWriter = new StreamWriter(stdout);

            // AutoFlush pushes each line out at once, since nothing in this class ever flushes or
            // closes the writer.
            _stdOutWriter.AutoFlush = true;

            // ATTACH_PARENT_PROCESS (-1) asks Windows for the console of the process that started
            // this one. On failure, the last Win32 error is turned into exception text and written
            // to the file log only.
            if (!AttachConsole(ATTACH_PARENT_PROCESS))
            {
                Logger.LogInfoFileOnly(Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()).ToString());
            }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool AttachConsole(int dwProcessId);

        public void WriteLine(string line)
        {
            _stdOutWriter.WriteLine(line);
            Console.WriteLine(line);
        }
    }
}
