/*
 * Registers an attached ImageSource property named Image, with a default of null, that any element
 * can carry; GetImage and SetImage are the accessor pair that XAML uses to read and write it.
 */
using System.Windows;
using System.Windows.Media;

namespace BPAClientControl.Services.Behaviours
{
    public class ImageButton
    {
        public static readonly DependencyProperty ImageProperty;

        public static ImageSource GetImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ImageProperty);
        }

        public static void SetImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageProperty, value);
        }

        static ImageButton()
        {
            var metadata = new FrameworkPropertyMetadata(null);
            ImageProperty = DependencyProperty.RegisterAttached("Image", typeof(ImageSource), typeof(ImageButton), metadata);

        }

    }
}
