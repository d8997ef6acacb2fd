/*
 * Deletes Rollbase records identified by the primary key found in each request object's linked
 * properties, either one at a time or as a single array delete. Both paths compile the input and
 * output schemas and build an entity from the linked properties before deleting. After the delete
 * they copy that entity's values into a response data object shaped by the output schema. The
 * batch path checks every object first, sends all valid ids in one DeleteArr call, then writes
 * responses in request order, with per-item errors for objects that had no usable key.
 * GetSchemaObject builds a schema generator for an object definition with a supplementary
 * reference field and a primary-id property.
 */
using System;
using System.CodeDom;
using System.Linq;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;
using System.Collections.Generic;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    internal class DeleteOperationProcessor : BatchOperationProcessor
    {
        public DeleteOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver)
            : base(connectionProperties, namespaceResolver)
        {
        }

        public override void PerformOperation(string objectName, RequestObject requestObject, ResponseObject responseObject,
            string inputSchema, string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper)
        {
            // Both helpers parse and compile their schema again on every call.
            SchemaHelper inputHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            SchemaHelper outputHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            // Built before the delete so there is still data to return once the record is gone.
            var entity = Helpers.InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputHelper, _rollbaseConnection, objectName, requestObject.LinkedProperties);

            long? primaryKeyValue = default(long?);
            // No value here means no delete is attempted and the else branch throws a validation
            // error.
            primaryKeyValue = Helpers.InputFieldTransferHelper.GetPrimaryKeyValueFromLinkedProperties(inputHelper, objectName, requestObject.LinkedProperties);

            //Verify we have a primary key identifier available for Deletion
            if (primaryKeyValue.HasValue)
            {
                try
                {
                    _rollbaseConnection.Delete(primaryKeyValue.Value);
                }
                catch (Exception ex)
                {
                    // Any failure from the connection goes to the delete-specific factory together
                    // with the object name, the key as text, the message and the original
                    // exception.
                    throw IntegrationToolException.CreateFromDeleteOperation(objectFriendlyName, primaryKeyValue.Value.ToString(), ex.Message, ex);
                }

                //We re transfer the values from the Entity to the Data object, reflecting any changes made within the API Layer
                var outputFields = outputHelper.GetFields(objectName);
                // The response data object is filled from the entity captured before the delete,
                // not from a fresh read.
                var dataObject = responseObject.CreateDataObject(objectName);
                OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields, entity, responseObject, dataObject, outputHelper, operationProcessorHelper);
                responseObject.AddDataObject(dataObject);
            }
            else
            {
                var validationError = new IntegrationError() { ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId, ErrorMessage = "Delete Exception",
                                                                   ErrorDescription = String.Format("Cannot delete {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                                                                   ErrorSource = "DeleteOperation" };
                // Thrown before any call to the connection, so nothing is deleted for this
                // request.
                throw new IntegrationToolException(validationError);               
            }
        }

        public override void PerformBatchOperation(string objectName, Request request, Response response, string inputSchema,
                                                   string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper)
        {
            SchemaHelper inputHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            SchemaHelper outputHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            // One item per request object, in request order; the response loop below relies on
            // this order and count.
            var batchEntities = new List<BatchItem>();

            foreach (var requestObject in request.Objects)
            {
                var item = new BatchItem
                {
                    Entity = Helpers.InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputHelper, _rollbaseConnection, objectName, requestObject.LinkedProperties)
                };

                // Added before the key lookup so that an object without a key still gets a
                // response.
                batchEntities.Add(item);
                try
                {
                    item.EntityId = Helpers.InputFieldTransferHelper.GetPrimaryKeyValueFromLinkedProperties(inputHelper, objectName, requestObject.LinkedProperties);
                }
                catch (Exception)
                {
                    // A failed lookup is treated the same as a missing key rather than ending the
                    // batch.
                    item.EntityId = null;
                }

                if (!item.EntityId.HasValue)
                {

                    var validationError = new IntegrationError()
                    {
                        ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId,
                        ErrorMessage = "Delete Exception",
                        ErrorDescription = String.Format("Cannot delete {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                        ErrorSource = "DeleteOperation"
                    };

                    // Aborting happens in this first pass, before DeleteArr, so an abort leaves
                    // every record in the batch undeleted.
                    if (operationProcessorHelper.AbortOnError)
                    {
                        throw new IntegrationToolException(validationError);
                    }
                    else
                    {
                        // The item stays in the list without an id, so it is left out of the
                        // delete array but is still answered with this error.
                        item.ErrorInfo = validationError;
                    }
                }
            }

            // Only items with an id are sent. Example: three objects where the second has no key
            // and AbortOnError is false give an array of the first and third ids, and responses of
            // success, error, success. If no item has an id, the array is empty and DeleteArr is
            // still called.
            var idArray = new LongArr()
            {
                arr = batchEntities.Where(b => b.EntityId.HasValue).Select(b => b.EntityId.Value).ToArray()
            };

            try
            {
                _rollbaseConnection.DeleteArr(idArray);

            }
            catch (Exception ex)
            {
                // A failure here fails the whole batch: no per-item responses are written, not
                // even for items that had only validation errors.
                throw IntegrationToolException.CreateFromDeleteBatchOperation(objectFriendlyName, ex.Message, ex);
            }

            foreach (var entityItem in batchEntities)
            {                                
                    // One response object per item, created in the same order as the request
                    // objects.
                    var responseObject = response.CreateResponseObject();

                    if (entityItem.ErrorInfo != null)
                    {
                        responseObject.SetErrorResponse(entityItem.ErrorInfo.ErrorSource, Convert.ToString(entityItem.ErrorInfo.ErrorCode), entityItem.ErrorInfo.ErrorMessage, entityItem.ErrorInfo.ErrorDescription);
                    }
                    else
                    {
                        //We re transfer the values from the Entity to the Data object, reflecting any changes made within the API Layer
                        var outputFields = outputHelper.GetFields(objectName);
                        var dataObject = responseObject.CreateDataObject(objectName);
                        // Uses the entity built from the linked properties before the batch
                        // delete.
                        OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields, entityItem.Entity, responseObject, dataObject, outputHelper, operationProcessorHelper);
                        responseObject.AddDataObject(dataObject);
                }
            }
           
        }

        /// <summary>
        /// Static and independent of instance state; outputSchema selects the conversion mode for
        /// the primary-id property, output versus delete input.
        /// </summary>
        public static SchemaGen GetSchemaObject(DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            // For tc:DataObjectDef
            SchemaGen schemaGenerator = new SchemaGen(DataObjectDefType.objDefName);

            RollbaseSchemaGenHelper.AddSupplementaryReferenceField(schemaGenerator);
            RollbaseSchemaGenHelper.AddPrimaryIdProperty(schemaGenerator, DataObjectDefType, outputSchema ? ConversionMode.ForOutputSchema : ConversionMode.ForDeleteSchema);

            return schemaGenerator;
        }
    }
}
