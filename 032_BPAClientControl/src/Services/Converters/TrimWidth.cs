/*
 * Subtracts a fixed margin, given as a string parameter, from a width without going below zero.
 * Example: 250 with "50" gives 200, and 30 with "50" gives 0; ConvertBack adds the margin back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BPAClientControl.Services.Converters
{
    internal class TrimWidth : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var width = (double)value;
            var trimwidth = double.Parse((string)parameter);

            if (width < trimwidth)
                width = 0;
            return width == 0? width : width - trimwidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value + double.Parse((string)parameter);
        }
    }
}
