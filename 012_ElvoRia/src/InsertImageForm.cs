/*
 * Collects an image source and alternate text in a small dialog built on ColumnsFormBase. Browse
 * fills the source with the chosen file's full path; a URL or resource name can be typed in
 * instead. Validate2 rejects a blank source.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ElvoRia
{
    /// <summary>Asks for an image's source (a file, a URL or a resource name) and its text.</summary>
    public class InsertImageForm : ColumnsFormBase
    {
        private readonly TextBox source = new TextBox { Width = 310 };
        private readonly TextBox alternate = new TextBox { Width = 310 };

        public InsertImageForm()
        {
            Text = "Insert Image";
            Size = new Size(360, 220);
            AddLabel("Source:");
            Body.Controls.Add(source);
            var browse = new Button { Text = "Browse...", AutoSize = true };
            browse.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.svg|All files|*.*" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK) source.Text = dialog.FileName;
                }
            };
            Body.Controls.Add(browse);
            AddLabel("Alternate text:");
            Body.Controls.Add(alternate);
        }

        public string Source => source.Text;

        public string AlternateText => alternate.Text;

        /// <summary>
        /// Returns the message to show for a blank or whitespace-only source, and null when the
        /// input passes.
        /// </summary>
        protected override string Validate2() => string.IsNullOrWhiteSpace(Source) ? "Enter the image source." : null;
    }
}
