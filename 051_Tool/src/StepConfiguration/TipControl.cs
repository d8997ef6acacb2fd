/*
 * Shows a light-bulb icon beside a text label inside a group box whose caption is the tip title;
 * TipText and TipTitle pass straight through to the label and the group box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Tool.StepConfiguration
{
    /// <summary>
    /// A framed tip: a light bulb, a title and the tip text.
    /// </summary>
    public class TipControl : UserControl
    {
        private readonly GroupBox _groupBox = new GroupBox { Dock = DockStyle.Fill };
        private readonly PictureBox _picture = new PictureBox { Location = new Point(6, 16), Size = new Size(16, 16) };
        private readonly Label _textLabel = new Label
        {
            Location = new Point(28, 16),
            AutoEllipsis = true,
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
        };

        public TipControl()
        {
            // Sized at construction to leave 34 pixels for the icon and 20 for the caption; the
            // four-side anchor keeps those margins as the group box resizes.
            _textLabel.Size = new Size(Width - 34, Height - 20);
            var icon = General.TipLightBulb;
            // Without the icon, the picture box stays empty and only the text shows.
            if (icon != null)
            {
                _picture.Image = icon.ToBitmap();
            }

            _groupBox.Controls.Add(_picture);
            _groupBox.Controls.Add(_textLabel);
            Controls.Add(_groupBox);
        }

        public string TipText
        {
            get { return _textLabel.Text; }
            set { _textLabel.Text = value; }
        }

        public string TipTitle
        {
            get { return _groupBox.Text; }
            set { _groupBox.Text = value; }
        }
    }
}
