/*
 * Base form for a modal wizard step with Back, Next and Cancel buttons below a content panel that
 * subclasses fill. Next calls ValidateStep and, when a following dialog is linked, shows it
 * modally over this one with the same property collection. A step closed with Retry (Back) leaves
 * the previous step open, while any other result is copied down so the whole stack closes
 * together. Closing with neither OK nor Retry raises Cancelled, and the owning installer uses that
 * event to learn the wizard was abandoned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Installer;

namespace TaskCentre_Installer_Console.Dialogs
{
    /// <summary>
    /// One wizard step. Next validates the step and opens the following dialog over this one,
    /// handing on the MSI properties; Back closes the step; Cancel or closing ends the wizard.
    /// </summary>
    public class InstallationDialogWizardBase : Form
    {
        protected readonly DialogData _dialogData;
        protected readonly Panel ContentPanel;
        protected readonly Button btnNext;
        protected readonly Button btnBack;
        protected readonly Button btnCancel;

        public event EventHandler Cancelled;

        public MSIPropertyCollection MSIProperties { get; set; }

        internal InstallationDialogWizardBase NextDialog { get; set; }

        internal bool IsFirst { get; set; }

        public InstallationDialogWizardBase() : this(new DialogData { MSIProperties = new MSIPropertyCollection() })
        {
        }

        public InstallationDialogWizardBase(DialogData dialogData)
        {
            _dialogData = dialogData;
            MSIProperties = dialogData.MSIProperties;

            Text = OemData.Instance.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            BackColor = OemData.Instance.BackgroundColor;
            ClientSize = new Size(560, 400);

            ContentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16) };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 44, Padding = new Padding(8) };
            btnCancel = new Button { Text = Resources1.Cancel, Width = 90 };
            btnNext = new Button { Text = Resources1.Next, Width = 90 };
            btnBack = new Button { Text = Resources1.Back, Width = 90 };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnNext, btnBack });
            // The Fill panel is added before the bottom bar, so docking places the bar first and
            // the panel takes the remaining space.
            Controls.Add(ContentPanel);
            Controls.Add(buttons);

            btnNext.Click += (s, e) => GoNext();
            btnBack.Click += (s, e) => DialogResult = DialogResult.Retry;
            btnCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
            AcceptButton = btnNext;
        }

        protected override void OnShown(EventArgs e)
        {
            // IsFirst is read when the form is shown, not in the constructor, because the
            // installer sets it after the dialogs are built.
            btnBack.Visible = !IsFirst;
            base.OnShown(e);
        }

        /// <summary>
        /// Returns false to keep the step open (for example when its input is invalid).
        /// </summary>
        protected virtual bool ValidateStep()
        {
            return true;
        }

        internal void GoNext()
        {
            if (!ValidateStep())
                return;
            if (NextDialog == null)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            // The next step receives this step's collection object, so every step writes into one
            // collection and the last step's MSIProperties holds all the values.
            NextDialog.MSIProperties = MSIProperties;
            var result = NextDialog.ShowDialog(this);
            // Back on the next step returns here.
            if (result != DialogResult.Retry)
                DialogResult = result;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A cancel in a later step is copied down through each GoNext, so every dialog in the
            // stack raises Cancelled as it closes. Closing with the window's close box sets Cancel
            // on a modal form and also counts as a cancel.
            if (DialogResult != DialogResult.OK && DialogResult != DialogResult.Retry)
                Cancelled?.Invoke(this, EventArgs.Empty);
            base.OnFormClosed(e);
        }
    }
}
