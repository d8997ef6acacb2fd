using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;
using System;
using System.Linq;
using System.IO;
using System.Text;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    /// <summary>
    /// get_files method for the Rollbase integration tool
    /// Get the file attachments from a record in the Rollbase associated with the DataObject
    /// </summary>
    internal class GetFilesOperationProcessor : OperationProcessor
    {

        /// <summary>
        /// constructor for get-file-attachments processor
        /// </summary>
        /// <param name="connectionProperties"></param>
        /// <param name="namespaceResolver"></param>
        public GetFilesOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver)
            : base(connectionProperties, namespaceResolver)
        {
        }


        /// <summary>
        /// Performs the get-file-attachments operation;
        /// the files are written to the paths given as the field values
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
                    ErrorMessage = "Get Files Exception",
                    ErrorDescription = string.Format("Cannot get files for {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                    ErrorSource = "GetFilesOperation"
                };
                throw new IntegrationToolException(error);
            }

            if ((primaryKeyValue == null) && (requestObject.LinkedProperties.Any(p => p.Name != primaryKeyFieldName)))
            {
                IntegrationError error = new IntegrationError()
                {
                    ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId,
                    ErrorMessage = "Get Files Exception",
                    ErrorDescription = string.Format("Cannot get fields for {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                    ErrorSource = "GetFilesOperation"
                };
                throw new IntegrationToolException(error);
            }

            if (primaryKeyValue != null)
            {
                Entity entity = InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputSchemaHelper, _rollbaseConnection, objectName, requestObject.LinkedProperties);
                
                //remove the primary key sent in.
                entity.Fields.Remove("id");

                //iterate through field list for data object
                var fields = inputSchemaHelper.GetFields(objectName).Where(f => !f.InternalProperty);
                StringBuilder errors = new StringBuilder();
                foreach (DataField field in entity.Fields)
                {
                    //get the field name as stored in the Rollbase database
                    var inRollbaseField = fields.FirstOrDefault(fld => fld.Name == field.name);
                    if (inRollbaseField != null)
                    {
                        string rollbaseFilePath = field.value;

                        FileInfo fileInfo;
                        try
                        {
                            fileInfo = new FileInfo(rollbaseFilePath);
                        }
                        catch (Exception ex)
                        {
                            if (operationProcessorHelper.AbortOnError)
                            {
                                throw IntegrationToolException.CreateFromGetFilesOperation(objectFriendlyName, primaryKeyValue.Value.ToString(), field.name, ex.Message, ex);
                            }
                            else
                            {
                                errors.Append(ex.Message);
                                continue;
                            }
                        }

                        string rollbaseFieldName;
                        if (inRollbaseField.RollbaseFieldName != null)
                        {
                            rollbaseFieldName = inRollbaseField.RollbaseFieldName;
                        }
                        else
                        {
                            rollbaseFieldName = field.name;
                        }

                        ByteArr val;
                        try
                        {
                            //get the content of the file using the Rollbase API
                            val = _rollbaseConnection.GetBinaryData(primaryKeyValue.Value, rollbaseFieldName);
                        }
                        catch (Exception ex)
                        {
                            if (operationProcessorHelper.AbortOnError)
                            {
                                throw IntegrationToolException.CreateFromGetFilesOperation(objectFriendlyName, primaryKeyValue.Value.ToString(), field.name, ex.Message, ex);
                            }
                            else
                            {
                                errors.Append(ex.Message);
                                continue;
                            }
                        }

                        try
                        {
                            fileInfo.Delete();
                            using (var stream = fileInfo.OpenWrite())
                            {
                                stream.Write(val.arr, 0, val.arr.Length);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (operationProcessorHelper.AbortOnError)
                            {
                                throw IntegrationToolException.CreateFromGetFilesOperation(objectFriendlyName, primaryKeyValue.Value.ToString(), field.name, ex.Message, ex);
                            }

                            errors.Append(ex.Message);
                        }
                    }
                }

                if (!operationProcessorHelper.AbortOnError && errors.Length > 0)
                    throw IntegrationToolException.CreateFromGetFilesOperation(objectFriendlyName, primaryKeyValue.Value.ToString(), errors.ToString(), null);
            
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
        /// Provides metadata over the input message to the responder and the schema of the output message for the file attachment operation
        /// </summary>
        /// <param name="DataObjectDefType">data object definition name for which to generate schema</param>
        /// <param name="outputSchema">type of schema (input or output)</param>
        /// <returns>schema for file attachment operation</returns>
        public static SchemaGen GetSchemaObject(DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            SchemaGen schema = new SchemaGen(DataObjectDefType.objDefName);


            RollbaseSchemaGenHelper.AddSupplementaryReferenceField(schema);
            if (!outputSchema)
            {
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schema, DataObjectDefType, ConversionMode.ForFileSchema);
            }
            else
            {
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schema, DataObjectDefType, ConversionMode.ForFileSchema);
            }
            return schema;
        }
    }
}
