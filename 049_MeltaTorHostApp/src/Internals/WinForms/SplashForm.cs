/*
 * Defines the splash contract and a borderless, centred WinForms window that implements it with a
 * title, a label line, a text line and a progress bar at fixed pixel positions. SetStatus updates
 * those controls and repaints at once while the form is visible, and CloseSplash closes the form.
 */
using System.Drawing;
using System.Windows.Forms;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.HostApp.Internals.WinForms
{
    public interface ISplashScreenManager
    {
        /// <summary>Shows what is being done; a null label keeps the current one.</summary>
        void SetStatus(string label, string text, uint percent);

        void CloseSplash();
    }

    /// <summary>Window shown while the add-ins load: product name, current step and a progress bar.</summary>
    internal class SplashForm : Form, ISplashScreenManager
    {
        private readonly Label _title = new Label();
        private readonly Label _label = new Label();
        private readonly Label _text = new Label();
        private readonly ProgressBar _progress = new ProgressBar();

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ClientSize = new Size(420, 150);
            _title.Font = new Font(Font.FontFamily, 14F, FontStyle.Bold);
            _title.SetBounds(16, 14, 388, 30);
            _title.Text = ResourceSharedHelper.Configurator;
            _label.SetBounds(16, 56, 388, 18);
            _text.SetBounds(16, 76, 388, 18);
            _progress.SetBounds(16, 110, 388, 18);
            Controls.AddRange(new Control[] { _title, _label, _text, _progress });
        }

        public string StatusText
        {
            get { return _text.Text; }
        }

        public void SetStatus(string label, string text, uint percent)
        {
            if (label != null)
            {
                _label.Text = label;
            }
            // A null text clears the line, unlike a null label, which keeps its old value.
            _text.Text = text ?? string.Empty;
            // ProgressBar.Value throws outside 0..100, so percent is capped at 100; being
            // unsigned, it can't go below 0.
            _progress.Value = (int)System.Math.Min(100u, percent);
            // Refresh forces an immediate repaint, so updates show while the calling thread keeps
            // working.
            if (Visible)
            {
                Refresh();
            }
        }

        public void CloseSplash()
        {
            Close();
        }
    }
}
