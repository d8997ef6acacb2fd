/*
 * Provides the tool's icons and small bitmaps, drawn in code as a page with a two-by-two table on
 * it. It also holds a blank UTF-8 HTML page used as the default template and the icon as SVG
 * markup. Every read of an icon or bitmap property draws a new image.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ElvoRia
{
    /// <summary>
    /// The tool's icons, images and default template. The icons are drawn here: a page with a
    /// table on it.
    /// </summary>
    public static class Resources
    {
        public const string DefaultHtml = "<!DOCTYPE html>\r\n<html><head><meta charset=\"utf-8\"><title></title></head><body></body></html>";

        public const string VIconTool =
            "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 32 32\">" +
            "<path d=\"M6 2h14l6 6v22H6z\" fill=\"#fff\" stroke=\"#2b579a\" stroke-width=\"2\"/>" +
            "<path d=\"M10 14h12M10 19h12M10 24h12M16 14v10\" stroke=\"#2b579a\" stroke-width=\"2\"/></svg>";

        public static Icon ToolIcon => MakeIcon(32);
        public static Icon ToolIcon16 => MakeIcon(16);
        public static Icon ToolIcon24 => MakeIcon(24);
        public static Icon ToolIcon32 => MakeIcon(32);
        public static Icon ToolIcon48 => MakeIcon(48);

        /// <summary>
        /// document draws the page with its table; table draws only the table grid.
        /// </summary>
        public static Bitmap document => Draw(16, false);
        public static Bitmap table => Draw(16, true);

        private static Bitmap Draw(int size, bool tableOnly)
        {
            var bitmap = new Bitmap(size, size);
            using (var g = Graphics.FromImage(bitmap))
            using (var pen = new Pen(Color.FromArgb(0x2b, 0x57, 0x9a), System.Math.Max(1, size / 16)))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                // Coordinates sit on a 16-unit grid scaled by u. At size 32, u is 2 and the page
                // is the 20 by 28 rectangle at (6, 2). The pen grows with the size: 1 pixel at 16
                // and 24, 2 at 32 and 3 at 48.
                float u = size / 16f;
                if (!tableOnly)
                {
                    g.FillRectangle(Brushes.White, 3 * u, 1 * u, 10 * u, 14 * u);
                    g.DrawRectangle(pen, 3 * u, 1 * u, 10 * u, 14 * u);
                }
                g.DrawRectangle(pen, 5 * u, 6 * u, 6 * u, 6 * u);
                g.DrawLine(pen, 5 * u, 9 * u, 11 * u, 9 * u);
                g.DrawLine(pen, 8 * u, 6 * u, 8 * u, 12 * u);
            }
            return bitmap;
        }

        private static Icon MakeIcon(int size)
        {
            using (var bitmap = Draw(size, false))
            {
                // GetHicon makes a separate icon handle from the bitmap, so the icon does not
                // depend on the bitmap the using block disposes.
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }
}
