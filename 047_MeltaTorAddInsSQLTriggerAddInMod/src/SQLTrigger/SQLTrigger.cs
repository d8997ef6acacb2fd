/*
 * Defines the agent's root tree node and its summary page. The node passes fixed ids, a number, a
 * title and a help path to its base, and takes its display name from the component. The page lists
 * one line per instance in the component storage and rebuilds the list on each binding change.
 */
using System.Drawing;
using System.Windows.Forms;
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.SQLTriggerAddIn.Modules
{
    /// <summary>The agent's node under the tool-specific branch, with its summary page.</summary>
    public class SQLTrigger : ModuleBaseEx<SQLTriggerUI, Storage>
    {
        public SQLTrigger()
            : base("SQLTRIGGER.ROOT", "STRUCTURE.TOOLSPECIFIC", 23, "Microsoft SQL Server Trigger", "microsoft-sql-server-trigger/configurator/summary.htm")
        {
        }

        /// <summary>
        /// The display name comes from the component, not from the title string given to the base.
        /// </summary>
        public override string DisplayName => Component.DisplayName;
    }

    /// <summary>Summary page: the SQL Server instances found and whether each meets the prerequisites.</summary>
    public class SQLTriggerUI : ModuleUIBase<SQLTriggerComponent, Storage>
    {
        private readonly Label lblTitle = new Label();
        private readonly ListBox lstInstances = new ListBox();

        public SQLTriggerUI()
        {
            lblTitle.SetBounds(10, 10, 420, 20);
            lblTitle.Font = new Font(Font, FontStyle.Bold);
            lblTitle.Text = "SQL Server instances";
            lstInstances.SetBounds(10, 36, 420, 160);
            lstInstances.Name = "lstInstances";
            Controls.AddRange(new Control[] { lblTitle, lstInstances });
            bindingSource.CurrentChanged += (s, e) => UpdateUI();
        }

        protected virtual void UpdateUI()
        {
            // The list is cleared before the null check, so it also empties when no storage is
            // bound.
            lstInstances.Items.Clear();
            if (_storage == null)
            {
                return;
            }
            foreach (Storage instance in _storage.Instances)
            {
                // A line reads, for example, "SQLEXPRESS (11.0.2100.60): prerequisites met"; a
                // null version leaves empty parentheses.
                lstInstances.Items.Add($"{instance.InstanceName} ({instance.Version}): " +
                    (instance.ArePreRequisitesMet ? "prerequisites met" : "prerequisites not met"));
            }
        }
    }
}
