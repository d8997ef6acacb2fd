using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using RALVANO.StrongTypes;

namespace Tool.Shared.Helpers
{
    /// <summary>
    /// Schema helpers shared by the editor, the mapping tab and the runtime.
    /// </summary>
    public static class DtlHelper
    {
        /// <summary>Root and row element names of the XML a recordset is turned into.</summary>
        public const string RecordsetRootName = "Recordset";
        public const string RecordsetRowName = "Row";

        public static XmlSchema GetSchemaFromString(string schema)
        {
            using (var reader = new StringReader(schema))
            {
                return XmlSchema.Read(reader, null);
            }
        }

        public static XmlSchemaSet GetSetFromSchemaCompiled(XmlSchema schema)
        {
            var set = new XmlSchemaSet();
            set.Add(schema);
            set.Compile();
            return set;
        }

        /// <summary>
        /// A compiled set holding the schema text, or an empty set for empty text.
        /// </summary>
        public static XmlSchemaSet GetSetFromString(string schema)
        {
            if (string.IsNullOrEmpty(schema))
            {
                return new XmlSchemaSet();
            }

            return GetSetFromSchemaCompiled(GetSchemaFromString(schema));
        }

        /// <summary>
        /// The schema written indented, with a UTF-8 declaration.
        /// </summary>
        public static string SchemaToString(XmlSchema schema)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                {
                    schema.Write(writer);
                }

                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// The element name a column is written under (names that are no XML names are encoded).
        /// </summary>
        public static string GetColumnElementName(string columnName)
        {
            return XmlConvert.EncodeLocalName(columnName);
        }

        /// <summary>
        /// The schema of the XML a recordset is turned into:
        /// &lt;Recordset&gt;&lt;Row&gt;&lt;column&gt;value&lt;/column&gt;...&lt;/Row&gt;...&lt;/Recordset&gt;.
        /// </summary>
        public static string GetRecordsetSchema(IEnumerable<ColumnDescriptor> columns)
        {
            var schema = new XmlSchema { ElementFormDefault = XmlSchemaForm.Qualified };
            var columnSequence = new XmlSchemaSequence();
            foreach (var column in columns)
            {
                columnSequence.Items.Add(new XmlSchemaElement
                {
                    Name = GetColumnElementName(column.ColumnName),
                    MinOccurs = 0,
                    SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema")
                });
            }

            var rowSequence = new XmlSchemaSequence();
            rowSequence.Items.Add(new XmlSchemaElement
            {
                Name = RecordsetRowName,
                MinOccurs = 0,
                MaxOccursString = "unbounded",
                SchemaType = new XmlSchemaComplexType { Particle = columnSequence }
            });

            schema.Items.Add(new XmlSchemaElement
            {
                Name = RecordsetRootName,
                SchemaType = new XmlSchemaComplexType { Particle = rowSequence }
            });

            return SchemaToString(schema);
        }
    }
}
