using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Resources;

namespace MeltaTor.Shared.Properties
{
    /// <summary>
    /// Resources of the shared library. The button artwork files are not in the repository, so the
    /// bitmaps are plain placeholders drawn here (a coloured button face of the size of the mdpi
    /// artwork); the string resources have none.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("MeltaTor.Shared.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap OKArtboard_1mdpi
        {
            get { return placeholder(Color.FromArgb(0, 120, 60)); }
        }

        internal static Bitmap cancel_closeArtboard_1mdpi
        {
            get { return placeholder(Color.FromArgb(150, 150, 150)); }
        }

        private static Bitmap placeholder(Color face)
        {
            var bitmap = new Bitmap(90, 30);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var brush = new SolidBrush(face))
                {
                    g.FillRectangle(brush, 1, 1, 88, 28);
                }
            }
            return bitmap;
        }
    }
}
