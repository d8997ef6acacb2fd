// Stand-in for the framework's ServiceController (Windows Service Control Manager client) under
// Mono: services are the files of StandIns.ServiceControlStandIn, which the sc.exe stand-in
// (stubs/ServiceControl) creates and this class starts and stops.
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIns;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController : Component
    {
        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public ServiceController(string name, string machineName) : this(name)
        {
            MachineName = machineName;
        }

        public string ServiceName { get; set; }

        public string MachineName { get; set; } = ".";

        public string DisplayName => Check().GetDisplayName();

        public ServiceControllerStatus Status =>
            ServiceControlStandIn.GetState(Check().ServiceName) == ServiceControlStandIn.Running ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;

        private ServiceController Check()
        {
            if (!ServiceControlStandIn.Exists(ServiceName))
                throw new InvalidOperationException($"Service {ServiceName} was not found on computer '{MachineName}'.");
            return this;
        }

        private string GetDisplayName() => ServiceControlStandIn.GetDisplayName(ServiceName);

        /// <summary>
        /// The stand-in's service records hold no dependencies.
        /// </summary>
        public ServiceController[] DependentServices => new ServiceController[0];

        /// <summary>
        /// The record turns running at once, and starting a service that is already running does
        /// not fail here, unlike the framework's Start, which only asks the manager to start it and
        /// throws InvalidOperationException when it already runs.
        /// </summary>
        public void Start() => ServiceControlStandIn.Start(Check().ServiceName);

        public void Start(string[] args) => Start();

        public void Stop() => ServiceControlStandIn.Stop(Check().ServiceName);

        public void Refresh()
        {
        }

        public void Close()
        {
        }

        /// <summary>
        /// Returns at once here, unlike the framework, which keeps polling until the service
        /// reaches the status.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            if (Status != desiredStatus)
                throw new TimeoutException($"Service {ServiceName} did not reach {desiredStatus}.");
        }

        public static ServiceController[] GetServices()
        {
            return Directory.GetFiles(ServiceControlStandIn.StateFolder)
                .Select(f => new ServiceController(Path.GetFileName(f)))
                .ToArray();
        }

        public static ServiceController[] GetServices(string machineName) => GetServices();
    }
}
