/*
 * A trace listener that appends timestamped messages to a daily file, gated by a switch under
 * HKEY_LOCAL_MACHINE. Every write reads the registry again for both the switch and the target
 * directory, so changes take effect without a restart. Any exception during a write is swallowed,
 * so tracing failures never reach the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace BPAClientServices
{
    public class BpaClientTraceListener : TraceListener
    {
        private const string TempPath = "TempPath";
        private const string DefaultTempPath = @"C:\iwtemp";
        private const string EnableTraces = "EnableTraces";
        private const string REGISTRY_KEY = @"SOFTWARE\Allador Software\TaskCentre";

        public override void Write(string message)
        {
            try {
                if (ShouldWrite()) {
                    WriteFile(message);
                }
            }
            catch (Exception) {
                
            }
        }

        public override void WriteLine(string message)
        {
            // Delegates to Write, since Format already ends each entry with a newline.
            Write(message);
        }

        private void WriteFile(string message)
        {
            File.AppendAllText(GetPath(), Format(message));
        }

        private string GetPath()
        {
            using (var store = Registry.LocalMachine.OpenSubKey(REGISTRY_KEY)) {
                var tempPath = (string)store.GetValue(TempPath, DefaultTempPath);
                // The file is named by the current date in yyyyMMdd form, with no extension,
                // inside the configured directory or the default one.
                return Path.Combine(tempPath, DateTime.Now.ToString("yyyyMMdd"));
            }
        }

        private string Format(string message)
        {
            // hh gives a 12-hour hour with no AM/PM marker; the managed thread id is added to each
            // entry.
            return $"{DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss:fff")}:ThreadId:{Thread.CurrentThread.ManagedThreadId}, {message}" + Environment.NewLine;
        }

        private bool ShouldWrite()
        {
            using (var store = Registry.LocalMachine.OpenSubKey(REGISTRY_KEY)) {
                // A missing value falls back to 0, and only exactly 1 enables writing.
                var value = (int)store.GetValue(EnableTraces, 0);
                return value == 1;
            }
        }
    }
}
