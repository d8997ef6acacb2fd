/*
 * Produces the ErrorXML output document and a matching XSD. GetXml records an optional exception
 * and copies the raw input in, importing it as nodes when it parses and storing it as escaped text
 * when it does not. GetSchema describes that shape. It reuses the input schema's global
 * declarations when they have no target namespace and can be read; otherwise InputData accepts any
 * content unvalidated.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Tool.Shared.Helpers;

namespace Tool.Shared.ErrorSchema
{
    /// <summary>
    /// Builds the ErrorXML output and its schema:
    /// &lt;ErrorData&gt;&lt;Error&gt;&lt;Message/&gt;&lt;Type/&gt;&lt;/Error&gt;&lt;InputData&gt;input&lt;/InputData&gt;&lt;/ErrorData&gt;.
    /// Error is there only when the run failed; InputData holds the raw input, as XML when it is
    /// well-formed and as text otherwise.
    /// </summary>
    public class ErrorXmlProvider
    {
        private const string XsNamespace = "http://www.w3.org/2001/XMLSchema";

        public string GetXml(string rawInputData, Exception exception)
        {
            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("ErrorData"));

            if (exception != null)
            {
                var error = root.AppendChild(doc.CreateElement("Error"));
                error.AppendChild(doc.CreateElement("Message")).InnerText = exception.Message;
                // Only the short type name is written, for example "XmlException" without its
                // namespace.
                error.AppendChild(doc.CreateElement("Type")).InnerText = exception.GetType().Name;
            }

            // InputData is always written, even when the input is empty.
            var inputData = root.AppendChild(doc.CreateElement("InputData"));
            if (!string.IsNullOrEmpty(rawInputData))
            {
                try
                {
                    var input = new XmlDocument();
                    input.LoadXml(rawInputData);
                    // ImportNode is required because the root belongs to another document. Only
                    // the document element is copied, so any declaration, comments or processing
                    // instructions outside it are dropped.
                    inputData.AppendChild(doc.ImportNode(input.DocumentElement, true));
                }
                catch (XmlException)
                {
                    // Setting InnerText escapes markup, so unparsable input such as "<a>" is kept
                    // as literal text. The mixed content type below allows this.
                    inputData.InnerText = rawInputData;
                }
            }

            return doc.OuterXml;
        }

        /// <summary>
        /// The error schema. The global elements of the input schema (when there is one) are
        /// copied in and allowed inside InputData; otherwise InputData takes any content.
        /// </summary>
        public string GetSchema(string inputSchema)
        {
            var schema = new XmlSchema
            {
                ElementFormDefault = XmlSchemaForm.Qualified,
                AttributeFormDefault = XmlSchemaForm.Unqualified
            };

            XmlSchema source = null;
            if (!string.IsNullOrEmpty(inputSchema))
            {
                try
                {
                    source = XmlSchema.Read(new StringReader(inputSchema), null);
                    // The references built below name elements without a namespace, so a schema
                    // with a target namespace is dropped and the any-content fallback is used.
                    if (!string.IsNullOrEmpty(source.TargetNamespace))
                    {
                        source = null;
                    }
                }
                catch (Exception)
                {
                    source = null;
                }
            }

            var rootSequence = new XmlSchemaSequence();
            schema.Items.Add(new XmlSchemaElement
            {
                Name = "ErrorData",
                SchemaType = new XmlSchemaComplexType { Particle = rootSequence }
            });

            var errorSequence = new XmlSchemaSequence();
            errorSequence.Items.Add(new XmlSchemaElement { Name = "Message", SchemaTypeName = new XmlQualifiedName("string", XsNamespace) });
            errorSequence.Items.Add(new XmlSchemaElement { Name = "Type", SchemaTypeName = new XmlQualifiedName("string", XsNamespace) });
            rootSequence.Items.Add(new XmlSchemaElement
            {
                Name = "Error",
                MinOccurs = 0,
                SchemaType = new XmlSchemaComplexType { Particle = errorSequence }
            });

            var inputType = new XmlSchemaComplexType { IsMixed = true };
            if (source == null)
            {
                var anySequence = new XmlSchemaSequence();
                // Skip processing means nothing inside InputData is validated, and any number of
                // elements of any namespace is allowed.
                anySequence.Items.Add(new XmlSchemaAny { MinOccurs = 0, MaxOccursString = "unbounded", ProcessContents = XmlSchemaContentProcessing.Skip });
                inputType.Particle = anySequence;
            }
            else
            {
                // maxOccurs stays at its default of one, so InputData holds at most one of the
                // input schema's global elements, or only text.
                var choice = new XmlSchemaChoice { MinOccurs = 0 };
                foreach (XmlSchemaObject item in source.Items)
                {
                    if (item is XmlSchemaElement element)
                    {
                        choice.Items.Add(new XmlSchemaElement { RefName = new XmlQualifiedName(element.Name) });
                    }

                    // Every top-level item is copied, not only elements, so types and groups that
                    // the referenced elements use still resolve in the combined schema.
                    schema.Items.Add(item);
                }

                inputType.Particle = choice;
            }

            rootSequence.Items.Add(new XmlSchemaElement { Name = "InputData", MinOccurs = 0, SchemaType = inputType });

            return DtlHelper.SchemaToString(schema);
        }
    }
}
