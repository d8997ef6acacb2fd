/*
 * Sends error and info text to the WiX bootstrapper's log through Bootstrapper.Current. When no
 * bootstrapper is current, messages are dropped without any error.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace TaskCentre_Installer_Console.Helpers
{
    internal class Logger
    {
        private static object _locker = new object();
        public static void LogError(Exception ex)
        {
            // ex.ToString includes the exception type, message, inner exceptions and stack trace.
            LogError(ex.ToString());
        }

        public static void LogError(string message)
        {
            if (Bootstrapper.Current != null)
            {
                Bootstrapper.Current.Log(LogLevel.Error, message);
            }
        }

        public static void LogInfo(string info)
        {
            if (Bootstrapper.Current != null)
            {
                Bootstrapper.Current.Log(LogLevel.Standard, info);
            }
        }

        /// <summary>
        /// Logs info only to file
        /// </summary>
        /// <param name="info"></param>
        public static void LogInfoFileOnly(string info)
        {
            // Uses the same Standard-level Bootstrapper log call as LogInfo.
            if (Bootstrapper.Current != null)
            {
                Bootstrapper.Current.Log(LogLevel.Standard, info);
            }
        }
    }
}
