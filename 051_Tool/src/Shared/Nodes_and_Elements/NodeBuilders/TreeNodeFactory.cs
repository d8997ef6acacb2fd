/*
 * Turns an element of a schema-validated XML document into a Node or Element for the structure
 * tree, taking its details from the schema information attached during validation. When no
 * declaration is attached, the values from the item's parameterless constructor stay in place.
 */
using System.Xml;
using System.Xml.Schema;

namespace Tool.Shared.Nodes_and_Elements.NodeBuilders
{
    /// <summary>
    /// Builds structure tree items from the elements of a validated example document: the name,
    /// minOccurs/maxOccurs of the element's declaration and, for elements, the data type.
    /// </summary>
    public class TreeNodeFactory
    {
        public T Build<T>(XmlNode xmlNode) where T : BaseNode, new()
        {
            var item = new T();
            // A fresh item has no NameChanged handlers yet, so this rename always takes effect.
            item.Name = xmlNode.LocalName;

            var declaration = xmlNode.SchemaInfo?.SchemaElement;
            if (declaration != null)
            {
                // An absent attribute leaves the string empty, and the XSD default of 1 is written
                // out, so a plain declaration gives "1".."1" and maxOccurs="unbounded" is copied
                // as it stands.
                item.MinOccurs = string.IsNullOrEmpty(declaration.MinOccursString) ? "1" : declaration.MinOccursString;
                item.MaxOccurs = string.IsNullOrEmpty(declaration.MaxOccursString) ? "1" : declaration.MaxOccursString;
            }

            if (item is Element element)
            {
                var type = xmlNode.SchemaInfo?.SchemaType;
                // A complex type with simple content (an element with attributes around an xs:int
                // value) carries its value type in Datatype.
                if (type is XmlSchemaComplexType complexType && complexType.Datatype != null)
                {
                    element.Type = complexType.Datatype.TypeCode;
                }
                else if (type != null && type.TypeCode >= XmlTypeCode.String)
                {
                    element.Type = type.TypeCode;
                }
                else
                {
                    element.Type = XmlTypeCode.String;
                }
            }

            return item;
        }
    }
}
