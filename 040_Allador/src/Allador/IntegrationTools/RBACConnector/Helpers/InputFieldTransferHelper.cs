using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.ITSDKHandling;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RALVANO.IntegrationToolSDK;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// Converts between the integration tool's field and filter representations and the platform's
    /// record and query formats, resolving code and name references to ids through the lookup
    /// cache.
    /// </summary>
    public static class InputFieldTransferHelper
    {
        /// <summary>
        /// Transfers values from an entity configured using Linked Properties to a TC Entity that can be sent to the remote system
        /// </summary>
        /// <param name="inputSchemaHelper">Connector Schema from which to get the LinkedProperties</param>
        /// <param name="objectName">The name of the object that we are getting</param>
        /// <param name="entity">The TC Entity to transfer to</param>
        /// <param name="rollbaseConnection">Rollbase Connect Stub to use to build the request if required by the schema to convert any foreign keys</param>
        /// <returns>The completed TC Entity</returns>
        public static DataFieldArr CreateDataFieldArrFromEntity(SchemaHelper inputSchemaHelper, string objectName, Entity entity, RollbaseConnection rollbaseConnection, bool sendEmptyValuesToServer, OperationProcessorHelper operationProcessorHelper, RollbaseLookupCache lookupCache)
        {
            DataFieldArr dataFieldArr = new DataFieldArr();
            var retFields = new List<DataField>();
            var fields = inputSchemaHelper.GetFields(objectName).Where(f => f.InternalProperty == false);
            foreach (DataField field in entity.Fields)
            {
                string fieldName = field.name;

                // Entity fields with no matching non-internal schema field are dropped silently,
                // so internal properties never reach the request built here.
                var foundField = fields.FirstOrDefault(fld => fld.Name == field.name);
                if (foundField != null)
                {
                    if(foundField.RollbaseFieldName != null)
                    {
                        fieldName = foundField.RollbaseFieldName; //Take this name to send to rollbase
                    }

                    var fieldVal = ProcessRollbaseValue(rollbaseConnection, foundField, fields, objectName, field.value, operationProcessorHelper, lookupCache);

                    // With sendEmptyValuesToServer false, empty values are skipped before the
                    // required check, so a required field left empty is omitted rather than
                    // rejected.
                    if (sendEmptyValuesToServer || !String.IsNullOrEmpty(fieldVal))
                    {
                        //A Required field can't be null (can't set to the empty value)
                        if(String.IsNullOrEmpty(fieldVal) && foundField.IsRequired)
                        {
                            throw new IntegrationToolException(new IntegrationError()
                            {
                                ErrorCode = IntegrationError.Code.FieldRequiresValidValue,
                                ErrorMessage = $"Cannot set required field with a null value",
                                ErrorDescription = $"Field {fieldName} is a required field. You have attempted to map a field with no value to this required field. " +
                                    $"This field must be populated with data to continue",
                                ErrorSource = "Input Field Transfer Helper"
                            });
                        }


                        // The value sent is the processed one, so code and name references have
                        // already been replaced by the looked-up id.
                        retFields.Add(new DataField()
                        {
                            name = fieldName,
                            value = fieldVal
                        });
                    }
                }                
            }

            dataFieldArr.fields = retFields.ToArray();
            return dataFieldArr;
        }

        /// <summary>
        /// Builds one expression per filter property that has a schema match; properties with no
        /// matching non-internal field are ignored.
        /// </summary>
        public static RollbaseCriteria CreateRollbaseCriteriaFromFilterProperties(SchemaHelper inputSchemaHelper, RollbaseConnection rollbaseConnection, string objectName, IEnumerable<FilterProperty> filterProperties, QueryExpressionOptions queryExpressionOptions,
            bool sendEmptyValuesToServer, string collation, string stringCastType, OperationProcessorHelper operationProcessorHelper, RollbaseLookupCache lookupCache)
        {
            //Get all the fields on the object
            var fields = inputSchemaHelper.GetFields(objectName).Where(f => f.InternalProperty == false);
            List<Expression> expressions = new List<Expression>();


            foreach (FilterProperty filterProperty in filterProperties)
            {
                // The empty check runs on the raw filter value, before any code or name lookup.
                if (sendEmptyValuesToServer || !String.IsNullOrEmpty(filterProperty.Value))
                {
                    string fieldName = filterProperty.Name;
                    var foundField = fields.FirstOrDefault(field => field.Name == filterProperty.Name);
                    if(foundField != null)
                    {
                        if (foundField.RollbaseFieldName != null)
                        {
                            fieldName = foundField.RollbaseFieldName; //Take this name to send to rollbase
                        }


                        var fieldVal = ProcessRollbaseValue(rollbaseConnection, foundField, fields, objectName, filterProperty.Value, operationProcessorHelper, lookupCache);

                        //Strip the CS value for case sensitivity
                        if (filterProperty.Condition.Contains("(CS)"))
                        {
                            // Case-sensitive conditions carry the collation but no cast type.
                            var analyticEpression = new Expression()
                            {
                                FieldName = fieldName,
                                Condition = filterProperty.Condition.Replace("(CS)", String.Empty),
                                Value = fieldVal,
                                StringCastType = string.Empty,
                                Collation = collation
                            };

                            expressions.Add(analyticEpression);
                        }
                        else if (filterProperty.Condition.Contains("(CS-CAST)"))
                        {
                            // The cast variant carries both the cast type and the collation, and
                            // the marker is stripped from the condition.
                            var analyticEpression = new Expression()
                            {
                                FieldName = fieldName,
                                Condition = filterProperty.Condition.Replace("(CS-CAST)", String.Empty),
                                Value = fieldVal,
                                StringCastType = stringCastType,
                                Collation = collation
                            };
                            expressions.Add(analyticEpression);
                        }
                        else
                        {
                            // No condition is required for the property map
                            var questionEpression = new Expression()
                            {
                                FieldName = fieldName,
                                Condition = filterProperty.Condition,
                                Value = fieldVal,
                                StringCastType = string.Empty,
                                Collation = string.Empty
                            };

                            expressions.Add(questionEpression);
                        }

                    }
                }
            }

            return new RollbaseCriteria(expressions);
        }

        /// <summary>
        /// Returns the value unchanged unless the field has a "code" postfix, or a "name" postfix
        /// together with a related entity, in which case it returns the resolved id.
        /// </summary>
        private static string ProcessRollbaseValue(RollbaseConnection rollbaseConnection, RollbaseField rollbaseField, IEnumerable<RollbaseField> inputFields, string objectName,
            string value, OperationProcessorHelper operationProcessorHelper, RollbaseLookupCache lookupCache)
        {
            if (rollbaseField.RollbaseFieldPostfix != null)
            {
                //Handle the code value
                if (rollbaseField.RollbaseFieldPostfix == "code")
                {
                    // The cache is keyed by object name, platform field name and raw value, so
                    // repeated values in one batch cost one remote call.
                    string cachedValue = lookupCache.LookupCache(objectName, rollbaseField.RollbaseFieldName, value);
                    if (cachedValue == null)
                    {
                        // Whatever GetIdByCode returns is converted to a string and cached as is.
                        cachedValue = Convert.ToString(rollbaseConnection.GetIdByCode(objectName, rollbaseField.RollbaseFieldName, value));
                        lookupCache.UpdateCache(objectName, rollbaseField.RollbaseFieldName, value, cachedValue);
                    }
                    return cachedValue;
                }
                //Handle the name value
                else if (rollbaseField.RollbaseFieldPostfix == "name" && !string.IsNullOrEmpty(rollbaseField.RollbaseRelatedEntity))
                {
                    //Do a cache lookup first
                    string cachedValue = lookupCache.LookupCache(objectName, rollbaseField.RollbaseFieldName, value);

                    // A cache hit on the name branch skips this block and returns the cached id.
                    if (cachedValue == null)
                    {
                        //Name value so we can do a query and retrive the value
                        var criteria = new RollbaseCriteria(value);
                        List<RollbaseField> columns = new List<RollbaseField>();
                        columns.Add(new RollbaseField("id") { IsColumnMapped = true });

                        // Only the id column is requested; the criteria are built from the raw
                        // name value.
                        var entities = rollbaseConnection.QueryEntities(rollbaseField.RollbaseRelatedEntity, columns, criteria, operationProcessorHelper, null, false);
                        //Get the first name entity, query needed to resolve a single factor.
                        var entity = entities.FirstOrDefault();
                        if (entity != null)
                        {
                            var retValue = entity.Fields.FirstOrDefault(f => f.name == "id");
                            //Add to the cache

                            cachedValue = retValue.value;
                            lookupCache.UpdateCache(objectName, rollbaseField.RollbaseFieldName, value, cachedValue);

                            return cachedValue;
                        }
                        else
                        {
                            // No matching record is an error rather than an empty value, so an
                            // unresolved reference never reaches the request.
                            var errorMessage = String.Format("Entity reference for {0} not found", rollbaseField.Name);

                            throw new IntegrationToolException(new IntegrationError()
                            {
                                ErrorCode = IntegrationError.Code.EntityReferenceNotFound,
                                ErrorMessage = errorMessage,
                                ErrorDescription = "No entry found that matches the object name",
                                ErrorSource = "InputFieldTransferHelper"
                            });
                        }
                    }
                    return cachedValue;
                }
            }

            return value;
        }

        /// <summary>
        /// Splits the value on commas only when multi-value support is enabled and the operator
        /// needs several values; for example "1,2" yields two converted items joined again as
        /// "1,2".
        /// </summary>
        private static string ConvertFilterToRollbaseFormat(string fieldType, ConditionOperator conditionOperator, string fieldValue, QueryExpressionOptions queryExpressionOptions)
        {
            //Perform check to see if condition operator requires multiple parameter values, if it does then separate fieldValues based on , character 
            if( queryExpressionOptions.MultiValueFilterSupport && OperationDescriptor.OperatorRequiresMultipleValues(conditionOperator))
            {
                // Values are not trimmed, so "a, b" yields "a" and " b".
                string[] filterValues = ExtractFilterValues(fieldValue, ',');
                List<string> expressions = new List<string>();

                //Loop round each of the filter values, convert and return csv list.
                foreach (string filterValue in filterValues)
                {
                    expressions.Add(ConvertToRollbaseFormat(fieldType, filterValue));
                }

                //Return comma separated values back to connector.
                return String.Join(",", expressions.ToArray());
            }

            return ConvertToRollbaseFormat(fieldType, fieldValue);
        }

        /// <summary>
        /// Only boolean and dateTime values are changed; every other type, including an empty
        /// dateTime, is returned as given.
        /// </summary>
        private static string ConvertToRollbaseFormat(string fieldType, string fieldValue)
        {
            if(fieldType == "boolean")
            {
                // Any value other than "true", in any letter case, converts to "False".
                return Convert.ToString(string.Equals(fieldValue, "true", StringComparison.OrdinalIgnoreCase));
            }
            
            if(fieldType == "dateTime")
            {
                if (!string.IsNullOrEmpty(fieldValue))
                {
                    //Convert to Rollbase date format because we can't guarantee a true local time codepage locale
                    //Find the correct Culture, otherwise error will occur during parse
                    DateTime dt = DateTime.Parse(fieldValue, CultureInfo.InvariantCulture);
                    // The "u" format gives a universal sortable form such as "2020-01-31
                    // 14:05:00Z".
                    return Convert.ToString(dt.ToUniversalTime().ToString("u"));
                }
            }

            if (fieldType == "int" || fieldType == "integer")
            {
                return fieldValue;
            }

            if(fieldType == "double")
            {
                return fieldValue;
            }

            if (fieldType == "decimal")
            {
                return fieldValue;
            }

            if(fieldType == "long")
            {
                return fieldValue;
            }

            return fieldValue;
        }

        /// <summary>
        /// Extracts the PrimaryKey from the supplied objectName schema.  Uses LinkedProperties to read the set value of the primary key
        /// </summary>
        /// <param name="inputSchemaHelper">Schema from which to get columns</param>
        /// <param name="objectName">Object for which to lookup primary key value in linkedProperties</param>
        /// <param name="linkedProperties">The Linked Properties from the Entity Configuration</param>
        /// <returns>The value of the primary key, null if the value is blank or 0 if the object has no primary key</returns>
        public static Int64? GetPrimaryKeyValueFromLinkedProperties(SchemaHelper inputSchemaHelper, string objectName, IEnumerable<RALVANO.IntegrationToolSDK.LinkedProperty> linkedProperties)
        {
            var primaryKeyField = inputSchemaHelper.GetPrimaryKeyField(objectName);
            if (primaryKeyField != null)
            {
                var primaryKeyProperty = linkedProperties.FirstOrDefault(linkedProperty => linkedProperty.Name == primaryKeyField.Name );                

                // Blank yields null and a missing primary key yields 0, so callers can tell the
                // two cases apart.
                if (!String.IsNullOrEmpty(primaryKeyProperty.Value))
                {
                    // Convert.ToInt64 throws on a non-numeric value.
                    return Convert.ToInt64(primaryKeyProperty.Value);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return 0;
            }
        }

        public static Entity UpdateEntityObjectFromLinkedProperties(Entity entity, SchemaHelper inputSchemaHelper, RollbaseConnection rollbaseConnection, string objectName,
            IEnumerable<LinkedProperty> linkedProperties, string ignoreProperty)
        {
            // Checks for a SupplementaryReference linked property and sets that field to null on
            // the entity when none is found.
            if (linkedProperties.FirstOrDefault(lp => lp.Name.Equals("SupplementaryReference")).Name == null)
            {
                entity.Fields.SetField("SupplementaryReference", null);
            }

            IEnumerable <RollbaseProperty> inputFields = inputSchemaHelper.GetFields(objectName);

            foreach (LinkedProperty linkedProperty in linkedProperties)
            {
                // A null or empty ignoreProperty means no property is skipped.
                if (String.IsNullOrEmpty(ignoreProperty) || linkedProperty.Name != ignoreProperty)
                {
                    var foundProperty = inputFields.FirstOrDefault(field => field.Name == linkedProperty.Name);

                    // Only schema entries that are RollbaseField instances are copied; other
                    // property kinds are skipped.
                    if(foundProperty != null && foundProperty is RollbaseField)
                    {
                        var foundField = foundProperty as RollbaseField;

                        var fieldName = foundField.Name;

                        // Uses the schema name, not the platform field name, and converts with the
                        // field's schema type.
                        entity.Fields.SetField(fieldName, ConvertToRollbaseFormat(foundField.FieldType, linkedProperty.Value));
                    }                    
                }
            }

            return entity;
        }

        /// <summary>
        /// Transfers values from Linked Properties Collection to a Rollbase Entity Object
        /// </summary>
        /// <param name="inputSchemaHelper">Connector Schema from which to get the LinkedProperties</param>
        /// <param name="rollbaseConnection">Rollbase Connect Stub to use to build the request if required by the schema to convert any foreign keys</param>
        /// <param name="objectName">The name of the object that we are getting</param>
        /// <param name="linkedProperties">The Linked Properties Collection</param>
        /// <returns>The completed Rollbase Entity Object</returns>
        public static Entity CreateEntityObjectFromLinkedProperties(SchemaHelper inputSchemaHelper, RollbaseConnection rollbaseConnection, string objectName, IEnumerable<LinkedProperty> linkedProperties)
        {
            Entity entity = new Entity(objectName);

            return UpdateEntityObjectFromLinkedProperties(entity, inputSchemaHelper, rollbaseConnection, objectName, linkedProperties, null);
        }

        /// <summary>
        /// Updates previously created Entity with new values from InternalProperties
        /// </summary>
        public static Entity TransferInternalPropertiesToEntity(SchemaHelper inputSchemaHelper, string objectName, IEnumerable<LinkedProperty> linkedProperties, Entity entity)
        {
            // Overload for linked properties: keeps only those whose names match internal schema
            // fields.
            var fields = inputSchemaHelper.GetFields(objectName).Where(f => f.InternalProperty == true);

            // Join yields one row per match, so duplicate names on either side repeat assignments
            // and the last one wins.
            var cleanedLinkedProperties = linkedProperties.Join(fields, linkedProperty => linkedProperty.Name, schemaInternalProperty => schemaInternalProperty.Name,
                (linkedProperty, schemaInternalProperty) => linkedProperty);

            return UpdateEntityObjectFromLinkedProperties(entity, inputSchemaHelper, null, objectName, cleanedLinkedProperties, null);
        }

        /// <summary>
        /// Updates previously created Entity with new values from SearchCriteria in the form of FilterCriteria
        /// </summary>
        public static Entity TransferInternalPropertiesToEntity(SchemaHelper inputSchemaHelper, string objectName, IEnumerable<FilterProperty> filterProperties, Entity entity)
        {
            var fields = inputSchemaHelper.GetFields(objectName).Where(f => f.InternalProperty == true);

            // Overload for filter criteria: filter values are turned into linked properties so the
            // same update path is used.
            IEnumerable<LinkedProperty> propertiesOnly = filterProperties.Join(fields, filterProperty => filterProperty.Name, schemaInternalProperty => schemaInternalProperty.Name,
                (filterProperty, schemaInternalProperty) => new LinkedProperty { Name = filterProperty.Name, Value = filterProperty.Value });
            
            return UpdateEntityObjectFromLinkedProperties(entity, inputSchemaHelper, null, objectName, propertiesOnly, null);
        }

        /// <summary>
        /// Gets the field for the primarykey attribute
        /// </summary>
        public static string GetPrimaryKeyFieldName(SchemaHelper schemaHelper, string objectName)
        {
            // Takes the first field flagged as primary key, or null when none is.
            var primaryKeyField = schemaHelper.GetFields(objectName).FirstOrDefault(field => field.IsPrimaryKey == true);
            return primaryKeyField != null ? primaryKeyField.Name : null;
        }

        /// <summary>
        /// Extracts the individual filter values from a filterValue string as determined by the supplied separator
        /// </summary>
        private static string[] ExtractFilterValues(string filterProperty, Char separator)
        {
            return filterProperty.Split(separator);
        }

    }

}
