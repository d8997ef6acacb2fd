/*
 * Converts a GDI+ Icon into a WPF ImageSource by way of a GDI bitmap handle.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BPAClientServices
{
    public static class IconExtensions
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(System.IntPtr hObject);

        public static ImageSource ToImageSource(this Icon icon)
        {
            Bitmap bitmap = icon.ToBitmap();
            // GetHbitmap creates a new GDI bitmap that the caller owns. It must be released with
            // DeleteObject after the WPF source is created from it, or the handle leaks.
            var iconBitmapHandle = bitmap.GetHbitmap();

            var iconImageSource = Imaging.CreateBitmapSourceFromHBitmap(
                iconBitmapHandle,
                System.IntPtr.Zero,
                System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            // A failed delete throws Win32Exception. Because SetLastError is set on the import,
            // the exception carries the last Win32 error.
            if (!DeleteObject(iconBitmapHandle))
            {
                throw new Win32Exception();
            }

            return iconImageSource;
        }
    }
}
