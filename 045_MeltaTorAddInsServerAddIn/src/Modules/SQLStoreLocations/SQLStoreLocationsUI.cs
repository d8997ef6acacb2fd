/*
 * Page for the new SQL store's database and log file locations. Each override checkbox binds to
 * its storage flag and enables its path box, and each path box binds to the matching location
 * property.
 */
using System;
using System.Windows.Forms;

namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLStoreLocations
{
    /// <summary>
    /// Data and log file locations of a new SQL store; the SQL Server's defaults unless overridden.
    /// </summary>
    public class SQLStoreLocationsUI : SQLStoreLocationsUIBase
    {
        private TableLayoutPanel layout;
        private CheckBox chkOverrideDatabase;
        private TextBox txtDatabaseLocation;
        private CheckBox chkOverrideLog;
        private TextBox txtLogLocation;

        public SQLStoreLocationsUI()
        {
            InitializeComponent();
        }

        private void override_CheckedChanged(object sender, EventArgs e)
        {
            // One handler serves both checkboxes and recomputes both boxes, so it does not matter
            // which checkbox fired it.
            txtDatabaseLocation.Enabled = chkOverrideDatabase.Checked;
            txtLogLocation.Enabled = chkOverrideLog.Checked;
        }

        private Binding Bind(string property, string member)
        {
            return new Binding(property, bindingSource, member, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void InitializeComponent()
        {
            layout = new TableLayoutPanel();
            chkOverrideDatabase = new CheckBox();
            txtDatabaseLocation = new TextBox();
            chkOverrideLog = new CheckBox();
            txtLogLocation = new TextBox();
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).BeginInit();
            SuspendLayout();

            chkOverrideDatabase.AutoSize = true;
            chkOverrideDatabase.Name = "chkOverrideDatabase";
            chkOverrideDatabase.Text = "Override the default database file location";
            chkOverrideDatabase.DataBindings.Add(Bind("Checked", "UIOverriddenDefaultSQLStoreLocationDatabase"));
            chkOverrideDatabase.CheckedChanged += override_CheckedChanged;
            txtDatabaseLocation.Name = "txtDatabaseLocation";
            txtDatabaseLocation.Dock = DockStyle.Fill;
            txtDatabaseLocation.Enabled = false;
            txtDatabaseLocation.DataBindings.Add(Bind("Text", "UISQLStoreLocationDatabase"));
            chkOverrideLog.AutoSize = true;
            chkOverrideLog.Name = "chkOverrideLog";
            chkOverrideLog.Text = "Override the default log file location";
            chkOverrideLog.DataBindings.Add(Bind("Checked", "UIOverriddenDefaultSQLStoreLocationLog"));
            chkOverrideLog.CheckedChanged += override_CheckedChanged;
            txtLogLocation.Name = "txtLogLocation";
            txtLogLocation.Dock = DockStyle.Fill;
            txtLogLocation.Enabled = false;
            txtLogLocation.DataBindings.Add(Bind("Text", "UISQLStoreLocationLog"));

            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 1;
            layout.Controls.Add(chkOverrideDatabase, 0, 0);
            layout.Controls.Add(txtDatabaseLocation, 0, 1);
            layout.Controls.Add(chkOverrideLog, 0, 2);
            layout.Controls.Add(txtLogLocation, 0, 3);

            Controls.Add(layout);
            Name = "SQLStoreLocationsUI";
            Size = new System.Drawing.Size(420, 160);
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).EndInit();
            ResumeLayout(false);
        }
    }
}
