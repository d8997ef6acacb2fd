/*
 * Applies updates to existing records, either per request object or as a batch sent in one array
 * call. Both paths take the primary key from the linked properties, build an entity from the
 * input, remove its "id" field so the key travels only as the record identifier, and send the
 * remaining fields. The response is built from the input entity, with the key written back under
 * the output schema's primary key field, rather than from the stored record. In batch mode, items
 * without a usable key become per-item error responses unless AbortOnError is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    internal class UpdateOperationProcessor : BatchOperationProcessor
    {
        #region Constructors
        public UpdateOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver)
            : base(connectionProperties, namespaceResolver)
        {
        }
        #endregion

        #region Public Methods
        public override void PerformOperation(string objectName, RequestObject requestObject, ResponseObject responseObject, string inputSchema, string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper)
        {
            var inputSchemaHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            var outputSchemaHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            // This is used only to check whether linked properties other than the key were
            // supplied.
            var primaryKeyFieldName = InputFieldTransferHelper.GetPrimaryKeyFieldName(inputSchemaHelper, objectName);

            var entityId = default(long?);

            try
            {
                entityId = InputFieldTransferHelper.GetPrimaryKeyValueFromLinkedProperties(inputSchemaHelper, objectName, requestObject.LinkedProperties);
            }
            catch (Exception)
            {
                // Any extraction failure is replaced by a fixed PrimaryIdRequiresValidId error,
                // and the original exception is not attached.
                var error = new IntegrationError()
                {
                    ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId,
                    ErrorMessage = "Update Exception",
                    ErrorDescription = string.Format("Cannot update {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                    ErrorSource = "UpdateOperation"
                };
                throw new IntegrationToolException(error);
            }


            // A null key is an error only when other properties are present. For example, {Name}
            // with no key throws, while a request holding only the key field with no value passes
            // both checks and returns without updating or responding.
            if ((entityId == null) && (requestObject.LinkedProperties.Any(p => p.Name != primaryKeyFieldName)))
            {
                var error = new IntegrationError()
                {
                    ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId,
                    ErrorMessage = "Update Exception",
                    ErrorDescription = string.Format("Cannot update {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                    ErrorSource = "UpdateOperation"
                };
                throw new IntegrationToolException(error);

            }

            if (entityId != null)
            {
                var entity = InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputSchemaHelper, _rollbaseConnection, objectName, requestObject.LinkedProperties);
                // The id is removed so it is not sent as a data field; the record is addressed by
                // entityIdAsString instead.
                entity.Fields.Remove("id");

                var fieldArr = InputFieldTransferHelper.CreateDataFieldArrFromEntity(inputSchemaHelper, objectName, entity, _rollbaseConnection, _sendEmptyValuesToServer, operationProcessorHelper, _lookupCache);

                // For example, a key of 42 is passed to UpdateRecord as "42", and the same string
                // appears in any update error.
                var entityIdAsString = Convert.ToString(entityId);

                try
                {
                    _rollbaseConnection.UpdateRecord(objectName.Replace("_x24_", "$"), entityIdAsString, fieldArr, true);
                }
                catch (Exception ex)
                {
                    throw IntegrationToolException.CreateFromUpdateOperation(objectFriendlyName, entityIdAsString, ex.Message, ex);
                }

                // After a successful update operation use the input property values to build a response
                var outputFields = outputSchemaHelper.GetFields(objectName);
                // The response data comes from the input entity, so values the server sets or
                // changes during the update are not reflected.
                var primaryKeyField = outputFields.FirstOrDefault(field => field.IsPrimaryKey);

                // The key is written back under the output schema's primary key name, because the
                // "id" field was removed before the update.
                entity.Fields.SetField(primaryKeyField.Name, (long)entityId);

                var dataObject = responseObject.CreateDataObject(objectName);

                OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields, entity, responseObject, dataObject, outputSchemaHelper, operationProcessorHelper);

                responseObject.AddDataObject(dataObject);
            }
        }


        /// <summary>
        /// Builds every batch item first, then sends one UpdateArr call with the keyed items, then
        /// writes one response object per request object in request order. For example, with three
        /// objects where the second lacks a key and AbortOnError is off, two records are updated
        /// and the second response carries the error.
        /// </summary>
        public override void PerformBatchOperation(string objectName, Request request, Response response, string inputSchema, string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper)
        {
            var inputSchemaHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            var outputSchemaHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            var outputFields = outputSchemaHelper.GetFields(objectName);

            var batchItems = new List<BatchItem>();
            foreach (var requestObject in request.Objects)
            {
                var batchItem = new BatchItem();
                // The entity is built and the item added before the key lookup, so an item whose
                // lookup fails still gets its own response slot.
                batchItem.Entity = InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputSchemaHelper, _rollbaseConnection, objectName, requestObject.LinkedProperties);
                batchItems.Add(batchItem);

                try
                {
                    batchItem.EntityId = InputFieldTransferHelper.GetPrimaryKeyValueFromLinkedProperties(inputSchemaHelper, objectName, requestObject.LinkedProperties);
                }
                catch (Exception)
                {
                    // An extraction failure and a null key are treated the same way.
                    batchItem.EntityId = null;
                }
                if (batchItem.EntityId == null)
                {
                    var error = new IntegrationError()
                    {
                        ErrorCode = IntegrationError.Code.PrimaryIdRequiresValidId,
                        ErrorMessage = "Update Exception",
                        ErrorDescription = string.Format("Cannot update {0}, the Primary ID requires a valid identifier", objectFriendlyName),
                        ErrorSource = "UpdateOperation"
                    };
                    // With AbortOnError set, the batch stops at the first keyless item, before any
                    // update reaches the server.
                    if (operationProcessorHelper.AbortOnError)
                    {
                        throw new IntegrationToolException(error);
                    }
                    batchItem.ErrorInfo = error;
                }
                else
                {
                    // Only keyed items lose their id field; keyless items are never sent.
                    batchItem.Entity.Fields.Remove("id");
                }

            }

            // Field arrays are built lazily inside Select and materialized by ToArray, so
            // conversion and lookup work runs only for keyed items. Each item is addressed by its
            // id and the '$'-restored object name.
            var updateRequest = new RollbaseApi.DataObjArr()
            {
                objects = batchItems.Where(b => b.EntityId.HasValue)
                                    .Select(b => new RollbaseApi.DataObj()
                                    {
                                        id = b.EntityId.Value,
                                        fields = InputFieldTransferHelper.CreateDataFieldArrFromEntity(inputSchemaHelper, objectName, b.Entity, _rollbaseConnection, _sendEmptyValuesToServer, operationProcessorHelper, _lookupCache).fields,
                                        objDefName = objectName.Replace("_x24_", "$")
                                    }).ToArray(),
            };

            try
            {
                // A failure of the array call rethrows for the whole batch, and no per-item
                // responses are written.
                _rollbaseConnection.UpdateArr(updateRequest, true);
            }
            catch(Exception ex)
            {
                throw IntegrationToolException.CreateFromUpdateBatchOperation(objectFriendlyName, ex.Message, ex);
            }

            foreach (var batchItem in batchItems)
            {
                var responseObject = response.CreateResponseObject();

                if (batchItem.ErrorInfo != null)
                {
                    responseObject.SetErrorResponse(batchItem.ErrorInfo.ErrorSource, Convert.ToString(batchItem.ErrorInfo.ErrorCode), batchItem.ErrorInfo.ErrorMessage, batchItem.ErrorInfo.ErrorDescription);
                }
                else
                {
                    // After a successful update operation use the input property values to build a response
                    var primaryKeyField = outputFields.FirstOrDefault(field => field.IsPrimaryKey);
                    // Items without ErrorInfo always have an EntityId, because a null key either
                    // sets ErrorInfo or throws.
                    batchItem.Entity.Fields.SetField(primaryKeyField.Name, batchItem.EntityId.Value);

                    var dataObject = responseObject.CreateDataObject(objectName);
                    OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields, batchItem.Entity, responseObject, dataObject, outputSchemaHelper, operationProcessorHelper);
                    responseObject.AddDataObject(dataObject);
                }
            }
        }

        /// <summary>
        /// The update input schema takes metadata properties in update mode and, unlike the read
        /// and search schemas, has no FileDownloadPath field.
        /// </summary>
        public static SchemaGen GetSchemaObject(DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            var schemaObject = new SchemaGen(DataObjectDefType.objDefName);

            RollbaseSchemaGenHelper.AddSupplementaryReferenceField(schemaObject);
            if (!outputSchema)
            {
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schemaObject, DataObjectDefType, ConversionMode.ForUpdateSchema);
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
