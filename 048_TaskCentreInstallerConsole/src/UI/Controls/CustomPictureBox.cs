/*
 * A tile button whose image and background follow hovering, raising ColorChanged each time the
 * background really changes. Every property setter redraws in the unhovered state, and clicks are
 * dropped while the box is Inactive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaskCentre_Installer_Console.UI.Controls
{
    /// <summary>
    /// A tile button: it shows DefaultImage on DefaultColor and, while hovered and when
    /// ChangeBackgrouds is set, AlternateImage on AlternateBackColor. A disabled box ignores clicks
    /// and hovering, and so does an installed one with DisableWhenInstalled.
    /// </summary>
    public class CustomPictureBox : PictureBox
    {
        private Image _defaultImage;
        private Color _defaultColor;
        private bool _isDisabled;
        private bool _hovered;

        public event EventHandler ColorChanged;

        public Image AlternateImage { get; set; }

        public Color AlternateBackColor { get; set; }

        public bool ChangeBackgrouds { get; set; }

        public bool DisableWhenInstalled { get; set; }

        public bool Unlicensed { get; set; }

        public Image DefaultImage
        {
            get { return _defaultImage; }
            set
            {
                _defaultImage = value;
                Refresh(false);
            }
        }

        public Color DefaultColor
        {
            get { return _defaultColor; }
            set
            {
                _defaultColor = value;
                Refresh(false);
            }
        }

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                _isDisabled = value;
                // The hand cursor shows only while the box is enabled.
                Cursor = value ? Cursors.Default : Cursors.Hand;
                Refresh(false);
            }
        }

        /// <summary>
        /// For example, a box that is IsDisabled and Unlicensed still hovers and takes clicks.
        /// DisableWhenInstalled alone makes the box inactive.
        /// </summary>
        private bool Inactive => (_isDisabled && !Unlicensed) || DisableWhenInstalled;

        private void Refresh(bool hovered)
        {
            // An inactive box never counts as hovered, so it keeps its default look.
            _hovered = hovered && !Inactive;
            Image = _hovered && AlternateImage != null ? AlternateImage : _defaultImage;
            // The background swaps only when ChangeBackgrouds is set and an alternate colour
            // exists; the image swap needs only an AlternateImage.
            var color = _hovered && ChangeBackgrouds && !AlternateBackColor.IsEmpty ? AlternateBackColor : _defaultColor;
            // An empty colour leaves BackColor alone. ColorChanged fires only on a real change, so
            // repeated enter events raise it at most once.
            if (!color.IsEmpty && BackColor != color)
            {
                BackColor = color;
                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Refresh(true);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Refresh(false);
            base.OnMouseLeave(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (Inactive)
                return;
            base.OnClick(e);
        }
    }
}
