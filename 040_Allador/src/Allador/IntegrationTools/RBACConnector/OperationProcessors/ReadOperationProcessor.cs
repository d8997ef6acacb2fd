/*
 * Handles the read operation for a single record. The primary key value is taken from the
 * request's linked properties, the matching record is queried with the output schema's fields, and
 * the result is copied into a new data object on the response. Each failing stage is rethrown as
 * an IntegrationToolException with its own error code, so a bad key, a failed query and a missing
 * record can be told apart. GetSchemaObject builds the matching input and output schema
 * definitions for the object.
 */
using System;
using System.Linq;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    public class ReadOperationProcessor : OperationProcessor
    {
        #region Constructors
        public ReadOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver)
            : base(connectionProperties, namespaceResolver)
        {
        }
        #endregion

        #region Public Methods

        public override void PerformOperation(string objectName, RequestObject requestObject, ResponseObject responseObject, string inputSchema, string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper)
        {
            var inputSchemaHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            var outputSchemaHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            var entityId = default(long?);

            try
            {
                entityId = InputFieldTransferHelper.GetPrimaryKeyValueFromLinkedProperties(inputSchemaHelper, objectName, requestObject.LinkedProperties);
            }
            catch (Exception ex)
            {
                // Any key extraction failure is reported as PrimaryIdRequiresValidId. A null
                // result is still possible and is handled below.
                throw IntegrationToolException.CreateFromReadOperation(objectFriendlyName, ex.Message, IntegrationError.Code.PrimaryIdRequiresValidId, ex);
            }

            var fileDownloadPath = requestObject.LinkedProperties.FirstOrDefault(linkedProperty => linkedProperty.Name == "FileDownloadPath").Value;
            // With a null key nothing is queried, the response gets no data object, and no error
            // is raised.
            if (entityId != null)
            {
                var outputFields = outputSchemaHelper.GetFields(objectName);
                // The criteria hold a single id, so the first entity returned is taken as the
                // record.
                var selectCriteria = new RollbaseCriteria((long)entityId);

                Entity resultEntity = null;

                try
                {
                    // The object name's _x24_ sequence is turned back into '$' before it goes to
                    // the server. For example, a schema name A_x24_B queries A$B.
                    var resultEntities = _rollbaseConnection.QueryEntities(objectName.Replace("_x24_", "$"), outputFields, selectCriteria, operationProcessorHelper, fileDownloadPath, true);

                    resultEntity = resultEntities.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    throw IntegrationToolException.CreateFromReadOperation(objectFriendlyName, ex.Message, IntegrationError.Code.UnableToReadObject, ex);
                }

                if (resultEntity != null)
                {
                    // Internal properties supplied in the request are copied onto the fetched
                    // entity before the output transfer, which reads its values from that entity.
                    InputFieldTransferHelper.TransferInternalPropertiesToEntity(inputSchemaHelper, objectName, requestObject.LinkedProperties, resultEntity);
                
                    var dataObject = responseObject.CreateDataObject(objectName);

                    OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields, resultEntity, responseObject, dataObject, outputSchemaHelper, operationProcessorHelper);

                    responseObject.AddDataObject(dataObject);
                }
                else
                {
                    // A query that succeeds but returns nothing becomes
                    // ReadFailedPrimaryIdNotFound, which is distinct from the UnableToReadObject
                    // code used for a failed query.
                    throw IntegrationToolException.CreateFromReadOperation(objectFriendlyName, "An entry with the specified id was not found", IntegrationError.Code.ReadFailedPrimaryIdNotFound, null);
                }
            }
        }

        /// <summary>
        /// The input schema carries the supplementary reference field, the FileDownloadPath field
        /// read by PerformOperation, and only the primary id property in read mode. The output
        /// schema carries metadata properties in output mode.
        /// </summary>
        public static SchemaGen GetSchemaObject(DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            var schemaObject = new SchemaGen(DataObjectDefType.objDefName);

            RollbaseSchemaGenHelper.AddSupplementaryReferenceField(schemaObject);

            if (!outputSchema)
            {
                RollbaseSchemaGenHelper.AddFileDownloadPathField(schemaObject);
                RollbaseSchemaGenHelper.AddPrimaryIdProperty(schemaObject, DataObjectDefType, ConversionMode.ForReadSchema);
            }
            else
            {
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schemaObject, DataObjectDefType, ConversionMode.ForOutputSchema);
            }

            return schemaObject;
        }

        #endregion
    }
}
