/*
 * Prompts for a login and password and hands them back through Username and Password once OK is
 * pressed. The constructor that takes a dialog type pre-fills the login box, picks a hint text by
 * type, and localizes the caption, labels and buttons; the parameterless constructor only builds
 * the controls, so they keep their designer text. OK copies both text boxes into the properties,
 * sets DialogResult.OK and closes the form. Cancel relies on the button's designer-set
 * DialogResult and the form's CancelButton. When the form is shown, focus moves to the password
 * box if a login is already filled in.
 */
using System;
using System.Windows.Forms;

using MeltaTor.Shared.Helpers;

namespace MeltaTor.Shared.Controls
{
    /// <summary>
    /// A dialog to prompt for TaskCentre administrator credentials.
    /// </summary>
    public partial class AdminCredentials : TCForm
    {
        /// <summary>
        /// Create new instance.
        /// </summary>
        public AdminCredentials()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create new instance with hint.
        /// </summary>
        public AdminCredentials(AdminCredentialsDialogType adminCredentialDialogType)
            : this(adminCredentialDialogType, ResourceSharedHelper.AdministratorName)
        {
        }

        /// <summary>
        /// Create new instance with username and hint.
        /// </summary>
        public AdminCredentials(AdminCredentialsDialogType adminCredentialDialogType, string administratorName)
        {
            InitializeComponent();

            // Set before the type checks, so NewStore disables a box that still shows this name,
            // and the Shown handler later finds it non-empty.
            txtUsername.Text = administratorName;

            // Any other dialog type leaves lblHint empty, but the captions below are still
            // localized.
            if (adminCredentialDialogType == AdminCredentialsDialogType.AgentRegistration)
            {
                string strMessage = ResourceCoreHelper.GetStringDefault(
                    538u,
                    "<Please authenticate with a $$TaskCentre$$ administrator account to register the agent>");
                // Only the agent-registration hint goes through OEMHelper.OEMText; the other hints
                // are shown exactly as fetched.
                lblHint.Text = OEMHelper.OEMText(strMessage);
            }
            else if (adminCredentialDialogType == AdminCredentialsDialogType.MigrationSource)
            {
                string strMessage = ResourceCoreHelper.GetStringDefault(
                    539u,
                    "<Please authenticate with the administrator account of the server to sync from>");
                lblHint.Text = strMessage;
            }
            else if (adminCredentialDialogType == AdminCredentialsDialogType.NewStore)
            {
                string strMessage = ResourceCoreHelper.GetStringDefault(
                    575u,
                    "<Please enter the administrator password for your new store>");
                lblHint.Text = strMessage;

                // The login stays fixed to administratorName, so the user can only enter the
                // password.
                txtUsername.Enabled = false;
            }

            Text = ResourceCoreHelper.GetStringDefault(633u, "<Authentication Required>");
            lblUsername.Text = ResourceCoreHelper.GetStringDefault(634u, "<Login>");
            lblPassword.Text = ResourceCoreHelper.GetStringDefault(635u, "<Password>");
            btnOK.Text = ResourceSharedHelper.OK;
            btnCancel.Text = ResourceSharedHelper.Cancel;
        }

        /// <summary>
        /// Get the username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Get the password.
        /// </summary>
        public string Password { get; set; }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void AdminCredentials_Load(object sender, EventArgs e)
        {
        }

        private void btnOK_Click_1(object sender, EventArgs e)
        {
            // Both properties stay null until OK is pressed, so callers should read them only
            // after a DialogResult.OK result.
            Username = txtUsername.Text;
            Password = txtPassword.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void AdminCredentials_Shown(object sender, EventArgs e)
        {
            // This runs once the form is visible, which lets Focus take effect; with an empty
            // login, focus is left to the default tab order.
            if (!string.IsNullOrEmpty(txtUsername.Text))
            { // if we have username, start with password
                txtPassword.Focus();
            }
        }
    }
}
