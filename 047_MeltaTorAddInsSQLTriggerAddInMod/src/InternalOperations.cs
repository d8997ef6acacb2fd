/*
 * Discovers the SQL Server instances registered on the machine and fills a storage for each.
 * EnumerateInstances reads each instance's name, id and service name from the registry while the
 * component builds its module list. CheckInstance later reads an instance's version and service
 * state. CheckInstances applies that check to every storage in the component storage's Instances
 * list, so enumeration must have filled that list first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using Microsoft.Win32;

namespace MeltaTor.AddIns.SQLTriggerAddIn
{
    /// <summary>
    /// Finds the SQL Server instances of this machine where SQL Server registers them
    /// (HKLM\SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL) and checks each one: its
    /// version (...\&lt;instance id&gt;\MSSQLServer\CurrentVersion) and whether its service runs.
    /// </summary>
    public class InternalOperations : InternalOperationsBase<Storage>
    {
        private const string SqlServerKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
        private const string DefaultInstance = "MSSQLSERVER";

        public InternalOperations(Storage storage)
            : base(storage)
        {
        }

        /// <summary>The instances registered on this machine, as new instance storages.</summary>
        public static List<Storage> EnumerateInstances()
        {
            var instances = new List<Storage>();
            using (RegistryKey names = Registry.LocalMachine.OpenSubKey(SqlServerKey + @"\Instance Names\SQL"))
            {
                // When no SQL Server is registered the list stays empty, which makes
                // AreInstancesFound false.
                if (names == null)
                {
                    return instances;
                }
                // Each value under the key is one instance: the value name is the instance name,
                // and the value data is the instance id used to find the version key. The
                // case-insensitive sort gives a stable order.
                foreach (string name in names.GetValueNames().OrderBy(n => n, StringComparer.OrdinalIgnoreCase))
                {
                    // The default instance's service is MSSQLSERVER; a named instance such as
                    // SQLEXPRESS runs as MSSQL$SQLEXPRESS.
                    instances.Add(new Storage
                    {
                        IsInstance = true,
                        InstanceName = name,
                        InstanceId = Convert.ToString(names.GetValue(name)),
                        ServiceName = string.Equals(name, DefaultInstance, StringComparison.OrdinalIgnoreCase) ? DefaultInstance : "MSSQL$" + name
                    });
                }
            }
            return instances;
        }

        /// <summary>Reads the instance's version and service state into its storage.</summary>
        public static void CheckInstance(Storage instance)
        {
            using (RegistryKey version = Registry.LocalMachine.OpenSubKey(SqlServerKey + @"\" + instance.InstanceId + @"\MSSQLServer\CurrentVersion"))
            {
                // A missing key leaves Version null.
                instance.Version = version == null ? null : Convert.ToString(version.GetValue("CurrentVersion"));
            }
            Version parsed;
            // "11.0.2100.60" parses with Major 11 and passes. A null, empty or unparsable version
            // fails, and so does "10.50.1600.1".
            instance.IsSupportedVersion = System.Version.TryParse(instance.Version ?? string.Empty, out parsed)
                && parsed.Major >= Storage.MinimumSqlServerMajorVersion;
            instance.IsServiceRunning = WindowsHelper.IsServiceRunning(instance.ServiceName);
            TraceHelper.Debug($"SQL Server instance {instance.InstanceName}: version {instance.Version}, running {instance.IsServiceRunning}");
        }

        public void CheckInstances()
        {
            foreach (Storage instance in _storage.Instances)
            {
                CheckInstance(instance);
            }
        }
    }
}
