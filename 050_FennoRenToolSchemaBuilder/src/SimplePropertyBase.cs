/*
 * Describes one simple schema property: its name, its XML Schema type, its occurrence bounds as
 * strings, and a list of named attribute values. FriendlyName, OriginalType, Key, Required and
 * PrimaryKey are views over that list, read and written through GetPropertyAttribute and
 * SetPropertyAttribute. SchemaGenObject.AddProperty takes the name, type, bounds and list, and
 * writes each non-null value as an extension attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FennoRen.ToolSchemaBuilder
{
    public class SimplePropertyBase
    {
        public SimplePropertyBase(string name, string friendlyName, string type, string originalType)
        {
            _propertyName = name;
            _propertyType = type;
            _minOccurs = "0";
            _maxOccurs = "1";
            // The list fills in this order, which is the order the attributes are written; a null
            // friendly name or original type leaves a null entry that produces no attribute.
            FriendlyName = friendlyName;
            OriginalType = originalType;
            // Flags default to "False" and, unlike in SchemaGenObject's bool overload, are written
            // out as such.
            Key = "False";
            Required = "False";
            PrimaryKey = "False";
        }

        public SimplePropertyBase(string name, string friendlyName, string type, string originalType, string key, string required, string primaryKey)
        {
            _propertyName = name;
            _propertyType = type;
            _minOccurs = "0";
            _maxOccurs = "1";
            FriendlyName = friendlyName;
            OriginalType = originalType;
            // A null flag falls back to "False", so these three attributes are always present.
            Key = key ?? "False";
            Required = required ?? "False";
            PrimaryKey = primaryKey ?? "False";
        }

        public string Name
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        public string FriendlyName
        {
            get 
            {
                return GetPropertyAttribute("FriendlyName");
            }
            set 
            {
                SetPropertyAttribute("FriendlyName", value);
            }
        }

        public string OriginalType
        {
            get
            {
                return GetPropertyAttribute("OriginalType");
            }
            set
            {
                SetPropertyAttribute("OriginalType", value);
            }
        }

        /// <summary>
        /// Used as a local name in the XML Schema namespace, for example "int" for xs:int;
        /// NetTypeToXmlType turns a .NET type name into such a value.
        /// </summary>
        public string Type
        {
            get { return _propertyType; }
            set { _propertyType = value; }
        }

        public string Key
        {
            get
            {
                {
                    return GetPropertyAttribute("Key");
                }
            }
            set
            {
                SetPropertyAttribute("Key", value);
            }
        }

        public string PrimaryKey
        {
            get
            {
                return GetPropertyAttribute("PrimaryKey");
            }
            set
            {
                SetPropertyAttribute("PrimaryKey", value);
            }
        }

        public string Required
        {
            get
            {
                return GetPropertyAttribute("Required");
            }
            set
            {
                SetPropertyAttribute("Required", value);
            }
        }

        /// <summary>
        /// Written verbatim as minOccurs; null leaves the schema default.
        /// </summary>
        public string MinOccurs
        {
            get { return _minOccurs; }
            set { _minOccurs = value; }
        }

        /// <summary>
        /// Written verbatim as maxOccurs, so "unbounded" is accepted; defaults to "1".
        /// </summary>
        public string MaxOccurs
        {
            get { return _maxOccurs; }
            set { _maxOccurs = value; }
        }

        /// <summary>
        /// Matches the .NET type's short name case-sensitively; for example "Int32" gives "int",
        /// and any unlisted name such as "Guid" falls back to "string".
        /// </summary>
        protected static string NetTypeToXmlType(string netType)
        {
            // Convert the needed .NET types to their XML equivelents
            switch (netType)
            {
                case "Uri":
                    return "anyURI";
                case "Byte[]":
                    return "base64Binary";
                case "Boolean":
                    return "boolean";
                // .NET SByte maps to byte and Byte to unsignedByte, because the XML Schema byte
                // type is signed.
                case "SByte":
                    return "byte";
                case "Byte":
                    return "unsignedByte";
                case "DateTime":
                    return "dateTime";
                case "Decimal":
                    return "decimal";
                case "Double":
                    return "double";
                case "TimeSpan":
                    return "duration";
                case "Single":
                    return "float";
                case "Int32":
                    return "int";
                case "Int64":
                    return "long";
                case "Int16":
                    return "short";
                case "UInt32":
                    return "unsignedInt";
                case "UInt64":
                    return "unsignedLong";
                case "UInt16":
                    return "unsignedShort";
                case "String":
                    return "string";
                case "Object":
                    return "anyAtomicType";
                case "XmlQualifiedName":
                    // Like every other case, this returns an unprefixed name. Because callers build
                    // the qualified name with the schema namespace, the value becomes the local
                    // part as it stands.
                    return "QName";
                default:
                    return "string";
            }
        }

        /// <summary>
        /// Returns the live list, so later setter calls change what a caller enumerating it sees.
        /// </summary>
        public IEnumerable<PropertyAttribute> GetAttributes()
        {
            return _propertyAttributes;
        }

        /// <summary>
        /// Returns null both for a missing name and for an entry holding null.
        /// </summary>
        protected string GetPropertyAttribute(string attributeName)
        {
            PropertyAttribute item = _propertyAttributes.FirstOrDefault(pa => pa.AttributeName == attributeName);

            if (item != null)
            {
                return item.AttributeValue;
            }
            return null;
        }

        /// <summary>
        /// Null removes an existing entry, but for a name not yet present it adds an entry holding
        /// null.
        /// </summary>
        protected void SetPropertyAttribute(string attributeName, string attributeValue)
        {
            PropertyAttribute item = _propertyAttributes.FirstOrDefault(pa => pa.AttributeName == attributeName);

            if (item != null)
            {
                if (attributeValue != null)
                {
                    item.AttributeValue = attributeValue;
                }
                else
                {
                    _propertyAttributes.Remove(item);
                }
            }
            else
            {
                _propertyAttributes.Add(new PropertyAttribute
                {
                    AttributeName = attributeName,
                    AttributeValue = attributeValue
                });
            }
        }

        private string _propertyName;

        private string _propertyType;

        /// <summary>
        /// Initialized at declaration so the constructors' property setters can use it.
        /// </summary>
        private List<PropertyAttribute> _propertyAttributes = new List<PropertyAttribute>();

        private string _minOccurs;

        private string _maxOccurs;
    }
}
