/*
 * Extends GroupBox so that, when an Image is set, it draws its own frame, blanks the frame line
 * behind the caption, and draws the caption to the right of the image. Without an image, the
 * default GroupBox painting is used.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Tool
{
    internal class ImageGroupBox : GroupBox
    {
        private const int DEFAULT_ALLIGMENT = 5;
        private const int MINIMUM_TEXT_SIZE = 1;
        private const int DEFAULT_IMAGE_ALLIGN = 5;

        public Image Image { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Image != null)
            {
                DrawGroupBox(e.Graphics);
                DrawIcon(e.Graphics);
            }
            else
            {
                base.OnPaint(e);
            }
        }

        private void DrawGroupBox(Graphics graphics)
        {
            // Moves the frame down 5 pixels and shortens it by the same amount, so the top border
            // runs through the caption area.
            Rectangle rect = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y + DEFAULT_ALLIGMENT, this.ClientRectangle.Width, this.ClientRectangle.Height - DEFAULT_ALLIGMENT);

            GroupBoxRenderer.DrawGroupBox(graphics, rect, this.Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);
            // The caption starts 5 pixels plus the image width from the left edge. For example, a
            // 16-pixel image gives xstart 21.
            int xstart = rect.X + DEFAULT_ALLIGMENT + Image.Width;
            int width = (int)graphics.MeasureString(this.Text, this.Font).Width;
            // Keeps the width at least 1 even for empty text.
            width = width < MINIMUM_TEXT_SIZE ? MINIMUM_TEXT_SIZE : width;
            int xstop = xstart + width + 1;
            // Two lines in the parent's back color erase the border under the caption. This needs
            // a non-null Parent.
            using (Brush brush = new SolidBrush(this.Parent.BackColor))
            {
                Pen pen = new Pen(brush);
                graphics.DrawLine(pen, xstart, rect.Y, xstop, rect.Y); //first line of the group box
                graphics.DrawLine(pen, xstart, rect.Y + 1, xstop, rect.Y + 1); //second line of the group box
            }
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
            {
                graphics.DrawString(this.Text, this.Font, brush, xstart, 0);
            }
        }

        private void DrawIcon(Graphics graphics)
        {
            // The image is drawn at x 5, y 0, at its natural size.
            Rectangle imageRectangle = new Rectangle(DEFAULT_ALLIGMENT, 0, Image.Width, Image.Height);
            graphics.DrawImage(Image, imageRectangle);
        }
    }
}
