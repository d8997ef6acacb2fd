/*
 * Holds a XAML string for a vector icon and parses it on demand into a WPF DrawingImage.
 */
using System.IO;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;

namespace BPAClientServices
{
    public class IconXaml
    {
        private readonly string xaml;

        public IconXaml(string xaml)
        {
            this.xaml = xaml;
        }

        /// <summary>
        /// Each call parses the string again. Malformed XAML throws from XamlReader.Load, and a
        /// root element that is not a DrawingImage throws InvalidCastException.
        /// </summary>
        public DrawingImage Read()
        {
            using (var stringReader = new StringReader(xaml))
            using (var xmlReader = new XmlTextReader(stringReader))
            {
                // DTDs are rejected and no resolver is set, so parsing does not fetch external
                // entities.
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                xmlReader.XmlResolver = null;
                var image = (DrawingImage)XamlReader.Load(xmlReader);
                return image;
            }
        }
    }
}
