/*
 * A store configuration page whose check boxes, radio buttons and master server box are two-way
 * bound through bindingSource to the add-in's Storage. Each bound control's change event also runs
 * control_Changed, which queues UpdateUI, and UpdateUI reads the written flags to enable or show
 * the dependent controls.
 */
using System;
using System.Windows.Forms;
using MeltaTor.AddIns.ServerAddIn.Modules.Configuration;

namespace MeltaTor.AddIns.ServerAddIn.Forms
{
    /// <summary>
    /// Store configuration page: whether to change the store, how (connect to or create a SQL or
    /// internal store, or migrate the current store), and the resilience settings.
    /// </summary>
    public class ConfigurationUI : ConfigurationUIBase
    {
        private TableLayoutPanel layout;
        private CheckBox chkModifyStoreSettings;
        private GroupBox grpStoreOptions;
        private FlowLayoutPanel optionsLayout;
        private RadioButton rbConnectOrCreateSQLStore;
        private RadioButton rbConnectOrCreateInternalStore;
        private RadioButton rbMigrateINTToSQL;
        private RadioButton rbMigrateSQLToINT;
        private GroupBox grpResilience;
        private TableLayoutPanel resilienceLayout;
        private CheckBox chkResiliencePair;
        private RadioButton rbMaster;
        private RadioButton rbSlave;
        private Label lblMasterServer;
        private TextBox txtMasterServer;
        private Label lblMasterInvalid;

        public ConfigurationUI()
        {
            InitializeComponent();
        }

        private void UpdateUI()
        {
            // Changes raised before a component is assigned are ignored; the next change or
            // current-item change refreshes the page.
            if (_component == null)
            {
                return;
            }
            Storage storage = _component.Storage as Storage;
            grpStoreOptions.Enabled = storage.UIModifyStoreSettings;
            grpResilience.Enabled = storage.UIModifyStoreSettings;
            rbMigrateINTToSQL.Enabled = storage.IsMigrateINTToSQLAvailable;
            rbMigrateSQLToINT.Enabled = storage.IsMigrateSQLToINTAvailable;
            // Master and Slave matter only in a pair, and the master name only for a slave: for
            // example, pair on with Slave enables the box, while pair off disables all three.
            rbMaster.Enabled = rbSlave.Enabled = storage.UIIsResiliencePair;
            txtMasterServer.Enabled = storage.UIIsResiliencePair && storage.UIIsResilienceSlave;
            lblMasterInvalid.Visible = txtMasterServer.Enabled && _component.IsUIResilienceMasterInvalid;
        }

        private void bindingSource_CurrentChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Runs after the control's binding has written the new value to the storage.
        /// </summary>
        private void control_Changed(object sender, EventArgs e)
        {
            if (IsHandleCreated)
            {
                // Posting to the message loop lets the binding's own handler for the same event
                // push the value first; without a handle BeginInvoke throws, so the refresh runs
                // at once.
                BeginInvoke((MethodInvoker)UpdateUI);
            }
            else
            {
                UpdateUI();
            }
        }

        private Binding Bind(string property, string member)
        {
            // OnPropertyChanged writes to the storage on each change instead of on validation.
            return new Binding(property, bindingSource, member, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void InitializeComponent()
        {
            layout = new TableLayoutPanel();
            chkModifyStoreSettings = new CheckBox();
            grpStoreOptions = new GroupBox();
            optionsLayout = new FlowLayoutPanel();
            rbConnectOrCreateSQLStore = new RadioButton();
            rbConnectOrCreateInternalStore = new RadioButton();
            rbMigrateINTToSQL = new RadioButton();
            rbMigrateSQLToINT = new RadioButton();
            grpResilience = new GroupBox();
            resilienceLayout = new TableLayoutPanel();
            chkResiliencePair = new CheckBox();
            rbMaster = new RadioButton();
            rbSlave = new RadioButton();
            lblMasterServer = new Label();
            txtMasterServer = new TextBox();
            lblMasterInvalid = new Label();
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).BeginInit();
            SuspendLayout();

            chkModifyStoreSettings.AutoSize = true;
            chkModifyStoreSettings.Name = "chkModifyStoreSettings";
            chkModifyStoreSettings.Text = "Change store configuration";
            chkModifyStoreSettings.DataBindings.Add(Bind("Checked", "UIModifyStoreSettings"));
            chkModifyStoreSettings.CheckedChanged += control_Changed;

            foreach (var rb in new[] { rbConnectOrCreateSQLStore, rbConnectOrCreateInternalStore, rbMigrateINTToSQL, rbMigrateSQLToINT })
            {
                rb.AutoSize = true;
                rb.CheckedChanged += control_Changed;
                optionsLayout.Controls.Add(rb);
            }
            rbConnectOrCreateSQLStore.Name = "rbConnectOrCreateSQLStore";
            rbConnectOrCreateSQLStore.Text = "Connect to or create a SQL Server store";
            rbConnectOrCreateSQLStore.DataBindings.Add(Bind("Checked", "UIIsConnectOrCreateSQLStore"));
            rbConnectOrCreateInternalStore.Name = "rbConnectOrCreateInternalStore";
            rbConnectOrCreateInternalStore.Text = "Connect to or create an internal store";
            rbConnectOrCreateInternalStore.DataBindings.Add(Bind("Checked", "UIIsConnectOrCreateInternalStore"));
            rbMigrateINTToSQL.Name = "rbMigrateINTToSQL";
            rbMigrateINTToSQL.Text = "Migrate the internal store to SQL Server";
            rbMigrateINTToSQL.DataBindings.Add(Bind("Checked", "UIIsMigrateINTToSQL"));
            rbMigrateSQLToINT.Name = "rbMigrateSQLToINT";
            rbMigrateSQLToINT.Text = "Migrate the SQL Server store to an internal store";
            rbMigrateSQLToINT.DataBindings.Add(Bind("Checked", "UIIsMigrateSQLToINT"));

            optionsLayout.Dock = DockStyle.Fill;
            optionsLayout.FlowDirection = FlowDirection.TopDown;
            optionsLayout.AutoSize = true;
            grpStoreOptions.Text = "Store";
            grpStoreOptions.AutoSize = true;
            grpStoreOptions.Dock = DockStyle.Top;
            grpStoreOptions.Controls.Add(optionsLayout);

            chkResiliencePair.AutoSize = true;
            chkResiliencePair.Name = "chkResiliencePair";
            chkResiliencePair.Text = "Resilience pair";
            chkResiliencePair.DataBindings.Add(Bind("Checked", "UIIsResiliencePair"));
            chkResiliencePair.CheckedChanged += control_Changed;
            rbMaster.AutoSize = true;
            rbMaster.Name = "rbMaster";
            rbMaster.Text = "Master";
            rbMaster.Checked = true;
            rbSlave.AutoSize = true;
            rbSlave.Name = "rbSlave";
            rbSlave.Text = "Slave";
            rbSlave.DataBindings.Add(Bind("Checked", "UIIsResilienceSlave"));
            rbSlave.CheckedChanged += control_Changed;
            lblMasterServer.AutoSize = true;
            lblMasterServer.Text = "Master server:";
            txtMasterServer.Name = "txtMasterServer";
            txtMasterServer.Dock = DockStyle.Fill;
            txtMasterServer.DataBindings.Add(Bind("Text", "UIResilienceMasterServer"));
            txtMasterServer.TextChanged += control_Changed;
            lblMasterInvalid.AutoSize = true;
            lblMasterInvalid.ForeColor = System.Drawing.Color.Red;
            lblMasterInvalid.Text = "Enter the name of the master server";
            lblMasterInvalid.Visible = false;

            resilienceLayout.ColumnCount = 2;
            resilienceLayout.AutoSize = true;
            resilienceLayout.Dock = DockStyle.Fill;
            resilienceLayout.Controls.Add(chkResiliencePair, 0, 0);
            resilienceLayout.SetColumnSpan(chkResiliencePair, 2);
            resilienceLayout.Controls.Add(rbMaster, 0, 1);
            resilienceLayout.Controls.Add(rbSlave, 1, 1);
            resilienceLayout.Controls.Add(lblMasterServer, 0, 2);
            resilienceLayout.Controls.Add(txtMasterServer, 1, 2);
            resilienceLayout.Controls.Add(lblMasterInvalid, 1, 3);
            grpResilience.Text = "Resilience";
            grpResilience.AutoSize = true;
            grpResilience.Dock = DockStyle.Top;
            grpResilience.Controls.Add(resilienceLayout);

            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 1;
            layout.Controls.Add(chkModifyStoreSettings, 0, 0);
            layout.Controls.Add(grpStoreOptions, 0, 1);
            layout.Controls.Add(grpResilience, 0, 2);

            bindingSource.CurrentChanged += bindingSource_CurrentChanged;
            Controls.Add(layout);
            Name = "ConfigurationUI";
            Size = new System.Drawing.Size(420, 360);
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).EndInit();
            ResumeLayout(false);
        }
    }
}
