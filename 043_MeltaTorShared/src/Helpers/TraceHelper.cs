/*
 * Writes timestamped, level-tagged lines to the .NET trace listeners under the category TCConfig;
 * the four public methods differ only in the level tag.
 */
using System;
using System.Diagnostics;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>Writes the Configurator's trace through System.Diagnostics.Trace.</summary>
    public static class TraceHelper
    {
        public static void Debug(string message)
        {
            write("DEBUG", message);
        }

        public static void Information(string message)
        {
            write("INFO", message);
        }

        public static void Warning(string message)
        {
            write("WARNING", message);
        }

        public static void Error(string message)
        {
            write("ERROR", message);
        }

        private static void write(string level, string message)
        {
            // Uses local time. For example, Warning("x") at 14:03:07.125 writes "14:03:07.125
            // [WARNING] x" with category TCConfig.
            Trace.WriteLine($"{DateTime.Now:HH:mm:ss.fff} [{level}] {message}", "TCConfig");
        }
    }
}
