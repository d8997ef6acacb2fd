/*
 * Converts between XmlSchema objects, strings and XmlDocuments by serializing and re-parsing text.
 * Reading from a string passes an empty handler, so schema errors reported through it are ignored.
 * Reading from a document passes no handler, so such errors throw.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace FennoRen.ToolSchemaBuilder.XmlHelpers
{
    public class XmlUtils
    {
        public static XmlSchema XmlSchemaFromString(string xmlString)
        {
            return XmlSchema.Read(new StringReader(xmlString), ValidationCallback);
        }

        public static string StringFromXmlSchema(XmlSchema xmlSchema)
        {
            var writer = new StringWriter();
            xmlSchema.Write(writer);
            return writer.ToString();
        }
    
        public static XmlDocument XmlDocFromXmlSchema(XmlSchema xmlSchema)
        {
            // The document is a new copy built from the text.
            var schemaString = StringFromXmlSchema(xmlSchema);
            var doc = new XmlDocument();
            doc.LoadXml(schemaString);
            return doc;
        }

        public static XmlSchema XmlSchemaFromXmlDoc(XmlDocument xmlSchemaDoc)
        {
            return XmlSchema.Read(new StringReader(xmlSchemaDoc.OuterXml), null);
        }
        
        private static void ValidationCallback(object sender, ValidationEventArgs args)
        {
        }
    }
}
