using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using RALVANO.IntegrationToolSDK;
using RALVANO.SchemaGenerator;
using FennoRen.ToolSchemaBuilder;

namespace Tool
{
    #region SchemaGen
    /// <summary>
    /// This class is for constructing xml schema.
    /// </summary>
    public class SchemaGen : SchemaGenObject
    {
        /// <summary>
        /// Builds one XSD with a single top-level element. Its anonymous complex type holds one
        /// sequence, and every property added goes into that sequence.
        /// </summary>
        private XmlSchema _xmlSchema;
        private XmlSchemaSequence _mainSequence;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="objectName">The name of the schema object.</param>
        public SchemaGen(string objectName)
        {
            _xmlSchema = new XmlSchema();

            _xmlSchema.ElementFormDefault = XmlSchemaForm.Qualified;
            _xmlSchema.AttributeFormDefault = XmlSchemaForm.Unqualified;
            _xmlSchema.Version = "1.0";

            // These prefixes are used when the schema is written out. The tc URI must stay equal
            // to TcNamespace in SchemaGenObject so the FriendlyName, Key and similar attributes
            // come out under tc.
            XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
            xmlns.Add("xs", "http://www.w3.org/2001/XMLSchema");
            xmlns.Add("tc", "http://www.tcextensions.example/ns/tcschemaextensions");

            _xmlSchema.Namespaces = xmlns;

            // The main element must be built first: it creates _mainSequence, and OwnerSequence
            // would be null if assigned before.
            CreateMainSequenceElement(objectName);
            OwnerSequence = _mainSequence;
        }

        /// <summary>
        /// This method creates a mainsequence element in which the properties will reside
        /// </summary>
        /// <param name="elementName">The element name</param>
        private void CreateMainSequenceElement(string elementName)
        {
            XmlSchemaElement element = new XmlSchemaElement();
            XmlSchemaComplexType mainType = new XmlSchemaComplexType();

            _mainSequence = new XmlSchemaSequence();
            // The complex type is attached directly to the element, so no named type appears in
            // the schema.
            mainType.Particle = _mainSequence;

            element.SchemaType = mainType;
            // With the shown callers this is either InputData or OutputData.
            element.Name = elementName;

            _xmlSchema.Items.Add(element);
        }

        /// <summary>
        /// This method returns the string of contructed xsd schema 
        /// </summary>
        /// <returns>string</returns>
        public string XmlSchemaString
        {
            get
            {
                StringBuilder schemaBuilder = new StringBuilder();
                // A writer over a StringBuilder declares encoding utf-16 in the XML declaration,
                // because the result is a .NET string.
                XmlWriter writer = XmlWriter.Create(schemaBuilder);

                _xmlSchema.Write(writer);
                // Flush is needed before reading the builder; otherwise buffered output would be
                // missing from the string.
                writer.Flush();

                return schemaBuilder.ToString();
            }
        }

        /// <summary>
        /// This property returns the constructed xsd schema.
        /// </summary>
        public XmlSchema XmlSchema
        {
            get { return _xmlSchema; }
        }

        public XmlDocument XmlSchemaDocument
        {
            // Converted again on every read, so callers that use the document more than once
            // should keep the result.
            get { return XmlUtils.XmlDocFromXmlSchema(_xmlSchema); }
        }
    }
    #endregion

    #region SchemaGenObject
    /// <summary>
    /// This class is used to create schema objects.
    /// </summary>
    public class SchemaGenObject
    {
        private const string XsNamespace = "http://www.w3.org/2001/XMLSchema";
        /// <summary>
        /// Both URIs must stay equal to the ones registered in SchemaGen's constructor.
        /// </summary>
        private const string TcNamespace = "http://www.tcextensions.example/ns/tcschemaextensions";

        /// <summary>
        /// Must be set, through a constructor or the OwnerSequence setter, before any AddProperty
        /// or AddComplexProperty call.
        /// </summary>
        private XmlSchemaSequence _ownerSequence; //ownerSequence represents a sequence element in which these properties reside. 
       
        public SchemaGenObject(XmlSchemaSequence ownerSequence)
        {
            _ownerSequence = ownerSequence;
        }

        /// <summary>
        /// Leaves the owner sequence unset; SchemaGen assigns it once its main element exists.
        /// </summary>
        public SchemaGenObject()
        {

        }

        #region Properties
        protected XmlSchemaSequence OwnerSequence
        {
            get { return _ownerSequence; }
            set { _ownerSequence = value; }
        }
        #endregion

        #region Methods      
        /// <summary>
        /// This method adds multiple simpleproperty elements to owner sequence.
        /// </summary>
        /// <param name="properties">The array of properties</param>
        public void AddProperties(IEnumerable<SimpleProperty> properties)
        {
            // Enumerates the sequence once, which is where a lazy sequence such as
            // CreatePropertiesFromParameters actually runs.
            foreach(var property in properties)
            {
                AddProperty(property);
            }
        }

        /// <summary>
        /// This overloaded method adds the simple property element to owner sequence.
        /// </summary>
        /// <param name="property">The simple property</param>
        public void AddProperty(SimpleProperty property)
        {
            // A string flag counts as true only when it is exactly "True"; "true" or null count as
            // false.
            AddProperty(
                property.Name, 
                property.FriendlyName, 
                property.Type, 
                property.Key == "True",
                property.Required == "True", 
                property.MinOccurs, 
                property.MaxOccurs, 
                property.DynamicsAttributeType, 
                property.DynamicsAttribute, 
                property.DynamicsAttributePostfix, 
                property.PrimaryKey == "True"
            );
        }

        /// <summary>
        /// This overloaded method adds the simple property element to owner sequence.
        /// </summary>
        /// <param name="propertyName">The name of the simple property</param>
        public void AddProperty(string propertyName)
        {
            // Passes null for minOccurs and maxOccurs, so the XSD defaults of 1 and 1 apply and
            // the element is required to appear once.
            AddProperty(propertyName, propertyName, "string", false, false, false);
        }

        /// <summary>
        /// This overloaded method adds the simple property element to owner sequence.
        /// </summary>
        /// <param name="propertyName">The name of the simple property</param>
        /// <param name="friendlyName">The friendly name of the simple property</param>
        /// <param name="xmlDataType">The type of simple property</param>        
        /// <param name="key">A boolean value to denote if this property is the key-property or not.</param>
        /// <param name="required">A boolean value to denote if this property is required or not.</param>
        /// <param name="primaryKey">A boolean value to denote if this property is primary key or not.</param>
        public void AddProperty(string propertyName, string friendlyName, string xmlDataType, bool key, bool required, bool primaryKey)
        {
            AddProperty(propertyName, friendlyName, xmlDataType, key, required, null, null, null, null, null, primaryKey);
        }

        /// <summary>
        /// This method is used to construct a simple property and add it to the owner sequence
        /// </summary>
        /// <param name="propertyName">The name of the simple property</param>
        /// <param name="friendlyName">The friendly name of the simple property</param>
        /// <param name="xmlDataType">The name of the xml datatype</param>
        /// <param name="key">A boolean value to denote if this property is the key-property or not.</param>
        /// <param name="required">A boolean value to denote if this property is required or not.</param>
        /// <param name="minOccurs">The minOccurs value</param>
        /// <param name="maxOccurs">The maxOccurs value</param>
        /// <param name="dynamicsAttributeType">Indicates the dynamic attribute type</param>
        /// <param name="dynamicsAttribute">The attribute names to look at</param>
        /// <param name="dynamicsAttributePostfix">The postfix for the dynamic attribute</param>
        public void AddProperty(string propertyName, string friendlyName, string xmlDataType, bool key, bool required, string minOccurs, string maxOccurs, string dynamicsAttributeType, string dynamicsAttribute, string dynamicsAttributePostfix, bool primaryKey)
        {
            XmlSchemaElement element = new XmlSchemaElement();
            // The document serves only to create attribute nodes; it is never filled or saved.
            XmlDocument doc = new XmlDocument();
            element.Name = propertyName;
            element.SchemaTypeName = new XmlQualifiedName(xmlDataType, XsNamespace);

            var attrList = new List<XmlAttribute>();

            //add friendly name 
            XmlAttributeListHelper.AddAttribute(attrList,  
                doc.CreateAttribute("FriendlyName", TcNamespace), friendlyName);
            
            if (key)
            {
                XmlAttributeListHelper.AddAttribute(attrList,                   
                    doc.CreateAttribute("Key", TcNamespace), Convert.ToString(key));
            }

            if (required)
            {
                XmlAttributeListHelper.AddAttribute(attrList, 
                    doc.CreateAttribute("Required", TcNamespace), Convert.ToString(required));
            }

            if (primaryKey)
            {
                XmlAttributeListHelper.AddAttribute(attrList,                   
                    doc.CreateAttribute("PrimaryKey", TcNamespace), Convert.ToString(primaryKey));
            }

            // The dynamics attributes are written only when they are neither null nor empty.
            if (!string.IsNullOrEmpty(dynamicsAttributeType))
            {
                XmlAttributeListHelper.AddAttribute(attrList,                   
                    doc.CreateAttribute("DynamicsAttributeType", TcNamespace), dynamicsAttributeType);
            }

            if (!string.IsNullOrEmpty(dynamicsAttribute))
            {
                XmlAttributeListHelper.AddAttribute(attrList,                   
                    doc.CreateAttribute("DynamicsAttribute", TcNamespace), dynamicsAttribute);
            }

            if (!string.IsNullOrEmpty(dynamicsAttributePostfix))
            {
                XmlAttributeListHelper.AddAttribute(attrList,                   
                    doc.CreateAttribute("DynamicsAttributePostfix", TcNamespace), dynamicsAttributePostfix);
            }

            // Attributes in the tc namespace are stored as unhandled attributes, which XmlSchema
            // writes out as extra attributes on the element.
            element.UnhandledAttributes = attrList.ToArray();

            // When null, the XSD default of 1 applies. getSimpleProperty passes "0" and "1", which
            // makes the element optional.
            if (minOccurs != null)
            {
                element.MinOccursString = minOccurs;
            }

            if (maxOccurs != null)
            {
                element.MaxOccursString = maxOccurs;
            }

            // Elements are appended in call order, and that order becomes the sequence order in
            // the schema.
            _ownerSequence.Items.Add(element);
        }

        /// <summary>
        /// This method is used to construct a complex property and add it to the owner sequence
        /// </summary>
        /// <param name="propertyName">The name of the complex property</param>
        /// <param name="unbounded">A boolean value to indicate maximum number of occurs should be set to unbounded. 
        /// This is valid for 'List' type objects.</param>
        /// <returns>returns the constructed complex property object.</returns>
        public ComplexProperty AddComplexProperty(string propertyName, bool unbounded)
        {
            // Creates a nested element with its own sequence. The returned ComplexProperty is
            // given that inner sequence, not this owner sequence.
            XmlSchemaElement element = new XmlSchemaElement();
            XmlSchemaComplexType complexType = new XmlSchemaComplexType();
            XmlSchemaSequence sequence = new XmlSchemaSequence();

            element.Name = propertyName;
            complexType.Particle = sequence;
            element.SchemaType = complexType;

            if (unbounded)
            {
                // Without unbounded, the element keeps maxOccurs 1.
                element.MaxOccursString = "unbounded";
            }

            _ownerSequence.Items.Add(element);
            return new ComplexProperty(sequence);
        }
        #endregion
    }
    #endregion
    /// <summary>
    /// This structure defines a simple property
    /// </summary>
    public struct SimpleProperty
    {
        /// <summary>
        /// A value type, so a copy taken from a collection is independent and changing it leaves
        /// the stored item unchanged. Flags are held as the strings "True" or "False".
        /// </summary>
        private string _propertyName;
        private string _propertyFriendlyName;
        private string _propertyType;
        private string _propertyKey;
        private string _propertyRequired;
        private string _propertyPrimaryKey;
        private string _dynamicsAttributeType;
        private string _dynamicsAttribute;
        private string _dynamicsAttributePostfix;
        private string _minOccurs;
        private string _maxOccurs;

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="name">The property name</param>
        /// <param name="friendlyName">The friendly name of the property</param>
        /// <param name="type">The type of the property</param>
        public SimpleProperty(string name, string friendlyName, string type)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            // Defaults: not a key, not required, not a primary key, and optional with minOccurs 0
            // and maxOccurs 1.
            _propertyKey = "False";
            _propertyRequired = "False";
            _propertyPrimaryKey = "False";
            _dynamicsAttributeType = string.Empty;
            _dynamicsAttribute = string.Empty;
            _dynamicsAttributePostfix = string.Empty;
            _minOccurs = "0";
            _maxOccurs = "1";
        }

        public SimpleProperty(string name, string friendlyName, string type, string key, string required, string primaryKey)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            _propertyKey = key;
            _propertyRequired = required;
            _propertyPrimaryKey = primaryKey;
            _dynamicsAttributeType = string.Empty;
            _dynamicsAttribute = string.Empty;
            _dynamicsAttributePostfix = string.Empty;
            _minOccurs = "0";
            _maxOccurs = "1";
        }

        /// <summary>
        /// Constructor of the structure that takes name, type as parameters.
        /// </summary>
        /// <param name="name">The name of the property</param>
        /// <param name="friendlyName">The friendly name of the property</param>
        /// <param name="type">The type of the property</param>
        /// <param name="key">indicates that the property is a key</param>
        /// <param name="required">"indicates that the property is required</param>
        /// <param name="attributeType">indicates the dynamic attribute type</param>
        public SimpleProperty(string name, string friendlyName, string type, string key, string required, string minOccurs, string maxOccurs, string attributeType, string attribute, string postfix, string primaryKey)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            _propertyKey = key;
            _propertyRequired = required;
            _propertyPrimaryKey = primaryKey;
            _dynamicsAttributeType = attributeType;
            _dynamicsAttribute = attribute;
            _dynamicsAttributePostfix = postfix;
            // Null min and max fall back to 0 and 1; the flags and dynamics strings are kept as
            // passed, including null.
            _minOccurs = minOccurs != null ? minOccurs : "0";
            _maxOccurs = maxOccurs != null ? maxOccurs : "1";
        }

        /// <summary>
        /// This property denotes the name of the property
        /// </summary>
        public string Name
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        /// <summary>
        /// This property denotes the friendlyname of the property
        /// </summary>
        public string FriendlyName
        {
            get { return _propertyFriendlyName; }
            set { _propertyFriendlyName = value; }
        }

        /// <summary>
        /// this property denotes the type of the property
        /// </summary>
        public string Type
        {
            get { return _propertyType; }
            set { _propertyType = value; }
        }

        /// <summary>
        /// This property denotes if the property is a key or not
        /// </summary>
        public string Key
        {
            get { return _propertyKey; }
            set { _propertyKey = value; }
        }

        /// <summary>
        /// This property denotes if the property is a primary key or not
        /// </summary>
        public string PrimaryKey
        {
            get { return _propertyPrimaryKey; }
            set { _propertyPrimaryKey = value; }
        }

        /// <summary>
        /// This property denotes if the property is required or not
        /// </summary>
        public string Required
        {
            get { return _propertyRequired; }
            set { _propertyRequired = value; }
        }

        /// <summary>
        /// This property denotes the minoccurs of the property
        /// </summary>
        public string MinOccurs
        {
            get { return _minOccurs; }
            set { _minOccurs = value; }
        }

        /// <summary>
        /// This property denotes the maxoccurs of the property
        /// </summary>
        public string MaxOccurs
        {
            get { return _maxOccurs; }
            set { _maxOccurs = value; }
        }

        /// <summary>
        /// Indicates the dynamic attribute type
        /// </summary>
        public string DynamicsAttributeType
        {
            get { return _dynamicsAttributeType; }
            set { _dynamicsAttributeType = value; }
        }

        /// <summary>
        /// The attribute name to look at
        /// </summary>
        public string DynamicsAttribute
        {
            get { return _dynamicsAttribute; }
            set { _dynamicsAttribute = value; }
        }

        /// <summary>
        /// The dynamics attribute postfix
        /// </summary>
        public string DynamicsAttributePostfix
        {
            get { return _dynamicsAttributePostfix; }
            set { _dynamicsAttributePostfix = value; }
        }

    }
}
