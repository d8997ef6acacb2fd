using System;
using System.Collections.Generic;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public static class MetadataToPropertyConverter
    {

        /// <summary>
        /// Returns nothing for read or delete modes; output gets id and name, while create, update
        /// and search get only a long id.
        /// </summary>
        private static IEnumerable<SimpleProperty> CreateRelationshipPropertiesFromField(DataFieldDefsTypeDataFieldDef field, DataObjectDefType dataObjectDefType, ConversionMode conversionMode, String primaryIdAttribute)
        {
            // Create a list of SimpleProperties for a Relationship field which concists of a fieldName_id and fieldName_name property

            string relatedEntityName = string.Empty;
            
            // Same test as the dispatch in CreatePropertiesFromField; any other field is rejected
            // here instead of being silently mapped.
            if (!(field.dataName == "FieldRelationship" && field.uiClass == "Relationship")) 
            { 
                throw new ArgumentException("CreateRelationshipPropertiesFromField Requires a Relationship Field Parameter");
            }

            if (conversionMode == ConversionMode.ForOutputSchema)
            {
                // Example: a field "account" yields "account_id" and "account_name" for output.
                var relationshipIdPropertyName = String.Format("{0}_id", field.fieldName);
                var relationshipIdProperty = new SimpleProperty
                    {
                        Name = relationshipIdPropertyName,
                        FriendlyName = relationshipIdPropertyName,
                        Type = "string",
                        Key = "False",
                        Required = "False",
                        PrimaryKey = "False",
                        IsColumnMapped = "True",
                        RollbaseFieldType = "Relationship",
                        RollbaseFieldName = field.fieldName,
                        RollbaseFieldPostfix = "id",
                        RollbaseRelatedEntity = relatedEntityName,
                        MinOccurs = "0",
                        MaxOccurs = "1"
                    };
                yield return relationshipIdProperty;
                // The name property is marked as not column mapped, because only the id half is
                // backed by a field column.
                var relationshipNamePropertyName = String.Format("{0}_name", field.fieldName);
                var relationshipNameProperty = new SimpleProperty
                    {
                        Name = relationshipNamePropertyName,
                        FriendlyName = relationshipNamePropertyName,
                        Type = "string",
                        Key = "False",
                        Required = "False",
                        PrimaryKey = "False",
                        IsColumnMapped = "False",
                        RollbaseFieldType = "Relationship",
                        RollbaseFieldName = field.fieldName,
                        RollbaseFieldPostfix = "name",
                        RollbaseRelatedEntity = relatedEntityName,
                        MinOccurs = "0",
                        MaxOccurs = "1"
                    };
                yield return relationshipNameProperty;
            }

            // When creating or updating using the Id directly is always an option but the 
            // id part of the relation field is only available in the output not in the input
            // so we need to skip it when not calculating output schema for object outputs of with cache.
            // Without the name part the schema validation would protest and the import of the 
            // create/update would fail.

            if (conversionMode == ConversionMode.ForCreateSchema || conversionMode == ConversionMode.ForUpdateSchema || (conversionMode == ConversionMode.ForSearchSchema && relatedEntityName != null))
            {
                // relatedEntityName is never null here, so search mode always gets this id
                // property as well.
                var relationshipIdPropertyName = String.Format("{0}_id", field.fieldName);
                var relationshipIdProperty = new SimpleProperty
                    {
                        Name = relationshipIdPropertyName,
                        FriendlyName = relationshipIdPropertyName,
                        Type = "long",
                        Key = "False",
                        Required = field.isRequired && conversionMode == ConversionMode.ForCreateSchema ? "True" : "False",
                        PrimaryKey = "False",
                        IsColumnMapped = "True",
                        RollbaseFieldType = "Relationship",
                        RollbaseFieldName = field.fieldName,
                        RollbaseFieldPostfix = "id",
                        RollbaseRelatedEntity = relatedEntityName,
                        MinOccurs = "0",
                        MaxOccurs = "1"
                    };
                // Required is set only on create; updates may leave the relationship unset.
                yield return relationshipIdProperty;
            }                         
        }


        /// <summary>
        /// Output and search get an id plus a code property; create and update accept only the
        /// code. Read and delete get nothing.
        /// </summary>
        private static IEnumerable<SimpleProperty> CreateSelectListPropertiesFromField(DataFieldDefsTypeDataFieldDef field, DataObjectDefType dataObjectDefType, ConversionMode conversionMode, String primaryIdAttribute, bool multiple = false)
        {
            // Create a list of SimpleProperties for a SelectList field which concists of a fieldName_id and fieldName_code property

            if (conversionMode == ConversionMode.ForOutputSchema || conversionMode == ConversionMode.ForSearchSchema)
            {
                var selectListIdPropertyName = String.Format("{0}_id", field.fieldName);
                var selectListIdProperty = new SimpleProperty
                    {
                        Name = selectListIdPropertyName,
                        FriendlyName = selectListIdPropertyName,
                        Type = multiple ? "string" : "long",
                        Key = "False",
                        Required = "False",
                        PrimaryKey = "False",
                        IsColumnMapped = "True",
                        RollbaseFieldType = "SelectList",
                        RollbaseFieldName = field.fieldName,
                        RollbaseFieldPostfix = "id",
                        MinOccurs = "0",
                        MaxOccurs = "1"
                    };
                yield return selectListIdProperty;

                var selectListCodePropertyName = String.Format("{0}_code", field.fieldName);
                var selectListCodeProperty = new SimpleProperty
                    {
                        Name = selectListCodePropertyName,
                        FriendlyName = selectListCodePropertyName,
                        Type = "string",
                        Key = "False",
                        Required = "False",
                        PrimaryKey = "False",
                        RollbaseFieldType = "SelectList",
                        RollbaseFieldName = field.fieldName,
                        RollbaseFieldPostfix = "code",
                        MinOccurs = "0",
                        MaxOccurs = "1"
                    };
                yield return selectListCodeProperty;
            }

            if (conversionMode == ConversionMode.ForCreateSchema || conversionMode == ConversionMode.ForUpdateSchema)
            {
                // The name says id, but the value is the "_code" property name.
                var selectListIdPropertyName = String.Format("{0}_code", field.fieldName);
                var selectListCodeProperty = new SimpleProperty
                {
                        Name = selectListIdPropertyName,
                        FriendlyName = selectListIdPropertyName,
                        Type = "string",
                        Key = "False",
                        Required = field.isRequired && conversionMode == ConversionMode.ForCreateSchema ? "True" : "False",
                        PrimaryKey = "False",
                        RollbaseFieldType = "SelectList",
                        RollbaseFieldName = field.fieldName,
                        RollbaseFieldPostfix = "code",
                        MinOccurs = "0",
                        MaxOccurs = "1"
                };
                yield return selectListCodeProperty;
            }                             
        }
        
        /// <summary>
        /// Yields at most one property; an empty sequence means the field is left out of the schema
        /// for this mode.
        /// </summary>
        private static IEnumerable<SimpleProperty> CreateRegularPropertiesFromField(DataFieldDefsTypeDataFieldDef field, DataObjectDefType dataObjectDefType, ConversionMode conversionMode, String primaryIdAttribute)
        {
            // Default behaviour is to just map the existing field based on the conversion mode.
            bool isKey = false;
            bool isRequired = false;
            bool isPrimaryKey = false;

            // This guards only this line; the later lines read field members without a null check,
            // so a null field still throws.
            if (field != null)
            {
                isPrimaryKey = (field.fieldName == primaryIdAttribute);
            }

            // In update, read and delete the primary key identifies the record, so it is required
            // there.
            if ((conversionMode == ConversionMode.ForUpdateSchema || conversionMode == ConversionMode.ForReadSchema || conversionMode == ConversionMode.ForDeleteSchema))
            {
                if (isPrimaryKey)
                {
                    isRequired = true;
                }
            }

            // In create, the platform's own required flag is what counts.
            if (conversionMode == ConversionMode.ForCreateSchema && field.isRequired)
            {
                isRequired = true;
            }


            String schemaType = TypeNameToSchemaType(field.dataName);

            // When we have a user link field we actually represent it as a String assuming it requires the 
            // login id string
            if (field.uiClass == "UserLink" && field.dataName == "FieldLong" && conversionMode != ConversionMode.ForSearchSchema)
            {
                // Outside search, a user link is given as the login string instead of the numeric
                // id.
                schemaType = "string";
            }


            String fieldName = field.fieldName;
            
            // When we have a user link field we actually represent it as a long for search schemas.
            if (field.uiClass == "UserLink" && field.dataName == "FieldLong" && conversionMode == ConversionMode.ForSearchSchema)
            {
                // In search it keeps the long type but gets an "_id" suffix, e.g. "owner" becomes
                // "owner_id".
                fieldName = String.Format("{0}_id", field.fieldName);
            }


            // && binds tighter than ||, so the comment exclusion applies only to search; output
            // takes every field.
            if (
                   // Primary Keys are always chosen whenever a schema gets generated
                   (conversionMode == ConversionMode.ForReadSchema && isPrimaryKey) ||
                   (conversionMode == ConversionMode.ForDeleteSchema && isPrimaryKey) ||

                   //  When creating and url the non read only fields ( this includes primary keys! )
                   (conversionMode == ConversionMode.ForCreateSchema && !field.isReadOnly) ||

                   // When updating and url all non read only fields and the primary key 
                   (conversionMode == ConversionMode.ForUpdateSchema && !field.isReadOnly) ||
                   (conversionMode == ConversionMode.ForUpdateSchema && isPrimaryKey) ||

                   // When sending Output we take them all... 
                   // When searching we take every field except the Comment field
                   (conversionMode == ConversionMode.ForOutputSchema || conversionMode == ConversionMode.ForSearchSchema && !field.dataName.Equals("FieldComment"))
               )
            {

                // isKey is never set, so Key is always "False"; the primary key is marked through
                // IsKeyColumn.
                yield return new SimpleProperty (
                        fieldName,                              // Name
                        fieldName,                              // FriendlyName
                        schemaType,                             // Type
                        isKey ? "True" : "False",               // Key
                        isRequired ? "True" : "False",          // Required
                        "0",                                    // MinOccurs
                        "1",                                    // MaxOccurs
                        field.uiClass,                          // RollbaseFieldType
                        field.fieldName,                        // RollbaseFieldName
                        null,                                   // RollbaseFieldPostfix
                        null,                                   // RollbaseRelatedEntity    
                        isPrimaryKey ? "True" : "False",        // IsKeyColumn
                        field.columnName != null ? "True" : "False"          // IsColumnMapped
                );
            }
        }

        /// <summary>
        /// Order matters: relationship and select-list checks run before the WORKFLOW check, so
        /// workflow fields of those kinds are still mapped.
        /// </summary>
        public static IEnumerable<SimpleProperty> CreatePropertiesFromField(DataFieldDefsTypeDataFieldDef field, DataObjectDefType dataObjectDefType, ConversionMode conversionMode, String primaryIdAttribute)
        {
            // Check if we have a Relationship by looking at the dataName and the uiClass
            if (field.dataName == "FieldRelationship" && field.uiClass == "Relationship")
            {
                return CreateRelationshipPropertiesFromField(field, dataObjectDefType, conversionMode, primaryIdAttribute);
            }

            // Check if we have a SelectList by looking at the dataName and the uiClass
            if (field.dataName == "FieldLong" && (field.uiClass == "SelectList" || field.uiClass == "DependentList"))
            {
                return CreateSelectListPropertiesFromField(field, dataObjectDefType, conversionMode, primaryIdAttribute);
            }

            // Check if we have a Multiple SelectList by looking at the dataName and the uiClass
            if (field.dataName == "FieldLongArr" && field.uiClass == "SelectListMultiple")
            {
                return CreateSelectListPropertiesFromField(field, dataObjectDefType, conversionMode, primaryIdAttribute, multiple: true);
            }

            if (field.groupName == "WORKFLOW")
            {
                // Fields in the WORKFLOW group give no properties in any mode.
                return new List<SimpleProperty>();
            }


            return CreateRegularPropertiesFromField(field, dataObjectDefType, conversionMode, primaryIdAttribute);

        }

        /// <summary>
        /// Null and unknown type names fall back to "string".
        /// </summary>
        public static String TypeNameToSchemaType(String typeName)
        {

            if (typeName == null)
            {
                return "string";
            }

            switch (typeName)
            {
                case "FieldLong":
                    return "long";

                case "FieldBoolean":
                    return "boolean";

                case "FieldDateTime":
                    return "dateTime";

                case "FieldDecimal":
                    return "decimal";

                case "FieldDouble":
                    return "double";

                case "FieldInt":
                    return "integer";

                case "FieldMoney":
                    // Money is mapped to double, not decimal.
                    return "double";

                default:
                    return "string";
            }

        }
    }
}
