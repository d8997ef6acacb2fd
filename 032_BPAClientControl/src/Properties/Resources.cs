using System.Drawing;

namespace BPAClientControl.Properties
{
    /// <summary>The library's images.</summary>
    internal static class Resources
    {
        private static Bitmap _drag;

        /// <summary>The image shown under the cursor while a browser node is dragged: a dotted
        /// frame (drawn once).</summary>
        internal static Bitmap drag
        {
            get
            {
                if (_drag == null)
                {
                    var bitmap = new Bitmap(16, 16);
                    using (var g = Graphics.FromImage(bitmap))
                    using (var pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                    {
                        g.Clear(Color.Transparent);
                        g.DrawRectangle(pen, 1, 1, 13, 13);
                    }
                    _drag = bitmap;
                }
                return _drag;
            }
        }
    }
}
