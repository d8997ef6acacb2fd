// Stand-in for the Windows Service Control Manager's service records, as the ServiceController
// stand-in (ServiceController.cs) reads, starts and stops them. Each service is one file
// <state>/services/<name> holding "state|display name|binary"; the state folder is
// $TC_STANDIN_STATE or ~/.tc-standins. The sc.exe stand-in (stubs/ServiceControl) creates,
// reconfigures and deletes them.
using System;
using System.IO;

namespace StandIns
{
    public static class ServiceControlStandIn
    {
        public const string Running = "running";
        public const string Stopped = "stopped";

        public static string StateFolder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("TC_STANDIN_STATE");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tc-standins");
                }
                string folder = Path.Combine(root, "services");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        private static string file(string name)
        {
            return Path.Combine(StateFolder, name);
        }

        public static bool Exists(string name)
        {
            return File.Exists(file(name));
        }

        public static string GetState(string name)
        {
            return read(name)[0];
        }

        public static string GetDisplayName(string name)
        {
            return read(name)[1];
        }

        /// <summary>
        /// Start and Stop only rewrite the state in the file: no binary runs and the change is
        /// immediate. Neither refuses a service that is already in that state, as the Service
        /// Control Manager does.
        /// </summary>
        public static void Start(string name)
        {
            string[] parts = read(name);
            write(name, Running, parts[1], parts[2]);
        }

        public static void Stop(string name)
        {
            string[] parts = read(name);
            write(name, Stopped, parts[1], parts[2]);
        }

        private static string[] read(string name)
        {
            if (!Exists(name))
            {
                throw new InvalidOperationException("The specified service does not exist: " + name);
            }
            string[] parts = File.ReadAllText(file(name)).Split('|');
            Array.Resize(ref parts, 3);
            return parts;
        }

        private static void write(string name, string state, string displayName, string binaryPath)
        {
            File.WriteAllText(file(name), state + "|" + displayName + "|" + binaryPath);
        }
    }
}
