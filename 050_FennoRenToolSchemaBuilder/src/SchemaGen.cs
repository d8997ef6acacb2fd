/*
 * Builds the root of an XML Schema: one top-level element whose anonymous complex type holds the
 * main sequence. The constructor stores that sequence as the inherited OwnerSequence, so later
 * AddProperty and AddComplexProperty calls fill it. The root element gets extension attributes for
 * the object ID and, when given, the table, operation and friendly names. The finished schema can
 * be read as the live XmlSchema, as a string or as a fresh XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using FennoRen.ToolSchemaBuilder.XmlHelpers;

namespace FennoRen.ToolSchemaBuilder
{
    public class SchemaGen : SchemaGenObject
    {
        public SchemaGen(string objectName, string friendlyName, int objectID, string tableName, string operationName)
        {
            _xmlSchema = new XmlSchema();
            // Local elements are written qualified and attributes unqualified; the xs and tc
            // prefixes are declared for the serialized output.
            _xmlSchema.ElementFormDefault = XmlSchemaForm.Qualified;
            _xmlSchema.AttributeFormDefault = XmlSchemaForm.Unqualified;
            _xmlSchema.Version = "1.0";
            var xmlSerializerNamespaces = new XmlSerializerNamespaces();
            xmlSerializerNamespaces.Add("xs", XmlNamespaces.XmlSchemaNS);
            xmlSerializerNamespaces.Add("tc", XmlNamespaces.TcSchemaExtensionsNS);
            _xmlSchema.Namespaces = xmlSerializerNamespaces;
            // Must run before OwnerSequence is set, since it creates _mainSequence. The name is
            // encoded, so "Sales Order" becomes "Sales_x0020_Order".
            var xmlSchemaElement = CreateMainSequenceElement(XmlConvert.EncodeLocalName(objectName));
            SetElementAttributes(xmlSchemaElement, friendlyName, objectID, tableName, operationName);
            OwnerSequence = _mainSequence;
        }

        private XmlSchemaElement CreateMainSequenceElement(string elementName)
        {
            var xmlSchemaElement = new XmlSchemaElement();
            var xmlSchemaComplexType = new XmlSchemaComplexType();
            _mainSequence = new XmlSchemaSequence();
            xmlSchemaComplexType.Particle = _mainSequence;
            xmlSchemaElement.SchemaType = xmlSchemaComplexType;
            xmlSchemaElement.Name = elementName;
            _xmlSchema.Items.Add(xmlSchemaElement);
            return xmlSchemaElement;
        }

        private void SetElementAttributes(XmlSchemaElement element, string friendlyName, int objectID, string tableName, string operationName)
        {
            var xmlAttributeList = new List<XmlAttribute>();
            var xmlDocument = new XmlDocument();
            var xmlAttribute = xmlDocument.CreateAttribute("ObjectID", XmlNamespaces.TcSchemaExtensionsNS);
            // ObjectID is always written; each of the other three is added only when not null, in
            // the order table, operation, friendly name.
            xmlAttribute.Value = Convert.ToString(objectID);
            xmlAttributeList.Add(xmlAttribute);
            if (tableName != null)
            {
                var xmlAttribute2 = xmlDocument.CreateAttribute("TableName", XmlNamespaces.TcSchemaExtensionsNS);
                xmlAttribute2.Value = tableName;
                xmlAttributeList.Add(xmlAttribute2);
            }
            if (operationName != null)
            {
                var xmlAttribute3 = xmlDocument.CreateAttribute("OperationName", XmlNamespaces.TcSchemaExtensionsNS);
                xmlAttribute3.Value = operationName;
                xmlAttributeList.Add(xmlAttribute3);
            }
            if (friendlyName != null)
            {
                var xmlAttribute4 = xmlDocument.CreateAttribute("FriendlyName", XmlNamespaces.TcSchemaExtensionsNS);
                xmlAttribute4.Value = friendlyName;
                xmlAttributeList.Add(xmlAttribute4);
            }
            // Replaces any extension attributes already on the element.
            element.UnhandledAttributes = xmlAttributeList.ToArray();
        }

        public string XmlSchemaString
        {
            get
            {
                var stringBuilder = new StringBuilder();
                var xmlWriter = XmlWriter.Create(stringBuilder);
                // Writes the current state each time it is read, so properties added later appear
                // in the next string.
                _xmlSchema.Write(xmlWriter);
                return stringBuilder.ToString();
            }
        }

        public XmlSchema XmlSchema
        {
            get { return _xmlSchema; }
        }

        public XmlDocument XmlSchemaDocument
        {
            get
            {
                // Serializes on each read, so edits to the returned document do not change the
                // schema.
                return XmlUtils.XmlDocFromXmlSchema(_xmlSchema);
            }
        }

        private XmlSchema _xmlSchema;

        private XmlSchemaSequence _mainSequence;
    }
}
