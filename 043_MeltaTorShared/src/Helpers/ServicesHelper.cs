using System.IO;
using StandIns;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// The product's core services (server and scheduler). Service control goes through the
    /// Service Control Manager stand-in (stubs/ServiceControl).
    /// </summary>
    public static class ServicesHelper
    {
        public enum SchedulerType
        {
            SQL,
            Internal
        }

        public const string TCServerServiceName = "iwtsksvr";
        public const string SchedulerServiceName = "iwtsksch";

        private const string ServerBinary = "iwtsksvr.exe";

        public static bool ServiceExists(string serviceName)
        {
            return ServiceControlStandIn.Exists(serviceName);
        }

        public static bool IsServiceRunning(string serviceName)
        {
            return ServiceControlStandIn.Exists(serviceName) && ServiceControlStandIn.GetState(serviceName) == ServiceControlStandIn.Running;
        }

        private static string serverDisplayName
        {
            get { return string.IsNullOrEmpty(OEMHelper.ProdNameServer) ? "Server" : OEMHelper.ProdNameServer; }
        }

        private static string schedulerDisplayName
        {
            get { return string.IsNullOrEmpty(OEMHelper.ScheduleAgentName) ? "Scheduler" : OEMHelper.ScheduleAgentName; }
        }

        private static string binary(string name)
        {
            return Path.Combine(TaskCentreHelper.InstallPath ?? string.Empty, name);
        }

        public static void CreateServer()
        {
            if (!ServiceExists(TCServerServiceName))
            {
                ServiceControlStandIn.Create(TCServerServiceName, serverDisplayName, binary(ServerBinary));
            }
        }

        public static void CreateScheduler(SchedulerType type)
        {
            if (ServiceExists(SchedulerServiceName))
            {
                ServiceControlStandIn.Delete(SchedulerServiceName);
            }
            ServiceControlStandIn.Create(SchedulerServiceName, schedulerDisplayName, binary(ServerBinary) + " /scheduler:" + type);
        }

        public static void CreateCoreServices()
        {
            CreateServer();
            if (!ServiceExists(SchedulerServiceName))
            {
                CreateScheduler(StoreHelper.GetStoreMode() == Classes.StoreMode.SQL ? SchedulerType.SQL : SchedulerType.Internal);
            }
        }

        public static void DeleteCoreServices()
        {
            foreach (string name in new[] { SchedulerServiceName, TCServerServiceName })
            {
                if (ServiceExists(name))
                {
                    ServiceControlStandIn.Stop(name);
                    ServiceControlStandIn.Delete(name);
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
            CreateServer();
            ServiceControlStandIn.Start(TCServerServiceName);
        }

        public static void StartOrCreateScheduler(SchedulerType type)
        {
            if (!ServiceExists(SchedulerServiceName))
            {
                CreateScheduler(type);
            }
            ServiceControlStandIn.Start(SchedulerServiceName);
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
                ServiceControlStandIn.SetDisplayName(TCServerServiceName, serverDisplayName);
            }
            if (ServiceExists(SchedulerServiceName))
            {
                ServiceControlStandIn.SetDisplayName(SchedulerServiceName, schedulerDisplayName);
            }
        }

        private static bool stop(string name)
        {
            if (!IsServiceRunning(name))
            {
                return false;
            }
            ServiceControlStandIn.Stop(name);
            return true;
        }
    }
}
