/*
 * Produces a sample XML document from a schema by compiling a private copy, taking its first
 * top-level element and recursively walking each complex type's content particle, creating one
 * empty element per element particle. CreateExample starts the walk through AddContent and
 * AddParticle, which pass down the element path, the complex types already on that path and the
 * depth. In the preserving mode the walk also fills the instance dictionary with each path's
 * occurrence bounds. RestorePreservedAttributesInInferredSchema reads that dictionary later on the
 * same instance, so the preserving call must come first, and each new preserving call discards the
 * earlier bounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Builds example documents from a schema's first top-level element: every element the schema
    /// allows appears once, leaves empty. The tree example also carries the element's tc:
    /// extension attributes (FriendlyName, Key, Required, ...) without namespace, which the mapper
    /// trees read. The "preserving" variant records each element's minOccurs/maxOccurs by path, so
    /// that a schema inferred from the example can get them back.
    /// </summary>
    public class SchemaUtils
    {
        /// <summary>
        /// Caps element nesting so that deep schemas stop expanding after 32 levels below the root.
        /// </summary>
        private const int MaxDepth = 32;
        /// <summary>
        /// Keyed by element path such as "/Order/Line", valued by the (minOccurs, maxOccurs)
        /// strings as written in the schema. It is written only when the preserving mode is on.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<string, string>> _preservedOccurs = new Dictionary<string, KeyValuePair<string, string>>();

        /// <summary>Example XML without attributes.</summary>
        public string CreateExampleXML(XmlSchema schema)
        {
            return CreateExample(schema, false, false);
        }

        /// <summary>Example XML whose elements carry the schema's extension attributes.</summary>
        public string CreateTreeExampleXML(XmlSchema schema)
        {
            return CreateExample(schema, true, false);
        }

        /// <summary>
        /// Example XML without attributes; each element's minOccurs/maxOccurs is kept by this
        /// instance for RestorePreservedAttributesInInferredSchema.
        /// </summary>
        public string CreateTreeExampleXMLPreservingMinAndMaxOccurs(XmlSchema schema)
        {
            // Cleared here so that restoring matches only the example built most recently.
            _preservedOccurs.Clear();
            return CreateExample(schema, false, true);
        }

        /// <summary>
        /// Puts the kept minOccurs/maxOccurs back on the elements of a schema inferred from the
        /// preserving example (matched by element path) and returns the changed document.
        /// </summary>
        public XmlDocument RestorePreservedAttributesInInferredSchema(XmlDocument inferredSchema)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(inferredSchema.NameTable);
            ns.AddNamespace("xs", XmlSchema.Namespace);
            // Only the top-level declarations are selected; RestoreOccurs descends from each of
            // them.
            foreach (XmlElement element in inferredSchema.SelectNodes("/xs:schema/xs:element", ns))
                RestoreOccurs(element, "", ns);
            return inferredSchema;
        }

        private void RestoreOccurs(XmlElement element, string parentPath, XmlNamespaceManager ns)
        {
            string path = parentPath + "/" + element.GetAttribute("name");
            KeyValuePair<string, string> occurs;
            // The root has no recorded bounds, because CreateExample records only children, so
            // top-level elements are skipped.
            bool topLevel = element.ParentNode is XmlElement && ((XmlElement)element.ParentNode).LocalName == "schema";
            if (!topLevel && _preservedOccurs.TryGetValue(path, out occurs))
            {
                SetOrRemove(element, "minOccurs", occurs.Key);
                SetOrRemove(element, "maxOccurs", occurs.Value);
            }
            // Visits only elements that sit directly inside the compositor of an inline complex
            // type, which is the shape the inferred schemas use.
            foreach (XmlElement child in element.SelectNodes("./xs:complexType/*/xs:element", ns))
                RestoreOccurs(child, path, ns);
        }

        private static void SetOrRemove(XmlElement element, string name, string value)
        {
            // "1" is the XSD default for both attributes, so dropping it means the same as writing
            // it. For example, a kept ("0","unbounded") sets both attributes, and a kept ("1","1")
            // removes any bounds the inference added.
            if (value == null || value == "1")
                element.RemoveAttribute(name);
            else
                element.SetAttribute(name, value);
        }

        private string CreateExample(XmlSchema schema, bool withAttributes, bool preserveOccurs)
        {
            if (schema == null)
                throw new ArgumentNullException("schema");

            // Work on a fresh copy so the caller's schema object is not compiled into another set.
            XmlSchema copy;
            using (StringWriter writer = new StringWriter())
            {
                schema.Write(writer);
                using (StringReader reader = new StringReader(writer.ToString()))
                    copy = XmlSchema.Read(reader, null);
            }
            XmlSchemaSet set = new XmlSchemaSet();
            // The resolver lets the set load included or imported schemas by URL during Compile.
            set.XmlResolver = new XmlUrlResolver();
            set.Add(copy);
            // With UPA checking off, schemas whose content models are ambiguous still compile
            // instead of throwing.
            set.CompilationSettings.EnableUpaCheck = false;
            set.Compile();

            // Takes the first element in document order; any later top-level elements appear only
            // where another element references them.
            XmlSchemaElement root = null;
            foreach (XmlSchemaObject item in copy.Items)
            {
                root = item as XmlSchemaElement;
                if (root != null)
                    break;
            }
            if (root == null)
                throw new XmlSchemaException("The schema has no top-level element.");

            XmlDocument doc = new XmlDocument();
            XmlElement rootElement = CreateElement(doc, root, root, withAttributes);
            doc.AppendChild(rootElement);
            AddContent(doc, rootElement, root, set, withAttributes, preserveOccurs, "/" + root.Name, new List<XmlSchemaType>(), 0);
            return doc.OuterXml;
        }

        private static XmlElement CreateElement(XmlDocument doc, XmlSchemaElement declaration, XmlSchemaElement use, bool withAttributes)
        {
            // Falls back to the declared Name when no qualified name was set on the declaration.
            XmlQualifiedName name = declaration.QualifiedName.IsEmpty ? new XmlQualifiedName(declaration.Name) : declaration.QualifiedName;
            XmlElement element = doc.CreateElement(name.Name, name.Namespace);
            if (withAttributes)
            {
                AddExtensionAttributes(element, use.UnhandledAttributes);
                if (!ReferenceEquals(use, declaration))
                    AddExtensionAttributes(element, declaration.UnhandledAttributes);
            }
            return element;
        }

        private static void AddExtensionAttributes(XmlElement element, XmlAttribute[] attributes)
        {
            if (attributes == null)
                return;
            foreach (XmlAttribute attribute in attributes)
            {
                // Namespace declarations are skipped. An attribute whose local name is already
                // present is not overwritten, so the use's attributes, added first, win over the
                // declaration's.
                if (attribute.NamespaceURI == "http://www.w3.org/2000/xmlns/" || element.HasAttribute(attribute.LocalName))
                    continue;
                element.SetAttribute(attribute.LocalName, attribute.Value);
            }
        }

        private void AddContent(XmlDocument doc, XmlElement element, XmlSchemaElement declaration, XmlSchemaSet set, bool withAttributes, bool preserveOccurs, string path, List<XmlSchemaType> typesOnPath, int depth)
        {
            XmlSchemaComplexType complexType = declaration.ElementSchemaType as XmlSchemaComplexType;
            // A complex type already on the current path stops the recursion. For example, a Node
            // type containing a Node element yields <Node><Node/></Node>, with the inner element
            // left empty.
            if (complexType == null || depth >= MaxDepth || typesOnPath.Contains(complexType))
                return;
            typesOnPath.Add(complexType);
            AddParticle(doc, element, complexType.ContentTypeParticle, set, withAttributes, preserveOccurs, path, typesOnPath, depth);
            // Removed after the subtree is finished, so sibling branches can still expand the same
            // type.
            typesOnPath.Remove(complexType);
        }

        private void AddParticle(XmlDocument doc, XmlElement parent, XmlSchemaParticle particle, XmlSchemaSet set, bool withAttributes, bool preserveOccurs, string path, List<XmlSchemaType> typesOnPath, int depth)
        {
            XmlSchemaGroupBase group = particle as XmlSchemaGroupBase;
            if (group != null)
            {
                // Every item of a choice is emitted as well, so the example holds all alternatives
                // side by side.
                foreach (XmlSchemaObject item in group.Items)
                {
                    XmlSchemaParticle child = item as XmlSchemaParticle;
                    if (child != null)
                        AddParticle(doc, parent, child, set, withAttributes, preserveOccurs, path, typesOnPath, depth);
                }
                return;
            }

            XmlSchemaGroupRef groupRef = particle as XmlSchemaGroupRef;
            if (groupRef != null)
            {
                if (groupRef.Particle != null)
                    AddParticle(doc, parent, groupRef.Particle, set, withAttributes, preserveOccurs, path, typesOnPath, depth);
                return;
            }

            XmlSchemaElement use = particle as XmlSchemaElement;
            if (use == null)
                return; // xs:any and empty particles add nothing

            XmlSchemaElement declaration = use;
            // A ref is resolved against the compiled set's global elements. If it is not found
            // there, the particle itself serves as the declaration.
            if (!use.RefName.IsEmpty && set.GlobalElements.Contains(use.RefName))
                declaration = (XmlSchemaElement)set.GlobalElements[use.RefName];

            XmlElement element = CreateElement(doc, declaration, use, withAttributes);
            parent.AppendChild(element);
            // Built from the local name, which matches the name attribute that RestoreOccurs reads
            // from the inferred schema.
            string childPath = path + "/" + element.LocalName;
            // When a path repeats, for example the same name appearing twice in a sequence, the
            // bounds of the first occurrence are kept. Absent bounds are stored as "1".
            if (preserveOccurs && !_preservedOccurs.ContainsKey(childPath))
                _preservedOccurs[childPath] = new KeyValuePair<string, string>(use.MinOccursString ?? "1", use.MaxOccursString ?? "1");
            AddContent(doc, element, declaration, set, withAttributes, preserveOccurs, childPath, typesOnPath, depth + 1);
        }
    }
}
