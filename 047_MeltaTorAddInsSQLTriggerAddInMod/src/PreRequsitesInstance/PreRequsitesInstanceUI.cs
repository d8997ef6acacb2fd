/*
 * Prerequisites page for one SQL Server instance. Its version row and service row have NotWarning
 * bound one-way to IsSupportedVersion and IsServiceRunning. UpdateUI rewrites both rows'
 * descriptions from the bound instance storage each time the binding source's current item
 * changes.
 */
using System.Windows.Forms;
using MeltaTor.Shared.Controls;

namespace MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequsitesInstance
{
    /// <summary>One SQL Server instance's prerequisites: a supported version and a running service.</summary>
    public class PreRequsitesInstanceUI : PreRequsitesInstanceUIBase
    {
        private readonly PreRequisite preReqVersion = new PreRequisite();
        private readonly PreRequisite preReqService = new PreRequisite();

        public PreRequsitesInstanceUI()
        {
            preReqVersion.Name = "preReqVersion";
            preReqVersion.ContentMode = ContentModePreReq.Description;
            preReqVersion.IconType = PreReqIconType.Pass;
            preReqVersion.PreName = "SQL Server version";
            // CheckInstance sets IsSupportedVersion, so this row reflects the last refresh rather
            // than the live state.
            preReqVersion.DataBindings.Add(new Binding("NotWarning", bindingSource, "IsSupportedVersion", true, DataSourceUpdateMode.Never));

            preReqService.Name = "preReqService";
            preReqService.ContentMode = ContentModePreReq.Description;
            preReqService.IconType = PreReqIconType.Pass;
            preReqService.PreName = "SQL Server service";
            preReqService.DataBindings.Add(new Binding("NotWarning", bindingSource, "IsServiceRunning", true, DataSourceUpdateMode.Never));

            foreach (PreRequisite row in new[] { preReqVersion, preReqService })
            {
                row.PreRequisites = preRequisites;
                preRequisites.Controls.Add(row);
            }
            preRequisites.PreReqs = new[] { preReqVersion, preReqService };
            // The descriptions depend on the instance, so they are set when a storage is bound
            // rather than in the constructor.
            bindingSource.CurrentChanged += (s, e) => UpdateUI();
        }

        public string InstanceName
        {
            // Null until a storage is bound.
            get { return _storage == null ? null : _storage.InstanceName; }
        }

        protected virtual void UpdateUI()
        {
            if (_storage == null)
            {
                return;
            }
            // For instance SQLEXPRESS with no version read, this ends "Instance SQLEXPRESS:
            // version unknown.".
            preReqVersion.PreDesc = $"SQL Server 2012 (11.0) or later is required. Instance {_storage.InstanceName}: version {_storage.Version ?? "unknown"}.";
            preReqService.PreDesc = $"The service {_storage.ServiceName} of instance {_storage.InstanceName} must be running.";
        }
    }
}
