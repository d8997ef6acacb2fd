using System.Windows.Media;

namespace BPAClientServices
{
    public static class IconXamlExtensions
    {
        /// <summary>
        /// Any failure inside Read yields null instead of an exception, including a null string,
        /// bad XAML or the wrong root type.
        /// </summary>
        public static DrawingImage TryRead(this IconXaml xaml)
        {
            try
            {
                return xaml.Read();
            }
            catch
            {
                return null;
            }
        }
    }
}
