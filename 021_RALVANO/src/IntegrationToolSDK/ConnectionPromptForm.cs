using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Asks the user for the connection a step is configured with: either because the step's saved
    /// connection no longer exists (missing) or because the connection is a dropped variable or
    /// formula and a concrete connection is needed to list objects and schemas.
    /// </summary>
    public class ConnectionPromptForm : Form
    {
        public ListBox connectionsList;
        private Label lblPrompt;
        private Button btnOK;
        private Button btnCancel;

        public ConnectionPromptForm(bool connectionMissing, string connectionName)
        {
            lblPrompt = new Label { Location = new Point(12, 9), Size = new Size(360, 40), Name = "lblPrompt" };
            connectionsList = new ListBox { Location = new Point(12, 52), Size = new Size(360, 160), Name = "connectionsList", IntegralHeight = false };
            btnOK = new Button { Text = "OK", Location = new Point(216, 222), Size = new Size(75, 23), DialogResult = DialogResult.OK, Enabled = false, Name = "btnOK" };
            btnCancel = new Button { Text = "Cancel", Location = new Point(297, 222), Size = new Size(75, 23), DialogResult = DialogResult.Cancel, Name = "btnCancel" };

            if (connectionMissing)
                lblPrompt.Text = "The connection '" + connectionName + "' could not be found. Select the connection to configure this step with:";
            else
                lblPrompt.Text = "Select the connection to configure this step with:";

            connectionsList.SelectedIndexChanged += (s, e) => btnOK.Enabled = connectionsList.SelectedItem != null;
            connectionsList.DoubleClick += (s, e) => { if (connectionsList.SelectedItem != null) { DialogResult = DialogResult.OK; Close(); } };

            Controls.AddRange(new Control[] { lblPrompt, connectionsList, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(384, 257);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Select Connection";
        }
    }
}
