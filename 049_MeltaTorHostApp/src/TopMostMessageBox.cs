/*
 * Shows a MessageBox owned by a tiny temporary TopMost form, so the dialog opens in front of other
 * windows. The short overloads default to OK, an Information icon and an empty caption.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MeltaTor.HostApp
{
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string message)
        {
            return Show(message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Show(string message, string title, MessageBoxIcon icon)
        {
            return Show(message, title, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(
            string message, 
            string caption, 
            MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {
            Form topmostForm = new Form();
            topmostForm.Size = new Size(1, 1);

            // Manual start position makes the Location set below take effect.
            topmostForm.StartPosition = FormStartPosition.Manual;
            System.Drawing.Rectangle rect = SystemInformation.VirtualScreen;
            topmostForm.Location = new Point(rect.Bottom + 10, rect.Right + 10);
            topmostForm.Show();
            topmostForm.Focus();
            topmostForm.BringToFront();
            topmostForm.TopMost = true;

            // Blocks until the user closes the box; the owner form is disposed only afterwards.
            DialogResult result = MessageBox.Show(topmostForm, message, caption, buttons, icon);
            topmostForm.Dispose();
            return result;
        }
    }
}
