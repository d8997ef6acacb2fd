using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace Tool.Shared.Helpers
{
    /// <summary>
    /// Puts a stored output schema into the form the tool exposes and validates against: the
    /// schema is read and written back indented with a UTF-8 declaration (the tree editor writes
    /// UTF-16 ones), so other tools can load it from bytes as well as from text.
    /// </summary>
    public class XmlSchemaDecorator
    {
        private readonly string _schemaString;

        public XmlSchemaDecorator(string schemaString)
        {
            _schemaString = schemaString;
        }

        public string GetXmlSchemaString()
        {
            XmlSchema schema;
            using (var reader = new StringReader(_schemaString))
            {
                schema = XmlSchema.Read(reader, null);
            }

            return DtlHelper.SchemaToString(schema);
        }
    }
}
