/*
 * Maps a bool to a Syncfusion DockState for binding: true becomes Dock and false becomes Hidden.
 * Mapping back, Hidden becomes false and every other state becomes true. Both directions throw
 * NotSupportedException on an unexpected input type, and ConvertBack also throws for targets other
 * than bool or bool?.
 */
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Windows.Data;

namespace BPAClientControl.Services.Converters
{
    [ValueConversion(typeof(bool), typeof(DockState))]
    class BooleanToDockState : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value is not a bool, so it throws here as well.
            if (value is bool)
            {
                var b = (bool)value;

                if (b) return DockState.Dock;
                else return DockState.Hidden;
            }

            throw new NotSupportedException("Cannot convert specified type to DockState");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DockState)
            {
                var state = (DockState)value;

                // The nullable target is checked first because GetUnderlyingType returns null for
                // a plain bool, which then falls to the next branch.
                if (Nullable.GetUnderlyingType(targetType) == typeof(bool))
                {
                    if (state == DockState.Hidden) return (bool?)false;
                    else return (bool?)true;
                }
                else if (targetType == typeof(bool)) return state == DockState.Hidden ? false : true;
                else throw new NotSupportedException("Cannot convert to type " + targetType);
            }

            throw new NotSupportedException("Cannot convert type other than DockState to boolean");
        }
    }
}
