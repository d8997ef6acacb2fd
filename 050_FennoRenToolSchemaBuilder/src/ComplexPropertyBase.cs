/*
 * Builds one optional element with an anonymous complex type and an inner sequence, for a nested
 * group of properties. The constructor creates the element and points the inherited OwnerSequence
 * at its inner sequence, so AddProperty calls on this object add children inside it. Named string
 * attributes such as TypeKind and FriendlyName are kept in a list. A parent SchemaGenObject's
 * AddComplexProperty later writes their non-null values onto SchemaElement as extension attributes
 * and appends the element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace FennoRen.ToolSchemaBuilder
{
    public class ComplexPropertyBase : SchemaGenObject
    {
        public ComplexPropertyBase(string propertyName, string typeKind, bool unbounded)
        {
            _propertyAttributes = new List<PropertyAttribute>();
            SetPropertyAttribute("TypeKind", typeKind);

            // The name is decoded for the FriendlyName attribute and re-encoded as the element
            // name, so "Order_x0020_Line" gives friendly name "Order Line" and element name
            // "Order_x0020_Line".
            var encodedPropertyName = XmlConvert.DecodeName(propertyName);
            SetPropertyAttribute("FriendlyName", encodedPropertyName);
            OwnerSequence = GetSequence(encodedPropertyName, typeKind, true, unbounded);
        }

        public XmlSchemaElement SchemaElement
        {
            get { return _schemaElement; }
        }

        public string TypeKind
        {
            get
            {
                return GetPropertyAttribute("TypeKind");
            }
            set
            {
                SetPropertyAttribute("TypeKind", value);
            }
        }

        private XmlSchemaSequence GetSequence(string propertyName, string collectionKind, bool optional, bool unbounded)
        {
            var xmlSchemaElement = new XmlSchemaElement();
            var xmlSchemaComplexType = new XmlSchemaComplexType();
            var xmlSchemaSequence = new XmlSchemaSequence();
            var encodedPropertyName = XmlConvert.EncodeLocalName(propertyName);
            xmlSchemaElement.Name = encodedPropertyName;
            xmlSchemaComplexType.Particle = xmlSchemaSequence;
            xmlSchemaElement.SchemaType = xmlSchemaComplexType;
            // Unbounded sets maxOccurs to "unbounded"; the constructor always passes optional as
            // true, so minOccurs is always "0".
            if (unbounded)
            {
                xmlSchemaElement.MaxOccursString = "unbounded";
            }
            if (optional)
            {
                xmlSchemaElement.MinOccursString = "0";
            }
            _schemaElement = xmlSchemaElement;
            return xmlSchemaSequence;
        }

        public IEnumerable<PropertyAttribute> GetAttributes()
        {
            return _propertyAttributes;
        }

        protected string GetPropertyAttribute(string attributeName)
        {
            PropertyAttribute item = _propertyAttributes.FirstOrDefault(pa => pa.AttributeName == attributeName);

            if (item != null)
            {
                return item.AttributeValue;
            }
            return null;
        }

        protected void SetPropertyAttribute(string attributeName, string attributeValue)
        {
            // Null removes an existing entry, but a missing name is added even when its value is
            // null; such entries are skipped when attributes are written.
            PropertyAttribute item = _propertyAttributes.FirstOrDefault(pa => pa.AttributeName == attributeName);

            if (item != null)
            {
                if (attributeValue != null)
                {
                    item.AttributeValue = attributeValue;
                }
                else
                {
                    _propertyAttributes.Remove(item);
                }
            }
            else
            {
                _propertyAttributes.Add(new PropertyAttribute
                {
                    AttributeName = attributeName,
                    AttributeValue = attributeValue
                });
            }
        }

        private XmlSchemaElement _schemaElement;

        private List<PropertyAttribute> _propertyAttributes;
    }
}
