/*
 * Collects the product key as one wizard step: Next runs ValidateStep, which keeps the step open
 * with an error line until ProductKeyControl reports the key valid, then stores the key in the
 * shared MSI property collection under TC_KEY.
 */
using System.Windows.Forms;
using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Installer;

namespace TaskCentre_Installer_Console.Dialogs
{
    /// <summary>
    /// Asks for the product key; Next passes only a key the validator accepts, which then goes to
    /// the installer as TC_KEY.
    /// </summary>
    public class GetTaskCentreKeyDialog : InstallationDialogWizardBase
    {
        internal readonly ProductKeyControl KeyControl;
        private readonly Label _error;

        public GetTaskCentreKeyDialog(DialogData dialogData) : base(dialogData)
        {
            KeyControl = new ProductKeyControl { Dock = DockStyle.Top };
            _error = new Label { Dock = DockStyle.Top, Height = 40, ForeColor = System.Drawing.Color.Red };
            var top = new Label { Text = Resources1.GetKeyTop, Dock = DockStyle.Top, Height = 48 };
            // Top-docked controls stack in reverse order of adding, so the heading label added
            // last sits highest, then the key field, then the error line.
            ContentPanel.Controls.Add(_error);
            ContentPanel.Controls.Add(KeyControl);
            ContentPanel.Controls.Add(top);
        }

        protected override bool ValidateStep()
        {
            if (!KeyControl.IsKeyValid)
            {
                _error.Text = Resources1.ERR_INVALIDKEY;
                return false;
            }
            _error.Text = string.Empty;
            MSIProperties["TC_KEY"] = KeyControl.Key;
            return true;
        }
    }
}
