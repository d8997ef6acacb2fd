/*
 * Converts an Int32 binding source to its string text and back; blank or non-digit text becomes 0,
 * and all-digit text too large for Int32 becomes Int32.MaxValue.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace BPAControls
{
    [ValueConversion(typeof(Int32), typeof(String))]
    public class NumericUpDownValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var conv = value is Int32 ? (Int32)value : 0;

            return conv.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
			var strValue = (String)value;

			if (String.IsNullOrWhiteSpace(strValue))
				return 0;

			Int32 intValue;

			var strBuilder = new StringBuilder(strValue);

			// Any character that is not a digit, a minus sign included, returns 0, so "12a" and
			// "-5" both become 0.
			foreach(var chart in strBuilder.ToString())
				if (!Char.IsDigit(chart))
					return 0;
			if (Int32.TryParse(strValue, out intValue))
			{
				return intValue;
			}

			// Reached only when every character is a digit but parsing fails by overflow, e.g.
			// "99999999999".
			return Int32.MaxValue;
        }
    }
}
