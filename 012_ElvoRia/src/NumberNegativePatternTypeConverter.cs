/*
 * Converts between a negative-number pattern index and a sample string shown in a property grid.
 * It offers only the five listed samples as an exclusive drop-down.
 */
using MinoFen;
using MinoFen.Formatters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;



namespace ElvoRia
{
    public class NumberNegativePatternTypeConverter : TypeConverter
    {
        private static readonly string[] strings = new string[] { "(1.1)", "-1.1", "- 1.1", "1.1-", "1.1 -", };
        /// <summary>
        /// Indexes 0 to 4, one per sample string, so the position of each sample is its pattern
        /// number.
        /// </summary>
        private static readonly int[] ints = Enumerable.Range(0, strings.Length).ToArray();

        /// <summary>
        /// Both dictionaries pair the same index and string in opposite directions, for example "-
        /// 1.1" with 2.
        /// </summary>
        private static readonly Dictionary<string, int> stringToInt =
            ints.Zip(strings, (a, b) => new { a, b }).ToDictionary(e => e.b, e => e.a);

        private static readonly Dictionary<int, string> intToString =
            strings.Zip(ints, (a, b) => new { a, b }).ToDictionary(e => e.b, e => e.a);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type t) {
            return t == typeof(string);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return sourceType == typeof(string);
        }
        /// <summary>
        /// Any string not among the samples throws KeyNotFoundException, and so does an int outside
        /// 0 to 4 passed to ConvertTo.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            return stringToInt[(string)value];
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            return intToString[(int)value];
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
            return true;
        }
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            return new StandardValuesCollection(ints);
        }
    }

}
