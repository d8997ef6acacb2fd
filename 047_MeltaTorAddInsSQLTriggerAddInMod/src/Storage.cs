using System.Collections.Generic;
using System.Linq;
using MeltaTor.Shared.Storages;

namespace MeltaTor.AddIns.SQLTriggerAddIn
{
    /// <summary>
    /// Storage of the SQL Server Trigger add-in. The component's storage holds the global checks
    /// and one storage per SQL Server instance found; an instance's storage holds that instance's
    /// checks (its own prerequisites page shows it).
    /// </summary>
    public class Storage : BaseInfoStorage
    {
        /// <summary>SQL Server 2012 (11.0) is the oldest version the trigger agent supports.</summary>
        public const int MinimumSqlServerMajorVersion = 11;

        public Storage()
        {
            Instances = new List<Storage>();
        }

        /// <summary>Storages of the instances found (component storage only).</summary>
        public List<Storage> Instances { get; set; }

        public bool IsValidOS
        {
            get { return (IsWinKernel62OrGreater && !IsWindows8) || IsWindows81x64; }
        }

        public bool AreInstancesFound
        {
            get { return Instances.Count > 0; }
        }

        public bool AreGlobalPreRequisitesMet
        {
            get { return IsValidOS && AreInstancesFound; }
        }

        // Instance storage

        public bool IsInstance { get; set; }

        /// <summary>Instance name as SQL Server knows it ("MSSQLSERVER" for the default instance).</summary>
        public string InstanceName { get; set; }

        public string InstanceId { get; set; }

        public string Version { get; set; }

        public string ServiceName { get; set; }

        public bool IsSupportedVersion { get; set; }

        public bool IsServiceRunning { get; set; }

        /// <summary>
        /// An instance meets its prerequisites with a supported version and a running service; the
        /// component meets them when the global ones and every instance's are met.
        /// </summary>
        public override bool ArePreRequisitesMet
        {
            get
            {
                if (IsInstance)
                {
                    return IsSupportedVersion && IsServiceRunning;
                }
                return AreGlobalPreRequisitesMet && Instances.All(i => i.ArePreRequisitesMet);
            }
        }

        public override string ToString()
        {
            return IsInstance ? InstanceName : base.ToString();
        }
    }
}
