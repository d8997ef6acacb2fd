/*
 * Builds an in-memory XML Schema made of one top-level element whose anonymous complex type holds
 * a sequence. The constructor sets that sequence as OwnerSequence from the base class, so content
 * added through the base goes into it. The finished schema can be read as the XmlSchema object, as
 * serialized text, or as an XmlDocument.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using RALVANO.IntegrationToolSDK;
using System.Text;
using System.Xml.Serialization;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// Class that holds methods to generate xml schema's
    /// </summary>

    public class SchemaGen : SchemaGenObject
    {
        private XmlSchema _xmlSchema;
        private XmlSchemaSequence _mainSequence;

        public SchemaGen(String objectName)
        {
            _xmlSchema = new XmlSchema();
            // Qualified elements and unqualified attributes set how instance documents must write
            // names.
            _xmlSchema.ElementFormDefault = XmlSchemaForm.Qualified;
            _xmlSchema.AttributeFormDefault = XmlSchemaForm.Unqualified;
            _xmlSchema.Version = "1.0";
            // Namespaces
            XmlSerializerNamespaces xsns = new XmlSerializerNamespaces();
            xsns.Add("xs", "http://www.w3.org/2001/XMLSchema");
            xsns.Add("tc", "http://www.allador-software.com/ns/tcschemaextensions");
            _xmlSchema.Namespaces = xsns;

            CreateMainSequenceElement(objectName);
            // Must come after CreateMainSequenceElement, because _mainSequence is unset until that
            // call.
            OwnerSequence = _mainSequence;                                                
            
        }

        private void CreateMainSequenceElement( String elementName)
        {
            XmlSchemaElement element = new XmlSchemaElement();
            XmlSchemaComplexType complexType = new XmlSchemaComplexType();

            _mainSequence = new XmlSchemaSequence();
            complexType.Particle = _mainSequence;
            element.SchemaType = complexType;
            element.Name = elementName;
            _xmlSchema.Items.Add(element);
        }
 

        public String XmlSchemaString 
        { 
            get {
                var sb = new StringBuilder();  
                var xmlWriter = XmlWriter.Create(sb);
                _xmlSchema.Write(xmlWriter);
                return sb.ToString(); 
            }
        }

        public XmlSchema XmlSchema 
        { 
            get {
                return _xmlSchema;
            } 
        }

        public XmlDocument XmlSchemaDocument
        {
            get
            {
                // Builds a new document on each read, so changes to it do not affect _xmlSchema.
                return XmlUtils.XmlDocFromXmlSchema(_xmlSchema);
            }
        }
 

    }
}
