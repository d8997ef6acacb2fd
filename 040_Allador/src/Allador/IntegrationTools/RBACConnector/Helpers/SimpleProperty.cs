/*
 * Holds the description of one data-object property as a mutable struct. Its flags are kept as
 * strings spelled "True"/"False", alongside Rollbase-specific names and occurrence bounds. The
 * three constructors take increasing amounts of detail and fill whatever they are not given with
 * fixed defaults. Being a value type, each assignment or read from a collection produces a copy,
 * so a setter used on a copy leaves the stored instance unchanged. A List<XmlAttribute> extension
 * adds an attribute and sets its value in one call.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// default(SimpleProperty) or new SimpleProperty() bypasses these constructors: every string
    /// field is then null rather than "False", "0", "1" or an empty string.
    /// </summary>
    public struct SimpleProperty
    {
        private string _propertyName;
        private string _propertyFriendlyName;
        private string _propertyType;
        private string _propertyKey;
        /// <summary>
        /// Flag fields hold text, not bool; SchemaHelper compares the matching tc: attributes
        /// against "True" exactly, so "true" would read as false there.
        /// </summary>
        private string _propertyRequired;
        private string _propertyPrimaryKey;
        private string _propertyIsColumnMapped;
        private string _rollbaseFieldType;
        private string _rollbaseFieldName;
        private string _rollbaseFieldPostfix;
        private string _rollbaseRelatedEntity;
        /// <summary>
        /// The only flag held as a bool; no constructor sets it to anything but false, so it
        /// changes only through the InternalProperty setter.
        /// </summary>
        private bool _internalProperty;
        /// <summary>
        /// Occurrence bounds kept as text; the defaults "0" and "1" describe an optional,
        /// single-valued property.
        /// </summary>
        private string _minOccurs;
        private string _maxOccurs;

        /// <summary>
        /// Minimal form: all flags are "False", the Rollbase names are empty strings and the bounds
        /// are "0" and "1".
        /// </summary>
        public SimpleProperty(string name, string friendlyName, string type)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            _propertyKey = "False";
            _propertyRequired = "False";
            _propertyPrimaryKey = "False";
            _propertyIsColumnMapped = "False";
            _internalProperty = false;
            _rollbaseFieldType = string.Empty;
            _rollbaseFieldName = string.Empty;
            _rollbaseFieldPostfix = string.Empty;
            _rollbaseRelatedEntity = string.Empty;
            _internalProperty = false;
            _minOccurs = "0";
            _maxOccurs = "1";
        }

        /// <summary>
        /// Takes the four flag strings as given, null included; the Rollbase names and bounds get
        /// the same defaults as the minimal constructor.
        /// </summary>
        public SimpleProperty(string name, string friendlyName, string type, string key, string required, string primaryKey, string isColumnMapped)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            _propertyKey = key;
            _propertyRequired = required;
            _propertyPrimaryKey = primaryKey;
            _propertyIsColumnMapped = isColumnMapped;
            _internalProperty = false;
            _rollbaseFieldType = string.Empty;
            _rollbaseFieldName = string.Empty;
            _rollbaseFieldPostfix = string.Empty;
            _rollbaseRelatedEntity = string.Empty;
            _minOccurs = "0";
            _maxOccurs = "1";
        }

        /// <summary>
        /// Parameter order differs from property order: attributeType, attribute, postfix and
        /// relatedEntity fill RollbaseFieldType, RollbaseFieldName, RollbaseFieldPostfix and
        /// RollbaseRelatedEntity, while primaryKey and isColumnMapped come last.
        /// </summary>
        public SimpleProperty(string name, string friendlyName, string type, string key, string required, string minOccurs, string maxOccurs, string attributeType,
            string attribute, string postfix, string relatedEntity, string primaryKey, string isColumnMapped)
        {
            _propertyName = name;
            _propertyFriendlyName = friendlyName;
            _propertyType = type;
            _propertyKey = key;
            _propertyRequired = required;
            _propertyPrimaryKey = primaryKey;
            _propertyIsColumnMapped = isColumnMapped;
            _internalProperty = false;
            _rollbaseFieldType = attributeType;
            _rollbaseFieldName = attribute;
            _rollbaseFieldPostfix = postfix;
            _rollbaseRelatedEntity = relatedEntity;
            // Only the bounds are defaulted on null: a null minOccurs gives "0" and a null
            // maxOccurs gives "1", while a null flag or name stays null.
            _minOccurs = minOccurs != null ? minOccurs : "0";
            _maxOccurs = maxOccurs != null ? maxOccurs : "1";
        }

        public string Name
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        public string FriendlyName
        {
            get { return _propertyFriendlyName; }
            set { _propertyFriendlyName = value; }
        }

        public string Type
        {
            get { return _propertyType; }
            set { _propertyType = value; }
        }

        public string Key
        {
            get { return _propertyKey; }
            set { _propertyKey = value; }
        }

        public string PrimaryKey
        {
            get { return _propertyPrimaryKey; }
            set { _propertyPrimaryKey = value; }
        }

        public string IsColumnMapped
        {
            get { return _propertyIsColumnMapped; }
            set { _propertyIsColumnMapped = value; }
        }

        public bool InternalProperty
        {
            get { return _internalProperty; }
            set { _internalProperty = value; }
        }

        public string Required
        {
            get { return _propertyRequired; }
            set { _propertyRequired = value; }
        }

        public string MinOccurs
        {
            get { return _minOccurs; }
            set { _minOccurs = value; }
        }

        public string MaxOccurs
        {
            get { return _maxOccurs; }
            set { _maxOccurs = value; }
        }

        public string RollbaseFieldType
        { 
            get { return _rollbaseFieldType; }
            set { _rollbaseFieldType = value; }
        }

        public string RollbaseFieldName
        {
            get { return _rollbaseFieldName; }
            set { _rollbaseFieldName = value; }
        }

        public string RollbaseFieldPostfix
        {
            get { return _rollbaseFieldPostfix; }
            set { _rollbaseFieldPostfix = value; }
        }

        public string RollbaseRelatedEntity
        {
            get { return _rollbaseRelatedEntity; }
            set { _rollbaseRelatedEntity = value; }
        }
    }

    /// <summary>
    /// Extension for building attribute lists; a null attribute is added to the list first and then
    /// throws when its Value is set.
    /// </summary>
    public static class XmlAttributeListHelper
    {
        /// <summary>
        /// Adds the attribute to the list and sets its value.
        /// </summary>
        /// <param name="context">The input List<XmlAttribute> collection.</param>
        /// <param name="newAttribute">The attribute node to add.</param>
        /// <param name="attributeValue">The attribute value to set.</param>
        public static void AddAttribute(this List<XmlAttribute> context, XmlAttribute newAttribute, string attributeValue)
        {
            // The list holds the same XmlAttribute reference, so setting Value after adding is
            // still visible through the list.
            context.Add(newAttribute);

            newAttribute.Value = attributeValue;
        }
    }
}
