/*
 * Entry point: sets up WinForms rendering, may block until a debugger attaches, then runs a
 * Configurator with the command-line arguments and disposes it. Any exception that escapes is
 * shown as its full text in a message box. TraceTimingStdOut writes timing lines to standard
 * output: the first call prints the clock time, and later calls print the time since the previous
 * call and the total seconds since the first call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MeltaTor.HostApp.Internals;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Enums;
using Microsoft.Win32;
using MeltaTor.HostApp.Internals.WinForms;

namespace MeltaTor.HostApp
{
    static class Program
    {
        [STAThread]
        static void Main()
        {            
            try
            {
                TraceTimingStdOut("Main1");
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // Runs before the Configurator exists, so an attached debugger sees all of its
                // startup.
                waitForDebuggerIfRequired();

                TraceTimingStdOut("Main2");
                using (var configurator = new Configurator())
                {
                    TraceTimingStdOut("Main3");
                    // GetCommandLineArgs includes the executable path as its first element.
                    configurator.Run(Environment.GetCommandLineArgs());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        static void waitForDebuggerIfRequired()
        {
            // If this key cannot be opened, nothing waits, even when the marker file exists.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\");
            if (key != null)
            {
                try
                {
                    // Both markers are re-checked every 100 ms, and the loop ends once a debugger
                    // attaches or both markers are gone.
                    while ((key.GetValue("tcconfig_waitfordebugger") != null || System.IO.File.Exists(Assembly.GetEntryAssembly().Location + "_waitfordebugger")) && !Debugger.IsAttached)
                    {
                        Thread.Sleep(100);
                    }
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                    }
                }
            }
        }
        /// <summary>
        /// The zero DateTime means no timing call has happened yet.
        /// </summary>
        static DateTime _lastTime = new DateTime(0);
        static DateTime _startTime = new DateTime(0);
        public static void TraceTimingStdOut(string message)
        {
            // The lock keeps concurrent calls from mixing the shared timestamps. For example,
            // calls 250 ms apart print "00:00.250 (0.25)" on the second line.
            lock (typeof(Program))
            {
                var thisTime = DateTime.Now;
                string timeStr;
                if (_lastTime == new DateTime(0))
                {
                    _startTime = thisTime;
                    timeStr = $"Starttmie = {thisTime.Minute:00}:{thisTime.Second:00}.{thisTime.Millisecond:00}";
                }
                else
                {
                    var diffStart = thisTime - _startTime;
                    var diff = thisTime - _lastTime;
                    timeStr = $"{diff.Minutes:00}:{diff.Seconds:00}.{diff.Milliseconds:00} ({diffStart.TotalSeconds})";
                }
                Console.WriteLine("[TIMING]" + timeStr + " - " + message);
                _lastTime = thisTime;
            }
        }
    }
}
