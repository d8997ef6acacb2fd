/*
 * Replaces the standard message box with an OEM-coloured form. Show brands the text with the
 * product name and the given component names. When called from another thread, it marshals itself
 * onto the owner's thread. It shows the form owned by DialogOwner only while that window is
 * undisposed and visible. ResultsFor chooses the buttons and their order, and TextFor gives their
 * localised labels.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TaskCentre_Installer_Console.Dialogs
{
    /// <summary>
    /// The console's message box: the product name replaces [PRODUCTDISPLAYNAME], the names the
    /// caller gives replace [COMPONENTNAMELIST], and the dialog is owned by the console window when
    /// there is one.
    /// </summary>
    public class MessageDialog : Form
    {
        /// <summary>
        /// When null, disposed or hidden, Show opens the dialog without an owner.
        /// </summary>
        public static Form DialogOwner { get; set; }

        private MessageDialog(string text, string caption, MessageBoxButtons buttons)
        {
            Text = string.IsNullOrEmpty(caption) ? OemData.Instance.ProductName : caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            BackColor = OemData.Instance.BackgroundColor;
            ClientSize = new Size(460, 200);

            var label = new Label
            {
                Text = text,
                Dock = DockStyle.Fill,
                Padding = new Padding(16),
                // The OEM text colour is meant for the border colour's bars; on the background the
                // border colour is the text colour.
                ForeColor = OemData.Instance.BorderColor
            };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 44, Padding = new Padding(8) };
            // Buttons are added in ResultsFor's order. The first becomes AcceptButton, and the
            // last Cancel or No becomes CancelButton. For YesNoCancel that makes Cancel the
            // AcceptButton and No the CancelButton; for YesNo, No is both.
            foreach (var result in ResultsFor(buttons))
            {
                var button = new Button { Text = TextFor(result), DialogResult = result, Width = 90 };
                panel.Controls.Add(button);
                if (AcceptButton == null) AcceptButton = button;
                if (result == DialogResult.Cancel || result == DialogResult.No) CancelButton = button;
            }
            Controls.Add(label);
            Controls.Add(panel);
        }

        private static DialogResult[] ResultsFor(MessageBoxButtons buttons)
        {
            // Laid out right to left, so the last listed button stands leftmost.
            switch (buttons)
            {
                case MessageBoxButtons.YesNo: return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Cancel, DialogResult.Retry };
                // Any other value, AbortRetryIgnore and OK among them, gets a single OK button.
                default: return new[] { DialogResult.OK };
            }
        }

        private static string TextFor(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Yes: return Resources1.Yes;
                case DialogResult.No: return Resources1.No;
                case DialogResult.Cancel: return Resources1.Cancel;
                case DialogResult.Retry: return Resources1.Retry;
                // Results without a case of their own, OK among them, are labelled with the OK
                // text.
                default: return Resources1.OK;
            }
        }

        internal static string Brand(string text, params string[] componentNames)
        {
            // With no component names, the list placeholder becomes an empty string. For example,
            // "[PRODUCTDISPLAYNAME] needs [COMPONENTNAMELIST]" with names A and B becomes the
            // product name followed by " needs A, B".
            return (text ?? string.Empty).Replace("[PRODUCTDISPLAYNAME]", OemData.Instance.ProductName)
                .Replace("[COMPONENTNAMELIST]", string.Join(", ", componentNames));
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, params string[] componentNames)
        {
            return Show(text, string.Empty, buttons, componentNames);
        }

        public static DialogResult Show(string text, string caption, string unused)
        {
            return Show(text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, params string[] componentNames)
        {
            var owner = DialogOwner;
            // Called off the owner's UI thread, the whole call is re-entered on that thread
            // through Invoke, which blocks until the user answers and then returns the result.
            if (owner != null && owner.InvokeRequired)
            {
                return (DialogResult)owner.Invoke(new System.Func<DialogResult>(() => Show(text, caption, buttons, componentNames)));
            }
            using (var dialog = new MessageDialog(Brand(text, componentNames), caption, buttons))
            {
                // The using block disposes the form after ShowDialog returns; a modal form is only
                // hidden when it closes, so it needs this.
                return owner != null && !owner.IsDisposed && owner.Visible ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            }
        }
    }
}
