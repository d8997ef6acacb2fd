/*
 * Adds property elements to a schema sequence and keeps element names unique within it. The
 * convenience AddProperty overloads build a list of named attribute values and all end in the
 * overload that takes occurrence bounds and attributes. That overload creates an element typed in
 * the XML Schema namespace and passes it to AddItem. AddComplexProperty writes a nested element's
 * attributes and appends it the same way. OwnerSequence must be set, by the constructor or a
 * subclass, before any property is added; the parameterless constructor leaves it null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using FennoRen.ToolSchemaBuilder.XmlHelpers;

namespace FennoRen.ToolSchemaBuilder
{
    public class SchemaGenObject
    {
        public SchemaGenObject(XmlSchemaSequence ownerSequence)
        {
            _ownerSequence = ownerSequence;
        }

        public SchemaGenObject()
        {
        }

        protected XmlSchemaSequence OwnerSequence
        {
            get { return _ownerSequence; }
            set { _ownerSequence = value; }
        }

        public void AddProperties(IEnumerable<SimplePropertyBase> properties)
        {
            foreach (SimplePropertyBase property in properties)
            {
                AddProperty(property);
            }
        }

        public void AddProperty(SimplePropertyBase property)
        {
            // Name and type are used as given, without name encoding.
            AddProperty(property.Name, property.Type, property.MinOccurs, property.MaxOccurs, property.GetAttributes());
        }

        public void AddProperty(string propertyName)
        {
            // A plain string property whose friendly name is its name, with no flags set.
            AddProperty(propertyName, "string", propertyName, false, false, false);
        }

        public void AddProperty(string propertyName, string xmlDataType, string friendlyName, bool key, bool required, bool primaryKey)
        {
            // Defaults to minOccurs "0" and maxOccurs "1".
            AddProperty(propertyName, xmlDataType, "0", "1", friendlyName, key, required, primaryKey);
        }

        public void AddSupplementaryReferenceProperty()
        {
            var propertyAttributes = new List<PropertyAttribute>();
            propertyAttributes.Add(new PropertyAttribute { AttributeName = "OriginalType", AttributeValue = "String" });
            propertyAttributes.Add(new PropertyAttribute { AttributeName = "InternalProperty", AttributeValue = "1" });

            // Always a string named SupplementaryReference with OriginalType and InternalProperty
            // attributes; adding it twice replaces the first.
            AddProperty("SupplementaryReference", "string", "0", "1", propertyAttributes);
        }

        public void AddProperty(string propertyName, string xmlDataType, string minOccurs, string maxOccurs, string friendlyName, bool key, bool required, bool primaryKey)
        {
            var propertyAttributes = new List<PropertyAttribute>();
            propertyAttributes.Add(new PropertyAttribute { AttributeName = "FriendlyName", AttributeValue = friendlyName });
            // Only true flags become attributes, written as "True"; false flags are left out
            // rather than written as "False".
            if (key)
            {
                propertyAttributes.Add(new PropertyAttribute { AttributeName = "Key", AttributeValue = Convert.ToString(key) });
            }
            if (required)
            {
                propertyAttributes.Add(new PropertyAttribute { AttributeName = "Required", AttributeValue = Convert.ToString(required) });
            }
            if (primaryKey)
            {
                propertyAttributes.Add(new PropertyAttribute { AttributeName = "PrimaryKey", AttributeValue = Convert.ToString(primaryKey) });
            }
            AddProperty(propertyName, xmlDataType, minOccurs, maxOccurs, propertyAttributes);
        }

        public void AddProperty(string propertyName, string xmlDataType, string minOccurs, string maxOccurs, IEnumerable<PropertyAttribute> attributes)
        {
            var xmlSchemaElement = new XmlSchemaElement();
            var xmlDocument = new XmlDocument();
            xmlSchemaElement.Name = propertyName;
            // The type is a local name in the XML Schema namespace, so "int" becomes xs:int.
            xmlSchemaElement.SchemaTypeName = new XmlQualifiedName(xmlDataType, XmlNamespaces.XmlSchemaNS);
            var xmlAttributeList = new List<XmlAttribute>();
            foreach (PropertyAttribute propertyAttribute in attributes)
            {
                // Null values are skipped, so an entry set to null produces no attribute.
                if (propertyAttribute.AttributeValue != null)
                {
                    xmlAttributeList.AddAttribute(xmlDocument.CreateAttribute(propertyAttribute.AttributeName, XmlNamespaces.TcSchemaExtensionsNS), propertyAttribute.AttributeValue);
                }
            }
            xmlSchemaElement.UnhandledAttributes = xmlAttributeList.ToArray();
            // A null bound leaves that occurrence attribute at its schema default of 1.
            if (minOccurs != null)
            {
                xmlSchemaElement.MinOccursString = minOccurs;
            }
            if (maxOccurs != null)
            {
                xmlSchemaElement.MaxOccursString = maxOccurs;
            }
            AddItem(xmlSchemaElement);
        }

        public void AddComplexProperty(ComplexPropertyBase complexProperty)
        {
            var propertyAttributes = complexProperty.GetAttributes();
            // Attributes are copied at this call, so later changes to the complex property's
            // attributes do not reach the element.
            ApplyPropertyAttributesToElement(propertyAttributes, complexProperty.SchemaElement);
            AddItem(complexProperty.SchemaElement);
        }

        private void ApplyPropertyAttributesToElement(IEnumerable<PropertyAttribute> propertyAttributes, XmlSchemaElement element)
        {
            var xmlDocument = new XmlDocument();
            var xmlAttributeList = new List<XmlAttribute>();
            foreach (PropertyAttribute propertyAttribute in propertyAttributes)
            {
                if (propertyAttribute.AttributeValue != null)
                {
                    xmlAttributeList.AddAttribute(xmlDocument.CreateAttribute(propertyAttribute.AttributeName, XmlNamespaces.TcSchemaExtensionsNS), propertyAttribute.AttributeValue);
                }
            }
            // Replaces, rather than adds to, any attributes already on the element.
            element.UnhandledAttributes = xmlAttributeList.ToArray();
        }

        private void AddItem(XmlSchemaElement item)
        {
            // Unnamed elements skip the name check and are always appended.
            if (!string.IsNullOrEmpty(item.Name))
            {
                if (_onwerSequenceItemNames.Contains(item.Name))
                {
                    // A repeated name removes the first element with that name and appends the new
                    // one, so for A, B, C adding B again gives A, C, B.
                    for (int i = 0; i < _ownerSequence.Items.Count; i++)
                    {
                        var element = _ownerSequence.Items[i] as XmlSchemaElement;
                        if (element != null && element.Name == item.Name)
                        {
                            _ownerSequence.Items.RemoveAt(i);
                            break;
                        }
                    }
                }
                else
                {
                    _onwerSequenceItemNames.Add(item.Name);
                }
            }

            _ownerSequence.Items.Add(item);
        }

        private XmlSchemaSequence _ownerSequence;
        /// <summary>
        /// Holds names added through this object only; elements placed in the sequence by other
        /// code are not checked.
        /// </summary>
        private HashSet<string> _onwerSequenceItemNames = new HashSet<string>();
    }
}
