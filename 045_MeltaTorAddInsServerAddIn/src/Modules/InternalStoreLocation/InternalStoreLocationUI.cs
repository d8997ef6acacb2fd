/*
 * Page for choosing the internal store location: a read-only box shows UIInternalLocation, and a
 * checkbox unlocks an override box and a folder browser. All three controls bind two-way to the
 * storage through bindingSource, so Storage.UIInternalLocationOrOverride follows the user's choice
 * as it is made.
 */
using System;
using System.Windows.Forms;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.ServerAddIn.Modules.InternalStoreLocation
{
    /// <summary>
    /// Location of the internal store: the current or default one unless overridden.
    /// </summary>
    public class InternalStoreLocationUI : InternalStoreLocationUIBase
    {
        private TableLayoutPanel layout;
        private Label lblLocation;
        private TextBox txtLocation;
        private CheckBox chkOverride;
        private TextBox txtOverride;
        private Button btnBrowse;

        public InternalStoreLocationUI()
        {
            InitializeComponent();
        }

        private void chkOverride_CheckedChanged(object sender, EventArgs e)
        {
            // The override box and browse button start disabled; this keeps them in step with the
            // checkbox.
            txtOverride.Enabled = btnBrowse.Enabled = chkOverride.Checked;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = ResourceSharedHelper.BrowseCaption;
                // The dialog opens at the typed override path; cancelling leaves the text as it
                // was.
                dialog.SelectedPath = txtOverride.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtOverride.Text = dialog.SelectedPath;
                }
            }
        }

        private Binding Bind(string property, string member)
        {
            // OnPropertyChanged writes each edit to the storage at once, not only when focus
            // leaves the control.
            return new Binding(property, bindingSource, member, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void InitializeComponent()
        {
            layout = new TableLayoutPanel();
            lblLocation = new Label();
            txtLocation = new TextBox();
            chkOverride = new CheckBox();
            txtOverride = new TextBox();
            btnBrowse = new Button();
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).BeginInit();
            SuspendLayout();

            lblLocation.AutoSize = true;
            lblLocation.Text = "Internal store location:";
            txtLocation.Name = "txtLocation";
            txtLocation.Dock = DockStyle.Fill;
            txtLocation.ReadOnly = true;
            txtLocation.DataBindings.Add(Bind("Text", "UIInternalLocation"));
            chkOverride.AutoSize = true;
            chkOverride.Name = "chkOverride";
            chkOverride.Text = "Use another location";
            chkOverride.DataBindings.Add(Bind("Checked", "UIOverrideDefaultInternalLocation"));
            chkOverride.CheckedChanged += chkOverride_CheckedChanged;
            txtOverride.Name = "txtOverride";
            txtOverride.Dock = DockStyle.Fill;
            txtOverride.Enabled = false;
            txtOverride.DataBindings.Add(Bind("Text", "UIInternalLocationOverride"));
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Text = "...";
            btnBrowse.Enabled = false;
            btnBrowse.Click += btnBrowse_Click;

            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 2;
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.ColumnStyles.Add(new ColumnStyle());
            layout.Controls.Add(lblLocation, 0, 0);
            layout.Controls.Add(txtLocation, 0, 1);
            layout.Controls.Add(chkOverride, 0, 2);
            layout.Controls.Add(txtOverride, 0, 3);
            layout.Controls.Add(btnBrowse, 1, 3);

            Controls.Add(layout);
            Name = "InternalStoreLocationUI";
            Size = new System.Drawing.Size(420, 160);
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).EndInit();
            ResumeLayout(false);
        }
    }
}
