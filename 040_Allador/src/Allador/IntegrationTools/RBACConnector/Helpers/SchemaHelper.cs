/*
 * Compiles an XSD string once and reads, for a named global element, the simple-typed child
 * elements of its complex type as RollbaseField objects whose flags come from tc: attributes on
 * each element. The constructor must finish compiling before any lookup, since global elements and
 * element types are only filled in by compilation. A lookup goes from the element to its content
 * particle, then to the items of a sequence or all group, then to one field per simple-typed item.
 * Anything else along that path yields no fields. The schema type chosen at construction is kept
 * for the life of the helper.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml;
using System.IO;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using System.Xml.Serialization;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// This class reads the field definitions of data objects
    /// from the schema passed as a parameter in the constructor
    /// </summary>
    public class SchemaHelper
    {
        /// <summary>
        /// Fixed at construction; GetProperties chooses the flag it passes to GetFields from it.
        /// </summary>
        private SchemaType _schemaType;

        /// <summary>
        /// Holds only the single schema read in the constructor; elements are looked up in it by
        /// local name with an empty namespace.
        /// </summary>
        XmlSchemaSet _schemaSet = new XmlSchemaSet();

        /// <summary>
        /// Constructor that accepts schema string.
        /// </summary>
        public SchemaHelper(string schema, SchemaType schemaType)
        {
            //Deserialize the schema string into an instance of Schema.

            StringReader schemaReader = new StringReader(schema);

            // With a handler supplied, XmlSchema.Read reports schema problems to
            // ValidationCallback instead of throwing them.
            XmlSchema mySchema = XmlSchema.Read(schemaReader, ValidationCallback);

            _schemaSet.Add(mySchema);

            // GlobalElements, ElementSchemaType and ContentTypeParticle are filled in only by
            // compilation; without this step every lookup would find nothing and yield no fields.
            _schemaSet.Compile();

            _schemaType = schemaType;
        }

        public IEnumerable<RollbaseProperty> GetProperties(string objectName)
        {
            // A name with no matching global element becomes null here and leads to an empty
            // sequence rather than an exception.
            var elementList = _schemaSet.GlobalElements[new XmlQualifiedName(objectName, string.Empty)] as XmlSchemaElement;

            if (_schemaType == SchemaType.InputSchema)
                return GetFields(elementList, false);
            else
                return GetFields(elementList, true);
        }

        public IEnumerable<RollbaseField> GetFields(string objectName)
        {
            // Keeps only RollbaseField items; the walk over the element's children runs lazily,
            // when the result is enumerated.
            return GetProperties(objectName).OfType<RollbaseField>();
        }

        public RollbaseField GetPrimaryKeyField(string objectName)
        {
            IEnumerable<RollbaseField> fields = GetFields(objectName);

            // Returns the first field flagged tc:PrimaryKey in schema order, or null when none is;
            // a second flagged field is ignored.
            return fields.FirstOrDefault(inputAttribute => inputAttribute.IsPrimaryKey);
        }

        /// <summary>
        /// Iterator: nothing runs until the caller enumerates, and each enumeration walks the
        /// schema again and builds new RollbaseField objects.
        /// </summary>
        public IEnumerable<RollbaseProperty> GetFields(XmlSchemaElement objectElement,bool getOutputFields)
        {
            var particle = GetSchemaMainParticle(objectElement);

            // Null unless the particle is a sequence or an all group, in which case no fields
            // are returned.
            var objects = GetElementsInParticle(particle);
            if (objects == null)
                yield break;

            foreach (var schemaObject in objects)
            {
                var propertyElement = schemaObject as XmlSchemaElement;

                #region InputSchema

                // Only children whose compiled type is simple become fields; complex-typed
                // children and non-element items such as nested groups or wildcards are skipped.
                if (propertyElement != null && propertyElement.ElementSchemaType is XmlSchemaSimpleType)
                {
                    string isKey = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:Key");

                    // Only the exact, case-sensitive string "True" sets the flag, so "true", "1"
                    // or a missing attribute give false; Required, PrimaryKey and InternalProperty
                    // below follow the same rule.
                    var key = isKey != null && isKey == "True" ? true : false;

                    string required = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:Required");

                    var req = required != null && required == "True" ? true : false;

                    string primaryKey = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:PrimaryKey");

                    var primary = primaryKey != null && primaryKey == "True" ? true : false;

                    #region Rollbase Attributes

                    string isColumnMappedString = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:IsColumnMapped");

                    // Unlike the other flags, presence alone sets this one:
                    // tc:IsColumnMapped="False" still gives true.
                    var isColumnMapped = isColumnMappedString != null ? true : false;

                    bool internalProperty = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:InternalProperty") == "True" ? true : false;

                    string rolbaseFieldType = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:RollbaseFieldType");

                    string rolbaseFieldName = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:RollbaseFieldName");

                    string rolbaseFieldPostfix = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:RollbaseFieldPostfix");

                    string rolbaseRelatedEntity = ElementAttributeReader.ReadAttributeValue(propertyElement, "tc:RollbaseRelatedEntity");

                    #endregion

                    // Rollbase string attributes stay null when absent; FieldType is the local
                    // name of the element's declared type, without its namespace.
                    var rollbaseField = new RollbaseField(propertyElement.Name)
                    {
                        FieldType = propertyElement.SchemaTypeName.Name,
                        IsKey = key,
                        IsRequired = req,
                        IsPrimaryKey = primary,
                        IsColumnMapped = isColumnMapped,
                        InternalProperty = internalProperty,
                        RollbaseFieldType = rolbaseFieldType,
                        RollbaseFieldName = rolbaseFieldName,
                        RollbaseFieldPostfix = rolbaseFieldPostfix,
                        RollbaseRelatedEntity = rolbaseRelatedEntity
                    };

                    yield return rollbaseField;
                }

                #endregion
            }
        }

        private XmlSchemaObjectCollection GetElementsInParticle(XmlSchemaParticle particle)
        {
            XmlSchemaObjectCollection objects = null;
            // Choice groups and any other particle kind return null, so their content produces no
            // fields.
            if (particle is XmlSchemaSequence)
            {
                XmlSchemaSequence sequence = (XmlSchemaSequence)particle;
                objects = sequence.Items;
            }
            else if (particle is XmlSchemaAll)
            {
                XmlSchemaAll all = (XmlSchemaAll)particle;
                objects = all.Items;
            }

            return objects;
        }

        /// <summary>
        /// Same lookup as GetProperties, by local name in the empty namespace, returning the
        /// particle instead of the fields.
        /// </summary>
        private XmlSchemaParticle GetSchemaMainParticle(string objectName)
        {
            var objectElement = _schemaSet.GlobalElements[new XmlQualifiedName(objectName, string.Empty)] as XmlSchemaElement;

            return GetSchemaMainParticle(objectElement);
        }

        private XmlSchemaParticle GetSchemaMainParticle(XmlSchemaElement objectElement)
        {
            // A null element, or one with a simple type, gives a null particle, which GetFields
            // turns into an empty result.
            if (objectElement != null && objectElement.ElementSchemaType is XmlSchemaComplexType)
            {
                //A normal element is defined for this Data Object. We expect one group node inside it.
                XmlSchemaComplexType complexObjectType = objectElement.ElementSchemaType as XmlSchemaComplexType;

                // ContentTypeParticle is the post-compilation content model, so a type defined by
                // extension shows its combined content here rather than only its own particle.
                return complexObjectType.ContentTypeParticle;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Receives problems found while reading the schema; the body takes no action, so reading
        /// continues past them.
        /// </summary>
        private void ValidationCallback(object sender, ValidationEventArgs args)
        {
        }
    }
}
