/*
 * Builds XML Schema element definitions for a connector object by appending them to an owner
 * XmlSchemaSequence. Every AddProperty overload funnels into the fourteen-argument version, which
 * creates one typed element and tags it with extension attributes that carry schema metadata such
 * as friendly name, key flags and field mapping. AddComplexProperty appends a nested element with
 * an anonymous complex type and returns a ComplexProperty bound to that inner sequence, so later
 * calls on the returned object add children inside it. Elements appear in the sequence in the
 * order the calls are made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public class SchemaGenObject
    {
        #region Constructors
        /// <summary>
        /// Target sequence that receives every element added; the parameterless constructor leaves
        /// it null, so it must be set through OwnerSequence before any Add call.
        /// </summary>
        private XmlSchemaSequence _ownerSequence = null;

        public SchemaGenObject(XmlSchemaSequence ownerSequence)
        {
            _ownerSequence = ownerSequence;
        }

        public SchemaGenObject()
        {
        }
        #endregion
        #region Public Properties
        protected XmlSchemaSequence OwnerSequence
        {
            get
            {
                return _ownerSequence;
            }
            set
            {
                _ownerSequence = value;
            }
        }
        #endregion

        public void AddProperties(IEnumerable<SimpleProperty> properties)
        {
            foreach(SimpleProperty simpleProperty in properties)
            {
                AddProperty(simpleProperty);
            }
        }
        public void AddProperty(SimpleProperty property)
        {
            // String flags count as set only when they equal "True" exactly, so "True" gives true
            // while "true" or "1" gives false. This matches the "True" text that
            // Convert.ToString(true) writes into the attributes below.
            AddProperty(property.Name, property.FriendlyName, property.Type, property.Key == "True", property.Required == "True", property.MinOccurs,
                property.MaxOccurs, property.InternalProperty, property.RollbaseFieldType, property.RollbaseFieldName,
                property.RollbaseFieldPostfix, property.RollbaseRelatedEntity, property.PrimaryKey == "True", property.IsColumnMapped == "True");
        }

        public void AddProperty(string propertyName)
        {
            // Shorthand for a plain optional string element whose friendly name is the property
            // name itself, with every flag off.
            AddProperty(propertyName, propertyName, "string", false, false, false, false);
        }

        public void AddProperty(string propertyName, string friendlyName, string xmlDataType, bool key, bool required, bool primaryKey, bool isColumnMapped)
        {
            // Leaves min and max occurrence null so the schema defaults stay in force, and passes
            // null mapping strings so none of those attributes are emitted.
            AddProperty(propertyName, friendlyName, xmlDataType, key, required, null, null, false, null, null, null, null, primaryKey, isColumnMapped);
        }

        

        public void AddProperty(string propertyName, string friendlyName, string xmlDataType, bool key, bool required, string minOccurs, string maxOccurs,
            bool internalProperty, string rollbaseFieldType, string rollbaseFieldName, string rollbaseFieldPostfix, string rollbaseRelatedEntity,
            bool primaryKey, bool isColumnMapped)
        {
            XmlSchemaElement newElement = new XmlSchemaElement();

            // Used only as a factory for attribute nodes; the document itself is never populated.
            XmlDocument xmlDocument = new XmlDocument();

            newElement.Name = propertyName;
            // Qualifies the type in the XML Schema namespace, so passing "int" yields the built-in
            // xs:int type.
            newElement.SchemaTypeName = new XmlQualifiedName(xmlDataType, "http://www.w3.org/2001/XMLSchema");

            List<XmlAttribute> unknownAttributes = new List<XmlAttribute>();
            // FriendlyName is written for every element. The boolean attributes below appear only
            // when their flag is true, and the mapping attributes only when non-empty, so an
            // absent attribute stands for false or not set.
            XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("FriendlyName", "http://www.allador-software.com/ns/tcschemaextensions"), friendlyName);
            if(key)
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("Key", "http://www.allador-software.com/ns/tcschemaextensions"), Convert.ToString(key));
            }
            if (required)
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("Required", "http://www.allador-software.com/ns/tcschemaextensions"), Convert.ToString(required));
            }

            if(primaryKey)
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("PrimaryKey", "http://www.allador-software.com/ns/tcschemaextensions"), Convert.ToString(primaryKey));
            }

            if(isColumnMapped)
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("IsColumnMapped", "http://www.allador-software.com/ns/tcschemaextensions"), Convert.ToString(isColumnMapped));
            }

            if (internalProperty)
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("InternalProperty", "http://www.allador-software.com/ns/tcschemaextensions"), Convert.ToString(internalProperty));
            }

            if (!string.IsNullOrEmpty(rollbaseFieldType))
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("RollbaseFieldType", "http://www.allador-software.com/ns/tcschemaextensions"), rollbaseFieldType);
            }

            if (!string.IsNullOrEmpty(rollbaseFieldName))
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("RollbaseFieldName", "http://www.allador-software.com/ns/tcschemaextensions"), rollbaseFieldName);
            }

            if (!string.IsNullOrEmpty(rollbaseFieldPostfix))
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("RollbaseFieldPostfix", "http://www.allador-software.com/ns/tcschemaextensions"), rollbaseFieldPostfix);
            }

            if (!string.IsNullOrEmpty(rollbaseRelatedEntity))
            {
                XmlAttributeListHelper.AddAttribute(unknownAttributes, xmlDocument.CreateAttribute("RollbaseRelatedEntity", "http://www.allador-software.com/ns/tcschemaextensions"), rollbaseRelatedEntity);
            }

            // Attributes outside the XSD vocabulary are carried as unhandled attributes so they
            // survive in the generated schema.
            newElement.UnhandledAttributes = unknownAttributes.ToArray();

            if(minOccurs != null)
            {
                newElement.MinOccursString = minOccurs;
            }

            if(maxOccurs != null)
            {
                newElement.MaxOccursString = maxOccurs;
            }

            // Appending here fixes the element's position within the owner sequence.
            _ownerSequence.Items.Add(newElement);
        }

        public ComplexProperty AddComplexProperty(string propertyName, Boolean unbounded)
        {

            XmlSchemaElement newComplexElement = new XmlSchemaElement();
            XmlSchemaComplexType complexType = new XmlSchemaComplexType();
            XmlSchemaSequence complexSequence = new XmlSchemaSequence();


            newComplexElement.Name = propertyName;
            complexType.Particle = complexSequence;
            newComplexElement.SchemaType = complexType;
            if (unbounded)
            {
                // Without this the nested element keeps the default maximum of one occurrence.
                newComplexElement.MaxOccursString = "unbounded";
            }

            _ownerSequence.Items.Add(newComplexElement);

            // The returned object targets the new inner sequence rather than this object's owner
            // sequence.
            return new ComplexProperty(complexSequence);
        }

    }

    public class ComplexProperty : SchemaGenObject
    {
        public ComplexProperty(XmlSchemaSequence ownerSequence)
            : base(ownerSequence)
        {

        }
    }
}
