/*
 * Recognises strings wrapped as "{=" ... "}" and extracts the text between prefix and suffix;
 * TryParse checks with IsValid before cutting, so it returns no marker for a string IsValid
 * rejects.
 */
using System;

namespace MinoFen
{
    public class BpaMarker
    {
        private const string BpaMarkerPrefix = "{=";
        private const string BpaMarkerSuffix = "}";
        private static readonly int BpaMarkerMinLength = BpaMarkerPrefix.Length + BpaMarkerSuffix.Length;

        public string Value { get; private set; }

        public static bool IsValid(string value)
        {
            if (value == null) return false;
            if (value.Length < BpaMarkerMinLength) return false;
            if (!value.StartsWith(BpaMarkerPrefix)) return false;
            if (!value.EndsWith(BpaMarkerSuffix)) return false;
            return true;
        }

        public static bool TryParse(string value, out BpaMarker marker)
        {
            marker = null;
            if (!IsValid(value)) return false;
            // Example: "{=abc}" has length 6, so this takes 6 - 2 - 1 = 3 characters from index 2,
            // giving "abc"; "{=}" gives an empty Value.
            var markerValue = value.Substring(
                startIndex: 2,
                length: value.Length - 2 - 1 // bpa marker prefix and suffix
                );
            marker = new BpaMarker { Value = markerValue };
            return true;
        }
    }
}
