using System.Drawing;
using System.Windows.Forms;

namespace MeltaTor.Shared.Controls
{
    /// <summary>Dialog form in the Configurator's look: white, fixed border, centred on its owner.</summary>
    public class TCForm : Form
    {
        public TCForm()
        {
            BackColor = Color.White;
            Font = new Font("Microsoft Sans Serif", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }

    /// <summary>Flat button that draws its caption over its background image.</summary>
    public class TCButton : Button
    {
        public TCButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            BackgroundImageLayout = ImageLayout.Stretch;
            ForeColor = Color.White;
            UseVisualStyleBackColor = false;
        }
    }

    /// <summary>Label for hint texts: wraps inside its width.</summary>
    public class TCLabel : Label
    {
        public TCLabel()
        {
            AutoSize = false;
            ForeColor = Color.FromArgb(64, 64, 64);
        }
    }

    public enum AdminCredentialsDialogType
    {
        AgentRegistration,
        MigrationSource,
        NewStore,
        // The server add-in asks for the migration source's credentials under this name.
        MigrateCriteria = MigrationSource
    }
}
