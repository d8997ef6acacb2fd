using System.Xml;

namespace Tool
{
    public static class ObjectName
    {
        /// <summary>
        /// Encodes a raw object / operation name
        /// </summary>
        /// <param name="rawName">The raw object / operation name</param>
        /// <returns>The encoded name</returns>
        public static string Encode(string rawName)
        {
            // Object and operation names must be valid XML names. EncodeLocalName escapes other
            // characters as _xHHHH_ and Decode reverses this, so "My Task" becomes
            // "My_x0020_Task".
            return XmlConvert.EncodeLocalName(rawName);
        }

        /// <summary>
        /// Decodes an encoded object / operation name
        /// </summary>
        /// <param name="encodedName">The encoded object / operation name</param>
        /// <returns>The raw name</returns>
        public static string Decode(string encodedName)
        {
            return XmlConvert.DecodeName(encodedName);
        }
    }
}
