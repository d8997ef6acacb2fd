/*
 * Shows a dialog whose property grid edits the field format view models handed to Settings.
 * Assigning Settings loads them into the grid, and the grid writes the user's changes straight
 * into those objects, so the caller reads the results from its own array after the dialog closes.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElvoRia
{
    /// <summary>
    /// Edits one or more field formats in a property grid; the view models are changed in place.
    /// </summary>
    public class FieldFormatEditorForm : Form
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private FieldFormatViewModel[] settings;

        public FieldFormatEditorForm()
        {
            Text = "Field Format";
            Size = new Size(420, 420);
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public FieldFormatViewModel[] Settings
        {
            get => settings;
            set
            {
                settings = value;
                // A null array clears the grid; with several objects the grid shows only the
                // properties they share.
                grid.SelectedObjects = (value ?? new FieldFormatViewModel[0]).Cast<object>().ToArray();
            }
        }
    }
}
