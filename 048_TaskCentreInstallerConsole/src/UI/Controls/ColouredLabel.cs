/*
 * A label that swaps to AlternateTextColor while hovered and restores its earlier colour when the
 * mouse leaves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaskCentre_Installer_Console.UI.Controls
{
    /// <summary>
    /// A label that shows AlternateTextColor while the mouse is over it.
    /// </summary>
    public class ColouredLabel : Label
    {
        private Color _defaultColor;

        public Color AlternateTextColor { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The colour is captured on each enter, so a ForeColor set while the mouse was away is
            // the one restored. An empty alternate leaves the colour unchanged.
            _defaultColor = ForeColor;
            if (!AlternateTextColor.IsEmpty)
                ForeColor = AlternateTextColor;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!_defaultColor.IsEmpty)
                ForeColor = _defaultColor;
            base.OnMouseLeave(e);
        }
    }
}
