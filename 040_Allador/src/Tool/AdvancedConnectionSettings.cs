/*
 * A modal dialog that edits three connection values: a port, an HTTPS flag and a router. Callers
 * set the properties before showing it and read them back after it closes. The values present when
 * the form is first shown are captured, and they are written back into the controls when the
 * dialog closes with any result other than OK. The properties read and write the controls
 * directly, so their values always match what is on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tool
{
    /// <summary>
    /// The advanced connection settings dialog: port number (0 = the scheme's default), HTTPS, and
    /// router. The Default* values are what "Defaults" restores.
    /// </summary>
    public class AdvancedConnectionSettings : Form
    {
        /// <summary>
        /// The range 0–65535 set here is why the PortNumber setter clamps: NumericUpDown throws
        /// ArgumentOutOfRangeException for a Value outside Minimum..Maximum.
        /// </summary>
        private readonly NumericUpDown _port = new NumericUpDown { Location = new Point(110, 12), Width = 90, Minimum = 0, Maximum = 65535, Name = "portNumber" };
        private readonly CheckBox _https = new CheckBox { Location = new Point(110, 40), AutoSize = true, Text = "Use HTTPS", Name = "useHttps" };
        private readonly TextBox _router = new TextBox { Location = new Point(110, 66), Width = 200, Name = "router" };

        public AdvancedConnectionSettings()
        {
            Button ok = new Button { Text = "OK", Location = new Point(154, 100), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(235, 100), DialogResult = DialogResult.Cancel };
            Button defaults = new Button { Text = "Defaults", Location = new Point(12, 100) };
            // Defaults only rewrites the controls; the values are kept only if the user then
            // presses OK, because Cancel restores the captured ones.
            defaults.Click += (s, e) => { PortNumber = DefaultPort; UseHttps = false; Router = DefaultRouter; };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Port number:", Location = new Point(12, 14), AutoSize = true }, _port,
                _https,
                new Label { Text = "Router:", Location = new Point(12, 69), AutoSize = true }, _router,
                defaults, ok, cancel
            });
            // Enter presses OK and Esc presses Cancel; both buttons close the dialog through their
            // DialogResult.
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(322, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Advanced Connection Settings";
            _initial = new object[3];
            // The snapshot is taken at Shown rather than in the constructor, so it holds the
            // values the caller assigned before calling ShowDialog.
            Shown += (s, e) => _initial = new object[] { PortNumber, UseHttps, Router };
            FormClosed += (s, e) =>
            {
                // Cancel keeps the values the dialog was opened with.
                if (DialogResult != DialogResult.OK)
                {
                    PortNumber = (int)_initial[0];
                    UseHttps = (bool)_initial[1];
                    Router = (string)_initial[2];
                }
            };
        }

        /// <summary>
        /// Holds the port, HTTPS flag and router in that order; FormClosed casts each slot back by
        /// position.
        /// </summary>
        private object[] _initial;

        public int DefaultPort { get; set; }
        public string DefaultRouter { get; set; }

        public int PortNumber
        {
            get { return (int)_port.Value; }
            // Out-of-range input is clamped, not rejected: 70000 becomes 65535 and -5 becomes 0.
            set { _port.Value = Math.Max(0, Math.Min(65535, value)); }
        }

        public bool UseHttps
        {
            get { return _https.Checked; }
            set { _https.Checked = value; }
        }

        public string Router
        {
            get { return _router.Text; }
            // Null is stored as an empty string, so Router never returns null.
            set { _router.Text = value ?? ""; }
        }
    }
}
