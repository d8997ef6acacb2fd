/*
 * Defines an attached Image property, defaulting to null, that any DependencyObject such as a
 * button can carry.
 */
namespace BPAClientServices.BpaMessageBoxControl
{
	using System.Windows;
	using System.Windows.Media;

	/// <summary>
	/// Attached properties to a Button
	/// </summary>
	internal class ImageButton
	{

		/// <summary>
		/// The registered name Image must match the GetImage and SetImage accessors so XAML can
		/// find them.
		/// </summary>
		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.RegisterAttached("Image", typeof(ImageSource), typeof(ImageButton), new System.Windows.FrameworkPropertyMetadata((System.Windows.Media.ImageSource)null));

		public static ImageSource GetImage(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(ImageProperty);
		}

		public static void SetImage(DependencyObject obj, ImageSource value)
		{
			obj.SetValue(ImageProperty, value);
		}

	}
}
