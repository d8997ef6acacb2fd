/*
 * Typed accessors for the attributes of header and entry elements, plus serialized-length helpers
 * used to track rawDataLength. Every accessor, setters included, needs the attribute to exist
 * already and throws ArgumentException otherwise; setters never create one.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal static class ModularizedTksxFileXElementExtentions
    {
        public static string Id(this XElement element)
        {
            var attribute = GetAttribute(element, "id");
            return attribute.Value;
        }

        public static long DataOffset(this XElement element)
        {
            var attribute = GetAttribute(element, "dataOffset");
            // long.Parse throws on empty or non-numeric text, so such a dataOffset cannot be read
            // as a number.
            return long.Parse(attribute.Value);
        }

        public static void SetDataOffset(this XElement element, long offset)
        {
            var attribute = GetAttribute(element, "dataOffset");
            attribute.Value = offset.ToString();
        }

        public static void SetDataLength(this XElement element, long offset)
        {
            var attribute = GetAttribute(element, "dataLength");
            attribute.Value = offset.ToString();
        }

        public static long DataLength(this XElement element)
        {
            var attribute = GetAttribute(element, "dataLength");
            return long.Parse(attribute.Value);
        }

        public static void SetRawDataLength(this XElement element, long offset)
        {
            var attribute = GetAttribute(element, "rawDataLength");
            attribute.Value = offset.ToString();
        }

        public static long RawDataLength(this XElement element)
        {
            var attribute = GetAttribute(element, "rawDataLength");
            return long.Parse(attribute.Value);
        }

        public static void SetId(this XElement element, string value)
        {
            var attribute = GetAttribute(element, "id");
            attribute.Value = value;
        }

        public static string FileId(this XElement element)
        {
            var attribute = GetAttribute(element, "fileId");
            return attribute.Value;
        }

        public static void SetFileId(this XElement element, string value)
        {
            var attribute = GetAttribute(element, "fileId");
            attribute.Value = value;
        }

        public static Guid ToGuid(
            this String stringValue
        )
        {
            // Throws FormatException for text that is not a GUID.
            return Guid.Parse(stringValue);
        }

        /// <summary>
        /// Counts the characters of the unindented serialization, so an entry with id "a" and no
        /// content gives 16. EntryContentStore adds and subtracts these counts to keep
        /// rawDataLength current.
        /// </summary>
        public static long AsStringLength(this XElement element) => element.AsString().Length;

        public static string AsString(this XElement element)
            => element.ToString(SaveOptions.DisableFormatting);

        private static XAttribute GetAttribute(
            XElement element,
            string attributeName
        )
        {
            var attribute = element.Attribute(attributeName);
            if (attribute == null)
            {
                // Failing here means a header lacking an attribute is never read as a default
                // value or updated without it.
                throw new ArgumentException($"{attributeName} is not present for the element: {element.Name}");
            }
            return attribute;
        }
    }
}
