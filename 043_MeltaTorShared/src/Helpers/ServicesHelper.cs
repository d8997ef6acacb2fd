/*
 * Registers, reconfigures, starts, stops and removes the product's two Windows services: one runs
 * the server executable with no arguments, the other runs it with a /scheduler argument. Existence
 * checks, state checks and start/stop go through ServiceController. Creating, deleting, changing
 * display names and reading the registered command line run sc.exe through one runner that throws
 * on a nonzero exit code. The scheduler's command line records whether it serves the SQL or the
 * internal store, so changing the mode means deleting and recreating that service, and deletion
 * stops a running service first. Display names come from the OEM branding values, with fixed
 * fallbacks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// The product's core services (server and scheduler). They are queried, started and stopped
    /// through ServiceController, and created, reconfigured and deleted with the Service Control
    /// Manager's command line tool sc.exe.
    /// </summary>
    public static class ServicesHelper
    {
        /// <summary>
        /// Its member name is appended to the scheduler's command line, so the texts SQL and
        /// Internal become part of the registered command that StartOrCreateScheduler compares
        /// against.
        /// </summary>
        public enum SchedulerType
        {
            SQL,
            Internal
        }

        public const string TCServerServiceName = "iwtsksvr";
        public const string SchedulerServiceName = "iwtsksch";

        private const string ServerBinary = "iwtsksvr.exe";

        /// <summary>
        /// Limit for each wait on a start or stop; if the service has not reached the state by
        /// then, WaitForStatus throws a timeout exception instead of waiting forever.
        /// </summary>
        private static readonly TimeSpan ServiceTimeout = TimeSpan.FromSeconds(60);

        public static bool ServiceExists(string serviceName)
        {
            // Enumerates every installed service on each call and compares names ignoring case, so
            // IWTSKSVR matches as well.
            return ServiceController.GetServices().Any(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsServiceRunning(string serviceName)
        {
            // Checked first because reading Status of a service that is not installed throws
            // rather than returning a state.
            if (!ServiceExists(serviceName))
            {
                return false;
            }
            using (var service = new ServiceController(serviceName))
            {
                // Only Running counts; a service in StartPending or StopPending reports false.
                return service.Status == ServiceControllerStatus.Running;
            }
        }

        private static string serverDisplayName
        {
            get { return string.IsNullOrEmpty(OEMHelper.ProdNameServer) ? "Server" : OEMHelper.ProdNameServer; }
        }

        private static string schedulerDisplayName
        {
            get { return string.IsNullOrEmpty(OEMHelper.ScheduleAgentName) ? "Scheduler" : OEMHelper.ScheduleAgentName; }
        }

        /// <summary>The service's command line: the quoted server executable and its arguments.</summary>
        private static string commandLine(string arguments)
        {
            // The executable path is quoted so a folder with spaces stays one token, and the
            // arguments follow unquoted. For example, " /scheduler:SQL" gives
            // "<install>\iwtsksvr.exe" /scheduler:SQL. A null install path yields only the quoted
            // file name.
            return "\"" + Path.Combine(TaskCentreHelper.InstallPath ?? string.Empty, ServerBinary) + "\"" + arguments;
        }

        /// <summary>Runs sc.exe with the arguments and returns what it prints; a failure throws.</summary>
        private static string sc(params string[] arguments)
        {
            // Each argument is wrapped in quotes with its inner quotes escaped, so the already
            // quoted command line from commandLine is passed as one token.
            var info = new ProcessStartInfo("sc.exe", string.Join(" ", arguments.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(info))
            {
                // Output is read to the end before WaitForExit, so a full redirected pipe cannot
                // block the child while this thread waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    // The message names the verb and the service (the first two arguments, present
                    // in every call here), plus the exit code and sc.exe's own text.
                    throw new InvalidOperationException("sc.exe " + arguments[0] + " " + arguments[1] + " failed (" + process.ExitCode + "): " + output.Trim());
                }
                return output;
            }
        }

        private static void create(string name, string displayName, string binaryPath)
        {
            // The service is registered to start automatically; each "key=" and its value are
            // passed as separate tokens.
            sc("create", name, "binPath=", binaryPath, "DisplayName=", displayName, "start=", "auto");
        }

        private static void delete(string name)
        {
            // Stopped first so the removal does not act on a running service; stop returns without
            // doing anything when the service is not running.
            stop(name);
            sc("delete", name);
        }

        /// <summary>The command line the service is registered with (BINARY_PATH_NAME).</summary>
        private static string binaryPath(string name)
        {
            // Keeps the first line of the sc qc output that starts with BINARY_PATH_NAME, and
            // First throws if there is none. Splitting on '\n' leaves a trailing '\r', which the
            // Trim calls remove.
            string line = sc("qc", name).Split('\n').First(l => l.Trim().StartsWith("BINARY_PATH_NAME"));
            // Takes everything after the first colon, which follows the key name, so a
            // drive-letter colon inside the path stays in the result.
            return line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private static void start(string name)
        {
            using (var service = new ServiceController(name))
            {
                // Starting a service that is already running would throw, so that case is skipped.
                // The service must already exist, because this method does not check.
                if (service.Status != ServiceControllerStatus.Running)
                {
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, ServiceTimeout);
                }
            }
        }

        public static void CreateServer()
        {
            // An existing server keeps its registration; only a missing one is created, with no
            // arguments.
            if (!ServiceExists(TCServerServiceName))
            {
                create(TCServerServiceName, serverDisplayName, commandLine(string.Empty));
            }
        }

        public static void CreateScheduler(SchedulerType type)
        {
            // The scheduler is always recreated rather than reconfigured: an existing one is
            // stopped and deleted so the new command line carries the requested type.
            if (ServiceExists(SchedulerServiceName))
            {
                delete(SchedulerServiceName);
            }
            create(SchedulerServiceName, schedulerDisplayName, commandLine(" /scheduler:" + type));
        }

        public static void CreateCoreServices()
        {
            CreateServer();
            if (!ServiceExists(SchedulerServiceName))
            {
                // Only a missing scheduler is created here. Its type follows the store mode, and
                // both Unknown and Internal map to the internal scheduler; an existing scheduler
                // keeps its registered type.
                CreateScheduler(StoreHelper.GetStoreMode() == Classes.StoreMode.SQL ? SchedulerType.SQL : SchedulerType.Internal);
            }
        }

        public static void DeleteCoreServices()
        {
            // The scheduler is removed before the server, and each is skipped when it is not
            // installed.
            foreach (string name in new[] { SchedulerServiceName, TCServerServiceName })
            {
                if (ServiceExists(name))
                {
                    delete(name);
                }
            }
        }

        public static bool CoreServicesExists()
        {
            return ServiceExists(TCServerServiceName) && ServiceExists(SchedulerServiceName);
        }

        public static bool CoreServicesStarted()
        {
            return IsServiceRunning(TCServerServiceName) && IsServiceRunning(SchedulerServiceName);
        }

        public static void StartOrCreateServer()
        {
            // Makes sure the service exists before start, which does not check existence itself.
            CreateServer();
            start(TCServerServiceName);
        }

        /// <summary>A scheduler registered for the other kind of store is created anew.</summary>
        public static void StartOrCreateScheduler(SchedulerType type)
        {
            // Example: a scheduler registered with /scheduler:Internal and asked for SQL fails the
            // suffix check, so it is deleted and recreated before starting. A matching suffix
            // starts the existing service unchanged.
            if (!ServiceExists(SchedulerServiceName) || !binaryPath(SchedulerServiceName).EndsWith(" /scheduler:" + type))
            {
                CreateScheduler(type);
            }
            start(SchedulerServiceName);
        }

        /// <summary>Stops the server; false when it was not running.</summary>
        public static bool StopServer()
        {
            return stop(TCServerServiceName);
        }

        public static bool StopScheduler()
        {
            return stop(SchedulerServiceName);
        }

        public static void UpdateCoreServicesDisplayName()
        {
            if (ServiceExists(TCServerServiceName))
            {
                // Only the display name changes; the command line and start type stay as
                // registered.
                sc("config", TCServerServiceName, "DisplayName=", serverDisplayName);
            }
            if (ServiceExists(SchedulerServiceName))
            {
                sc("config", SchedulerServiceName, "DisplayName=", schedulerDisplayName);
            }
        }

        private static bool stop(string name)
        {
            // Covers both a missing service and a stopped one, and each gives false.
            if (!IsServiceRunning(name))
            {
                return false;
            }
            using (var service = new ServiceController(name))
            {
                service.Stop();
                // Blocks until Stopped or the 60-second limit. Past the limit a timeout exception
                // propagates and true is never returned.
                service.WaitForStatus(ServiceControllerStatus.Stopped, ServiceTimeout);
            }
            return true;
        }
    }
}
