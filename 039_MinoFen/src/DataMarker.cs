/*
 * Tags strings as fields or nodes by prefixing a fixed marker, tests for either marker, and strips
 * a marker again; wrapping and unwrapping the same kind round-trips, e.g. WrapField("a") gives
 * "__bpa-fah-field__a" and UnwrapField turns it back into "a".
 */
using System;

namespace MinoFen
{
    public static class DataMarker
    {
        public const string Field = "__bpa-fah-field__";
        public const string Node = "__bpa-fah-node__";

        public static bool IsWrapped(string str)
        {
            return Is(str, Field) || Is(str, Node);
        }

        public static string UnwrapField(string str)
        {
            return Unwrap(str, Field);
        }

        public static string UnwrapNode(string str)
        {
            return Unwrap(str, Node);
        }

        private static string Wrap(string value, string marker)
        {
            return marker + value;
        }

        private static string Unwrap(string value, string marker)
        {
            // A string without this marker, including one carrying the other marker, is returned
            // unchanged.
            if (!Is(value, marker)) return value;
            return value.Substring(marker.Length);
        }

        public static string WrapField(string str)
        {
            return Wrap(str, Field);
        }

        public static bool Is(string str, string marker)
        {
            // Null is treated as empty, so it never counts as marked.
            return (str ?? string.Empty).StartsWith(marker);
        }

        public static bool IsNode(string str)
        {
            return Is(str, Node);
        }

        public static bool IsField(string str)
        {
            return Is(str, Field);
        }

        public static string WrapNode(string str)
        {
            return Wrap(str, Node);
        }
    }
}
