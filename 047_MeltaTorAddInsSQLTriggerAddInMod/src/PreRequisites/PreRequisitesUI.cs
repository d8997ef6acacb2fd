/*
 * Global prerequisites page with two rows: a supported operating system, and at least one SQL
 * Server instance. Each row's NotWarning property is bound one-way to a Storage property,
 * IsValidOS or AreInstancesFound, so the row follows whichever storage is bound.
 */
using System.Windows.Forms;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequisites
{
    /// <summary>Global prerequisites: a supported operating system and a SQL Server instance on this machine.</summary>
    public class PreRequisitesUI : BasePreRequisitesModuleUI<SQLTriggerComponent, Storage>
    {
        private readonly PreRequisite preReqOS = new PreRequisite();
        private readonly PreRequisite preReqInstances = new PreRequisite();

        public PreRequisitesUI()
        {
            preReqOS.Name = "preReqOS";
            preReqOS.ContentMode = ContentModePreReq.Description;
            preReqOS.IconType = PreReqIconType.Pass;
            preReqOS.PreName = ResourceSharedHelper.OperatingSystem;
            preReqOS.PreDesc = ResourceSharedHelper.FormatOS(ResourceSharedHelper.Win2012, ResourceSharedHelper.Win2012R264, ResourceSharedHelper.Win201664,
                ResourceSharedHelper.Win201964, ResourceSharedHelper.Win8164, ResourceSharedHelper.Win1064);
            // With DataSourceUpdateMode.Never the binding only reads the storage. IsValidOS is
            // true for a kernel of 6.2 or later unless IsWindows8 is set, and is also true when
            // IsWindows81x64 is set.
            preReqOS.DataBindings.Add(new Binding("NotWarning", bindingSource, "IsValidOS", true, DataSourceUpdateMode.Never));

            preReqInstances.Name = "preReqInstances";
            preReqInstances.ContentMode = ContentModePreReq.Description;
            preReqInstances.IconType = PreReqIconType.Pass;
            preReqInstances.PreName = "Microsoft SQL Server";
            preReqInstances.PreDesc = "A Microsoft SQL Server instance must be installed on this machine.";
            // AreInstancesFound is false when enumeration found no registered instance.
            preReqInstances.DataBindings.Add(new Binding("NotWarning", bindingSource, "AreInstancesFound", true, DataSourceUpdateMode.Never));

            // Each row gets its PreRequisites back-reference and a place in the container's
            // controls; PreReqs then receives the same two rows.
            foreach (PreRequisite row in new[] { preReqOS, preReqInstances })
            {
                row.PreRequisites = preRequisites;
                preRequisites.Controls.Add(row);
            }
            preRequisites.PreReqs = new[] { preReqOS, preReqInstances };
        }
    }
}
