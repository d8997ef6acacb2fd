/*
 * Formats numbers, text and dates for output; each method takes a small options object whose
 * Format supplies the culture-specific symbols and separators.
 */
using System;
using System.Globalization;

namespace MinoFen
{
    public class DataFormatterTextFormatInfo
    {
        public bool Trim = false;
        public bool Raw = false;
    }

    public class DataFormatterDateTimeFormatInfo
    {
        public DateTimeFormatInfo Format;
        public string Pattern;
    }

    public class DataFormatterNumericFormatInfo
    {
        public NumberFormatInfo Format;
    }

    public class DataFormatterCurrencyFormatInfo
    {
        public NumberFormatInfo Format;
    }

    public static class DataFormatter
    {
        public static string FormatNumber(decimal value, DataFormatterNumericFormatInfo format)
        {
            // "N" uses the provider's group separator and NumberDecimalDigits; with the invariant
            // culture 1234.5m becomes "1,234.50".
            return String.Format(format.Format, "{0:N}", value);
        }

        public static string Format(string value, DataFormatterTextFormatInfo format)
        {
            // value could be null
            if (value != null)
            {
                if (format.Trim) value = value.Trim();
            }
            // A null value comes back as null; other text is trimmed only when Trim is set.
            return value;
        }

        public static string Format(System.DateTime value, DataFormatterDateTimeFormatInfo format)
        {
            // A null Pattern falls back to the general "G" format of the given provider.
            return value.ToString(format.Pattern, format.Format);
        }

        public static string FormatCurrency(decimal value, DataFormatterCurrencyFormatInfo format)
        {
            // "C" adds the provider's currency symbol and uses its CurrencyDecimalDigits.
            return String.Format(format.Format, "{0:C}", value);
        }
    }
}
