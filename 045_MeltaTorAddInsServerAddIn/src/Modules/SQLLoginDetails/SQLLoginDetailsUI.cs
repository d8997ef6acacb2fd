/*
 * Page for the SQL target: a server drop-down, Windows or SQL authentication radio buttons, login,
 * password and database name, all bound two-way to the storage. When the binding's current item
 * changes, UpdateUI refills the server list from SQLInstances and enables the credential boxes
 * only for SQL authentication. After that, the SQL radio button's change event keeps those boxes
 * in step.
 */
using System;
using System.Windows.Forms;

namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLLoginDetails
{
    /// <summary>
    /// SQL Server, authentication and database of the target SQL store. The details are checked
    /// against the server when Next is clicked (SQLLoginDetails.OnNextClicked).
    /// </summary>
    public class SQLLoginDetailsUI : SQLLoginDetailsUIBase
    {
        private TableLayoutPanel layout;
        private Label lblServer;
        private ComboBox cmbServer;
        private RadioButton rbWindowsAuthentication;
        private RadioButton rbSQLAuthentication;
        private Label lblLogin;
        private TextBox txtLogin;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblDatabase;
        private TextBox txtDatabase;

        public SQLLoginDetailsUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Offers the instances found by the last refresh; any other server name can be typed.
        /// </summary>
        private void UpdateUI()
        {
            if (_component == null)
            {
                return;
            }
            Storage storage = _component.Storage as Storage;
            // The name is read before the items are cleared, so the typed or stored server name
            // can be written back once the list is refilled.
            string serverName = storage.UISQLServer;
            cmbServer.Items.Clear();
            foreach (string instance in storage.SQLInstances)
            {
                cmbServer.Items.Add(instance);
            }
            cmbServer.Text = serverName;
            txtLogin.Enabled = txtPassword.Enabled = storage.UIIsSQLAuthentication;
        }

        private void bindingSource_CurrentChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void authentication_CheckedChanged(object sender, EventArgs e)
        {
            // Only the SQL button is wired to this handler. The two buttons share a parent, so
            // checking Windows unchecks SQL and still fires it.
            txtLogin.Enabled = txtPassword.Enabled = rbSQLAuthentication.Checked;
        }

        private Binding Bind(string property, string member)
        {
            // Writes to the storage on every change.
            return new Binding(property, bindingSource, member, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void InitializeComponent()
        {
            layout = new TableLayoutPanel();
            lblServer = new Label();
            cmbServer = new ComboBox();
            rbWindowsAuthentication = new RadioButton();
            rbSQLAuthentication = new RadioButton();
            lblLogin = new Label();
            txtLogin = new TextBox();
            lblPassword = new Label();
            txtPassword = new TextBox();
            lblDatabase = new Label();
            txtDatabase = new TextBox();
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).BeginInit();
            SuspendLayout();

            lblServer.AutoSize = true;
            lblServer.Text = "SQL Server:";
            cmbServer.Name = "cmbServer";
            cmbServer.Dock = DockStyle.Fill;
            cmbServer.DropDownStyle = ComboBoxStyle.DropDown;
            cmbServer.DataBindings.Add(Bind("Text", "UISQLServer"));

            rbWindowsAuthentication.AutoSize = true;
            rbWindowsAuthentication.Name = "rbWindowsAuthentication";
            rbWindowsAuthentication.Text = "Windows authentication";
            rbWindowsAuthentication.DataBindings.Add(Bind("Checked", "UIIsWindowsAuthentication"));
            rbSQLAuthentication.AutoSize = true;
            rbSQLAuthentication.Name = "rbSQLAuthentication";
            rbSQLAuthentication.Text = "SQL Server authentication";
            rbSQLAuthentication.DataBindings.Add(Bind("Checked", "UIIsSQLAuthentication"));
            rbSQLAuthentication.CheckedChanged += authentication_CheckedChanged;

            lblLogin.AutoSize = true;
            lblLogin.Text = "Login:";
            txtLogin.Name = "txtLogin";
            txtLogin.Dock = DockStyle.Fill;
            txtLogin.DataBindings.Add(Bind("Text", "UISQLLogin"));
            lblPassword.AutoSize = true;
            lblPassword.Text = "Password:";
            txtPassword.Name = "txtPassword";
            txtPassword.Dock = DockStyle.Fill;
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.DataBindings.Add(Bind("Text", "UISQLPassword"));
            lblDatabase.AutoSize = true;
            lblDatabase.Text = "Database name:";
            txtDatabase.Name = "txtDatabase";
            txtDatabase.Dock = DockStyle.Fill;
            txtDatabase.DataBindings.Add(Bind("Text", "UISQLDatabaseName"));

            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 2;
            layout.ColumnStyles.Add(new ColumnStyle());
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.Controls.Add(lblServer, 0, 0);
            layout.Controls.Add(cmbServer, 1, 0);
            layout.Controls.Add(rbWindowsAuthentication, 1, 1);
            layout.Controls.Add(rbSQLAuthentication, 1, 2);
            layout.Controls.Add(lblLogin, 0, 3);
            layout.Controls.Add(txtLogin, 1, 3);
            layout.Controls.Add(lblPassword, 0, 4);
            layout.Controls.Add(txtPassword, 1, 4);
            layout.Controls.Add(lblDatabase, 0, 5);
            layout.Controls.Add(txtDatabase, 1, 5);

            bindingSource.CurrentChanged += bindingSource_CurrentChanged;
            Controls.Add(layout);
            Name = "SQLLoginDetailsUI";
            Size = new System.Drawing.Size(420, 240);
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).EndInit();
            ResumeLayout(false);
        }
    }
}
