/*
 * Adds the attribute to the list and sets its value; the list holds the same object, so the value
 * shows there too.
 */
using System.Collections.Generic;
using System.Xml;

namespace FennoRen.ToolSchemaBuilder
{
    public static class XmlAttributeListHelper
    {
        public static void AddAttribute(this List<XmlAttribute> context, XmlAttribute newAttribute, string attributeValue)
        {
            context.Add(newAttribute);
            newAttribute.Value = attributeValue;
        }
    }
}
