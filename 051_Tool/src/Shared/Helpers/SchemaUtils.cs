/*
 * Generates sample XML instances from XSD and looks up step output schemas. CreateElement and
 * AddParticle recurse through the compiled schema's post-compilation types. They share a set of
 * the complex types on the current descent chain, which stops recursive types from looping. The
 * ExampleValue overloads supply lexically valid text for simple content, preferring enumeration
 * values and fixed or default attribute values. Untyped or anyType declarations abort the walk
 * with a localized AnyTypeErrorException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using RALVANO.StrongTypes;
using Tool.Exceptions;
using Tool.Shared.Localization;

namespace Tool.Shared.Helpers
{
    /// <summary>
    /// Builds example instance documents from schemas and reads the schemas of step outputs.
    /// </summary>
    public class SchemaUtils
    {
        /// <summary>
        /// An example document for the first global element of the schema: every element once
        /// (the first branch of a choice), every attribute, and values valid for their types, so
        /// that the document validates and carries type information afterwards. Recursive types
        /// stop where they would repeat. An element or attribute of xs:anyType throws
        /// AnyTypeErrorException.
        /// </summary>
        public string CreateExampleXML(XmlSchema schema)
        {
            // The schema must be compiled before the walk because ElementSchemaType, AttributeUses
            // and ContentTypeParticle are only filled in by compilation. Compilation errors
            // propagate to the caller.
            var set = DtlHelper.GetSetFromSchemaCompiled(schema);
            var root = set.GlobalElements.Values.Cast<XmlSchemaElement>().FirstOrDefault();
            var doc = new XmlDocument();
            if (root == null)
            {
                return string.Empty;
            }

            doc.AppendChild(CreateElement(doc, root, new HashSet<XmlSchemaType>()));
            return doc.OuterXml;
        }

        private static XmlElement CreateElement(XmlDocument doc, XmlSchemaElement declaration, HashSet<XmlSchemaType> path)
        {
            var type = declaration.ElementSchemaType;
            var element = doc.CreateElement(declaration.QualifiedName.Name, declaration.QualifiedName.Namespace);

            // A missing type and xs:anyType are treated alike. The message appends the declaration
            // name, for example "... (Customer)".
            if (type == null
                || (type.QualifiedName.Name == "anyType" && type.QualifiedName.Namespace == XmlSchema.Namespace))
            {
                throw new AnyTypeErrorException(AnyTypeMessage(declaration.QualifiedName.Name));
            }

            if (type is XmlSchemaSimpleType simpleType)
            {
                element.InnerText = ExampleValue(simpleType);
                return element;
            }

            var complexType = (XmlSchemaComplexType)type;
            foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values)
            {
                // An attribute typed as anySimpleType reports the AnyAtomicType code and is
                // rejected in the same way.
                if (attribute.AttributeSchemaType == null || attribute.AttributeSchemaType.TypeCode == XmlTypeCode.AnyAtomicType)
                {
                    throw new AnyTypeErrorException(AnyTypeMessage(attribute.QualifiedName.Name));
                }

                // A fixed value takes precedence over a default, which in turn takes precedence
                // over a generated example, so a fixed="v1" attribute is always written as "v1".
                var value = attribute.FixedValue ?? attribute.DefaultValue ?? ExampleValue(attribute.AttributeSchemaType);
                element.SetAttribute(attribute.QualifiedName.Name, attribute.QualifiedName.Namespace, value);
            }

            // Simple content gets text from its datatype's code only. Attributes were already set
            // above, and enumeration facets on the content are not consulted here.
            if (complexType.ContentType == XmlSchemaContentType.TextOnly && complexType.Datatype != null)
            {
                element.InnerText = ExampleValue(complexType.Datatype.TypeCode, null);
                return element;
            }

            // If this type is already being expanded higher up, the element keeps its attributes
            // but gets no children. For a Node type containing a Node child, the output is one
            // Node holding one empty Node.
            if (path.Contains(type))
            {
                return element;
            }

            path.Add(type);
            AddParticle(doc, element, complexType.ContentTypeParticle, path);
            // Removing the type on the way back makes this a path rather than a visited set.
            // Sibling elements of the same type are therefore expanded in full.
            path.Remove(type);
            return element;
        }

        private static void AddParticle(XmlDocument doc, XmlElement parent, XmlSchemaParticle particle, HashSet<XmlSchemaType> path)
        {
            switch (particle)
            {
                // Each element is written once, whatever its minOccurs or maxOccurs.
                case XmlSchemaElement element:
                    parent.AppendChild(CreateElement(doc, element, path));
                    break;
                // The choice case must precede the group case because XmlSchemaChoice derives from
                // XmlSchemaGroupBase. Sequences and all groups fall through to the group case, and
                // wildcards add nothing.
                case XmlSchemaChoice choice:
                    if (choice.Items.Count > 0)
                    {
                        AddParticle(doc, parent, (XmlSchemaParticle)choice.Items[0], path);
                    }
                    break;
                case XmlSchemaGroupBase group:
                    foreach (XmlSchemaParticle item in group.Items)
                    {
                        AddParticle(doc, parent, item, path);
                    }
                    break;
            }
        }

        private static string ExampleValue(XmlSchemaSimpleType type)
        {
            if (type.Content is XmlSchemaSimpleTypeRestriction restriction)
            {
                // Only an enumeration declared directly on this type's restriction is used, and
                // the first one wins. List and union types fall back to the type code.
                var enumeration = restriction.Facets.OfType<XmlSchemaEnumerationFacet>().FirstOrDefault();
                if (enumeration != null)
                {
                    return enumeration.Value;
                }
            }

            return ExampleValue(type.TypeCode, type);
        }

        private static string ExampleValue(XmlTypeCode typeCode, XmlSchemaSimpleType type)
        {
            // Each value is the simplest lexically valid form for its type. PositiveInteger gets
            // "1" because "0" is out of range, and NegativeInteger gets "-1". Strings and any code
            // not listed get "a".
            switch (typeCode)
            {
                case XmlTypeCode.Boolean: return "true";
                case XmlTypeCode.Decimal:
                case XmlTypeCode.Float:
                case XmlTypeCode.Double:
                case XmlTypeCode.Integer:
                case XmlTypeCode.NonNegativeInteger:
                case XmlTypeCode.Long:
                case XmlTypeCode.Int:
                case XmlTypeCode.Short:
                case XmlTypeCode.Byte:
                case XmlTypeCode.UnsignedLong:
                case XmlTypeCode.UnsignedInt:
                case XmlTypeCode.UnsignedShort:
                case XmlTypeCode.UnsignedByte: return "0";
                case XmlTypeCode.PositiveInteger: return "1";
                case XmlTypeCode.NonPositiveInteger: return "0";
                case XmlTypeCode.NegativeInteger: return "-1";
                case XmlTypeCode.Date: return "2000-01-01";
                case XmlTypeCode.DateTime: return "2000-01-01T00:00:00";
                case XmlTypeCode.Time: return "00:00:00";
                case XmlTypeCode.Duration: return "P1D";
                case XmlTypeCode.GYear: return "2000";
                case XmlTypeCode.GYearMonth: return "2000-01";
                case XmlTypeCode.GMonth: return "--01";
                case XmlTypeCode.GMonthDay: return "--01-01";
                case XmlTypeCode.GDay: return "---01";
                case XmlTypeCode.HexBinary: return "00";
                case XmlTypeCode.Base64Binary: return "AA==";
                case XmlTypeCode.AnyUri: return "http://localhost/";
                case XmlTypeCode.QName: return "a";
                default:
                    return "a";
            }
        }

        private static string AnyTypeMessage(string name)
        {
            // The default text is used when the language provider has no entry, and the offending
            // name is appended in parentheses.
            return DttLanguageProvider.GetString(38u, 64u, "<The selected input data source contains reference to a data type that cannot be resolved. Please amend the output schema structure, or use the Predefined or Custom Schema options to specify the expected structure at runtime.>") + " (" + name + ")";
        }

        /// <summary>
        /// The schema of a step output property, read from the owning tool's configuration:
        /// "XSD_Schema_&lt;parameter&gt;" first, then "XSD Schema".
        /// </summary>
        public static string GetParameterSchema(ICustomObjectInformation parameterInfo, string parameterName)
        {
            // The parameter-specific key wins. A missing, empty or non-string value falls back to
            // the shared key, and if both are absent the result is an empty string.
            var schema = parameterInfo.GetConfigField("XSD_Schema_" + parameterName) as string;
            if (string.IsNullOrEmpty(schema))
            {
                schema = parameterInfo.GetConfigField("XSD Schema") as string;
            }

            return schema ?? string.Empty;
        }
    }
}
