using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;
using System;
using System.Linq;
using System.Text;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    /// <summary>
    /// set_fields method for the Rollbase integration tool
    /// Add fields to the IntegrationObject
    /// </summary>
    internal class SetFieldsOperationProcessor : OperationProcessor
    {

        /// <summary>
        /// constructor for set-fields processor
        /// </summary>
        /// <param name="connectionProperties"></param>
        /// <param name="namespaceResolver"></param>
        public SetFieldsOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver)
            : base(connectionProperties, namespaceResolver)
        {
        }


        /// <summary>
        /// Performs the set_fields operation
        /// </summary>
        /// <param name="objectName">data object definition name</param>
        /// <param name="requestObject">input to connector engine</param>
        /// <param name="responseObject">output of connector engine</param>
        /// <param name="inputSchema">input schema for connector engine</param>
        /// <param name="outputSchema">output schema for connector engine</param>
        /// <param name="objectFriendlyName">data object definition friendly name</param>
        /// <param name="processOptions">process options sent in input</param>
        /// <param name="operationProcessorHelper">helper class for process status, errors and warnings</param>
        public override void PerformOperation(
            string objectName, 
            RequestObject requestObject,
            ResponseObject responseObject, 
            string inputSchema, 
            string outputSchema,
            string objectFriendlyName,
            ProcessOptions processOptions, 
            OperationProcessorHelper operationProcessorHelper)
        {
            SchemaHelper inputSchemaHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            SchemaHelper outputSchemaHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            string primaryKeyFieldName = InputFieldTransferHelper.GetPrimaryKeyFieldName(inputSchemaHelper, objectName);

            long? primaryKeyValue = null;
            try
            {
                primaryKeyValue = InputFieldTransferHelper.GetPrimaryKeyValueFromLinkedProperties(inputSchemaHelper, objectName, requestObject.LinkedProperties);
            }
            catch (Exception)
            {
                IntegrationError error = new IntegrationError()
                {
                    ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId,
                    ErrorMessage = "Set Fields Exception",
                    ErrorDescription = string.Format("Cannot set fields for {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                    ErrorSource = "SetFieldsOperation"
                };
                throw new IntegrationToolException(error);
            }

            if ((primaryKeyValue == null) && (requestObject.LinkedProperties.Any(p => p.Name != primaryKeyFieldName)))
            {
                IntegrationError error = new IntegrationError()
                {
                    ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId,
                    ErrorMessage = "Set Fields Exception",
                    ErrorDescription = string.Format("Cannot set fields for {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                    ErrorSource = "SetFieldsOperation"
                };
                throw new IntegrationToolException(error);
            }

            if (primaryKeyValue != null)
            {
                Entity entity = InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputSchemaHelper, _rollbaseConnection, objectName, requestObject.LinkedProperties);

                //remove the primary key sent in.
                entity.Fields.Remove("id");
                //iterate through field list for data object
                var fields = inputSchemaHelper.GetFields(objectName).Where(f=>!f.InternalProperty);
                StringBuilder errors = new StringBuilder();
                foreach (DataField field in entity.Fields)
                {
                    //get the field name as stored in the Rollbase database
                    var inRollbaseField = fields.FirstOrDefault(fld => fld.Name == field.name);
                    //set output field only if exists in input schema
                    if (inRollbaseField != null)
                    {
                        DataField f = new DataField();
                        if (inRollbaseField.RollbaseFieldName != null)
                        {
                            f.name = inRollbaseField.RollbaseFieldName;
                        }
                        else
                        {
                            f.name = field.name;
                        }

                        if (_sendEmptyValuesToServer || !string.IsNullOrEmpty(field.value))
                        {
                            f.value = InputFieldTransferHelper.ProcessRollbaseValue(_rollbaseConnection, inRollbaseField, fields, objectName, field.value, operationProcessorHelper, _lookupCache);
                            try
                            {
                                _rollbaseConnection.SetDataField(primaryKeyValue.Value, f, true);
                            }
                            catch (Exception ex)
                            {
                                if (operationProcessorHelper.AbortOnError)
                                {
                                    throw IntegrationToolException.CreateFromSetFieldsOperation(objectFriendlyName, primaryKeyValue.Value.ToString(), field.name, field.value, ex.Message, ex);    
                                }
                                errors.Append (ex.Message);
                            }
                        }
                    }
                }

                if (!operationProcessorHelper.AbortOnError && errors.Length > 0)
                    throw IntegrationToolException.CreateFromSetFieldsOperation(objectFriendlyName, primaryKeyValue.Value.ToString(), errors.ToString(), null);

                //set primary key in output
                var outFields = outputSchemaHelper.GetFields(objectName);
                var primaryKeyOutFieldName = outFields.FirstOrDefault(field => field.IsPrimaryKey).Name;
                entity.Fields.SetField(primaryKeyOutFieldName, primaryKeyValue.Value);

                //create data object and populate for data in response xml
                DataObject dataObject = responseObject.CreateDataObject(objectName);
                OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outFields, entity, responseObject, dataObject, outputSchemaHelper, operationProcessorHelper);
                responseObject.AddDataObject(dataObject);
            }
        }

        /// <summary>
        /// Provides metadata over the input message to the responder and the schema of the output message for the set fields operation
        /// </summary>
        /// <param name="DataObjectDefType">data object definition name for which to generate schema</param>
        /// <param name="outputSchema">type of schema (input or output)</param>
        /// <returns>schema for set fields operation</returns>
        public static SchemaGen GetSchemaObject(DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            SchemaGen schema = new SchemaGen(DataObjectDefType.objDefName);


            RollbaseSchemaGenHelper.AddSupplementaryReferenceField(schema);
            if (!outputSchema)
            {
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schema, DataObjectDefType, ConversionMode.ForUpdateSchema);
            }
            else
            {
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schema, DataObjectDefType, ConversionMode.ForOutputSchema);
            }
            return schema;
        }
    }
}
