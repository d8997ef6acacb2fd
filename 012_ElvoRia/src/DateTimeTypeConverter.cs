using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace ElvoRia
{
    /// <summary>
    /// Offers the standard date and time patterns of the current culture for the Pattern property;
    /// any other pattern may still be typed.
    /// </summary>
    public class DateTimeTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => false;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var patterns = CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns().Distinct().ToArray();
            return new StandardValuesCollection(patterns);
        }
    }
}
