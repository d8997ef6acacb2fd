using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Text;


namespace RALVANO.SchemaGenerator
{
    /// <summary>
    /// SchemaObject class is used to maintain an object used when creating schema and internally by SchemaFileGenerator. It maintains
    /// the list of properties, operations and schema document.
    /// </summary>
    public class SchemaObject
    {
        /// <summary>
        /// The property list starts empty, so reading XmlSchemaDocument on an object with no
        /// properties and no schema set builds a schema with no property elements.
        /// </summary>
        private string _name;
        private string _friendlyName;
        private List<Operation> _operationList;
        private List<Property> _propertyList;
        /// <summary>
        /// Acts as a cache: null means the schema must be rebuilt from the property list on the
        /// next read of XmlSchemaDocument.
        /// </summary>
        private XmlDocument _schemaDocXml;
        /// <summary>
        /// Holds the root element of a sample document with one empty child per property, used only
        /// as input for schema inference.
        /// </summary>
        private XmlElement _tempXmlData;

        public SchemaObject()
        {
            _operationList = new List<Operation>();
            _propertyList = new List<Property>();
        }

        /// <summary>
        /// Adds an operation to this object.
        /// </summary>
        /// <param name="operation">Operation to add.</param>
        public void AddOperation(Operation operation)
        {
            _operationList.Add(operation);
        }

        /// <summary>
        /// Adds a property to this object.
        /// </summary>
        /// <param name="property">Property to add.</param>
        public void AddProperty(Property property)
        {
            // Reset the schema doc to enable rebuilding the xmlschema based on the changed data
            if (_schemaDocXml != null)
            {
                _schemaDocXml = null;
            }

            if(_propertyList == null)
            {
                _propertyList = new List<Property>();
            }
            _propertyList.Add(property);
        }

        /// <summary>
        /// Sets the schema for this object based on the xml data.
        /// </summary>
        /// <param name="xmlData">String containing xml data.</param>
        public void SetSchemaFromXML(string xmlData)
        {
            XmlSchemaInference inference = new XmlSchemaInference();
            XmlSchemaSet set = new XmlSchemaSet();
            StringReader sr = new StringReader(xmlData);

            // Inference sees only element names here, so every property comes out with an inferred
            // type that UpdateTypesInSchema later overwrites.
            set = inference.InferSchema(new XmlTextReader(sr));
            var output = new StringBuilder();
            XmlWriter xwSchema = XmlWriter.Create(output);

            // Write schema data to the string
            foreach (XmlSchema schema in set.Schemas())
            {
                // Declares the tc prefix on each inferred schema so the tc attributes added later
                // serialize with that prefix.
                schema.Namespaces.Add("tc", "http://schemas.vendor.example/ns/tcschemaextensions");
                // All schemas in the set go to one writer, so a set holding more than one schema
                // would yield text that SetSchemaFromXSD cannot load as a single document.
                schema.Write(xwSchema);
            }

            // This replaces any schema document held before, because SetSchemaFromXSD always
            // creates a new document.
            SetSchemaFromXSD(output.ToString());
        }


        /// <summary>
        /// Sets the schema for this object from an XmlSchema.
        /// </summary>
        /// <param name="xmlSchema">Xml schema stored in a string.</param>
        public void SetSchemaFromXSD(string xmlSchema)
        {
            // No validation is done; any well-formed XML is accepted as the schema document.
            _schemaDocXml = new XmlDocument();
            StringReader sr = new StringReader(xmlSchema);
            _schemaDocXml.Load(sr);
        }


        /// <summary>
        /// Sets the name of the object.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Sets a friendly name for the object.
        /// </summary>
        public string FriendlyName
        {
            get { return _friendlyName; }
            set { _friendlyName = value; }
        }


        /// <summary>
        /// Returns the schema document.
        /// </summary>
        public XmlDocument XmlSchemaDocument
        {
            get
            {
                // A schema set from XML or XSD is returned as it stands, without the property
                // types or tc attributes.
                if (_schemaDocXml != null)
                {
                    return _schemaDocXml;
                }

                // Build schema from properties set
                BuildXMLFromPropertyList();
                SetSchemaFromXML(_tempXmlData.OuterXml);

                // Update the types and custom attributes in the current schema document
                UpdateTypesInSchema(_name);
                UpdateCustomAttributesInSchema(_name);
                return _schemaDocXml;
            }
        }

        /// <summary>
        /// Returns the operations of this object.
        /// </summary>
        public List<Operation> Operations
        {
            get { return _operationList; }
        }

        private void BuildXMLFromPropertyList()
        {
            XmlDocument xmlData = null;
            xmlData = new XmlDocument();
            // CreateElement throws if _name is null or not a valid XML name, so Name must be set
            // before the schema is read.
            _tempXmlData = xmlData.CreateElement(_name);
            xmlData.AppendChild(_tempXmlData);

            foreach (Property obj in _propertyList)
            {
                // A property whose name is not a valid XML element name throws here.
                XmlElement element = xmlData.CreateElement(obj.Name);
                _tempXmlData.AppendChild(element);
            }
        }

        private void UpdateTypesInSchema(string objectName)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
            // Maps the empty prefix to no namespace, so the unprefixed names in the XPath queries
            // refer to schema attributes without a namespace.
            nsmgr.AddNamespace("", "");
            nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");

            foreach (Property obj in _propertyList)
            {
                UpdatePropertyType(nsmgr, objectName, obj.Name, obj.Type);
            }
        }

        private void UpdateCustomAttributesInSchema(string objectName)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
            nsmgr.AddNamespace("", "");
            nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            nsmgr.AddNamespace("tc", "http://schemas.vendor.example/ns/tcschemaextensions");

            foreach (Property obj in _propertyList)
            {
                // A FriendlyName of null is not equal to the empty string, so it passes this check
                // and writes an attribute whose value is empty.
                if (obj.FriendlyName != "")
                {
                    XmlElement schema = _schemaDocXml.DocumentElement;
                    // Names are pasted into the XPath as they are, so a name containing an
                    // apostrophe breaks the query. The descendant axis can also match a nested
                    // element of the same name.
                    XmlNode node = schema.SelectSingleNode("//xs:element[@name = '" + objectName + "']/descendant::xs:element[@name = '" + obj.Name + "']", nsmgr);
                    if (node != null)
                    {
                        XmlAttribute attribute = _schemaDocXml.CreateAttribute("tc:FriendlyName", "http://schemas.vendor.example/ns/tcschemaextensions");
                        attribute.Value = obj.FriendlyName;
                        node.Attributes.Append(attribute);
                    }
                }
                // The short Property constructor sets Key and Required to "False", so these
                // attributes are written for every property unless they are passed in as empty
                // strings.
                if (obj.Key != "")
                {
                    XmlElement schema = _schemaDocXml.DocumentElement;
                    XmlNode node = schema.SelectSingleNode("//xs:element[@name = '" + objectName + "']/descendant::xs:element[@name = '" + obj.Name + "']", nsmgr);
                    if (node != null)
                    {
                        XmlAttribute attribute = _schemaDocXml.CreateAttribute("tc:Key", "http://schemas.vendor.example/ns/tcschemaextensions");
                        attribute.Value = obj.Key;
                        node.Attributes.Append(attribute);
                    }
                }

                if (obj.Required != "")
                {
                    XmlElement schema = _schemaDocXml.DocumentElement;
                    XmlNode node = schema.SelectSingleNode("//xs:element[@name = '" + objectName + "']/descendant::xs:element[@name = '" + obj.Name + "']", nsmgr);
                    if (node != null)
                    {
                        XmlAttribute attribute = _schemaDocXml.CreateAttribute("tc:Required", "http://schemas.vendor.example/ns/tcschemaextensions");
                        attribute.Value = obj.Required;
                        node.Attributes.Append(attribute);
                    }
                }
            }
        }

        private void UpdatePropertyType(XmlNamespaceManager nsManager, string objectName, string propertyName, string propertyType)
        {
            XmlElement schema = _schemaDocXml.DocumentElement;
            // Throws if no element with this property name is found, because node is then null.
            XmlNode node = schema.SelectSingleNode("//xs:element[@name = '" + objectName + "']/descendant::xs:element[@name = '" + propertyName + "']", nsManager);
            XmlNode attribute = _schemaDocXml.CreateAttribute("type");
            // Property.Type must be a bare type name such as "string"; passing "xs:string" would
            // produce "xs:xs:string".
            attribute.Value = "xs:" + propertyType;
            // SetNamedItem replaces the type attribute written by inference instead of adding a
            // second one.
            node.Attributes.SetNamedItem(attribute);
        }
    }
}
