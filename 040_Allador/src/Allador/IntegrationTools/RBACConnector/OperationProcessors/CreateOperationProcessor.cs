/*
 * Creates records on the remote server from SDK request objects, one at a time or as a batch, and
 * builds the create schemas. Each request object's linked properties become an entity, which is
 * turned into a data field array and sent to the server. The ID that comes back is written into
 * the entity's primary-key field from the output schema. The output fields are then copied into a
 * response data object. GetSchemaObject builds the input schema from the object's metadata and the
 * output schema from just its primary ID, and both get a supplementary reference field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Policy;
using System.Xml.Schema;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;


namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    public class CreateOperationProcessor : BatchOperationProcessor
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public CreateOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver) : base(connectionProperties,namespaceResolver)
        {
        }

        public override void PerformOperation(string objectName, RequestObject requestObject, ResponseObject responseObject,
            string inputSchema, string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper)
        {

            // The input schema decides which fields are sent to the server; the output schema
            // decides which fields are returned and which one is the primary key.
            SchemaHelper inputSchemaHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            SchemaHelper outputSchemaHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            //Create a rollbase entity from the input that is recieved from SDK
            Entity entity = InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputSchemaHelper, this._rollbaseConnection, objectName, requestObject.LinkedProperties);

            // Empty-value handling and lookup resolution come from the base class settings and the
            // shared lookup cache.
            DataFieldArr entityDataFieldArr = InputFieldTransferHelper.CreateDataFieldArrFromEntity(inputSchemaHelper, objectName,
                entity, _rollbaseConnection, _sendEmptyValuesToServer, operationProcessorHelper, _lookupCache);

            string entityCreatedID = string.Empty;
            try
            {
                // Only the server call gets the name with each "_x24_" replaced by "$", so
                // "a_x24_b" becomes "a$b". Schema lookups and the response data object still use
                // the unreplaced objectName.
                entityCreatedID = _rollbaseConnection.CreateRecord(objectName.Replace("_x24_", "$"),
                                                            entityDataFieldArr,
                                                            true);
            }
            catch (Exception e)
            {
                // Any failure is rethrown with the friendly name and message, and the original
                // exception is kept as the inner exception.
                throw IntegrationToolException.CreateFromCreateOperation(objectFriendlyName, e.Message, e);
            }

            //Get all fields from output schema helper
            IEnumerable<RollbaseField> outputFields = outputSchemaHelper.GetFields(objectName);

            // change new rollbase record field value with one we've just recieved
            RollbaseField primaryKeyField = outputFields.FirstOrDefault(field => field.IsPrimaryKey);

            //update the entity with the correct primary key
            entity.Fields.SetField(primaryKeyField.Name, entityCreatedID);

            // The entity already holds the new ID in its primary-key field, so the transfer below
            // copies it into the response with the other output fields.
            DataObject dataObject = responseObject.CreateDataObject(objectName);

            OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields,
                                            entity,
                                            responseObject,
                                            dataObject,
                                            outputSchemaHelper,
                                            operationProcessorHelper);

            responseObject.AddDataObject(dataObject);
        }

        public override void PerformBatchOperation(string objectName, Request request, Response response, string inputSchema,
           string outputSchema, string objectFriendlyName, ProcessOptions processOptions,
           OperationProcessorHelper operationProcessorHelper)
        {

            SchemaHelper inputSchemaHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            SchemaHelper outputSchemaHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            // Holds one BatchItem per request object, in request order; that order is matched
            // against the server's ID array later.
            var listRequestItems = new List<BatchItem>();

            foreach (var requestObject in request.Objects)
            {
                var item = new BatchItem();
                //Create a rollbase entity from the input that is recieved from SDK
                item.Entity = InputFieldTransferHelper.CreateEntityObjectFromLinkedProperties(inputSchemaHelper,
                    this._rollbaseConnection, objectName, requestObject.LinkedProperties);
                listRequestItems.Add(item);
            }

            // All records go in one array, each with the fields from its entity and the
            // server-side object name with "$" restored.
            var dataObjArr = new DataObjArr()
            {
                objects = listRequestItems.Select(b => new DataObj()
                {
                    fields = InputFieldTransferHelper.CreateDataFieldArrFromEntity(inputSchemaHelper, objectName, b.Entity,
                this._rollbaseConnection, _sendEmptyValuesToServer, operationProcessorHelper, _lookupCache).fields,
                    objDefName = objectName.Replace("_x24_", "$")
                }).ToArray()
            };

            StringArr batchResponses = null;

            try
            {
                batchResponses = _rollbaseConnection.CreateArr2(dataObjArr, true);
            }
            catch (Exception e)
            {
                // A failure fails the whole batch; only the original message is passed on, with no
                // inner exception.
                throw IntegrationToolException.CreateFromCreateBatchOperation(objectFriendlyName, e.Message,null);
            }

            //Get all fields from output schema helper
            IEnumerable<RollbaseField> outputFields = outputSchemaHelper.GetFields(objectName);
            // The index advances only for items without ErrorInfo. For items A (ok), B (ErrorInfo
            // set) and C (ok), A gets arr[0], B gets an error response and C gets arr[1].
            int index = 0;
            foreach (var requestItem in listRequestItems)
            {
                var responseObject = response.CreateResponseObject();
                // An item with ErrorInfo gets an error response and no data object, and it takes
                // no ID from the array.
                if (requestItem.ErrorInfo != null)
                {
                    responseObject.SetErrorResponse(requestItem.ErrorInfo.ErrorSource,
                            Convert.ToString(requestItem.ErrorInfo.ErrorCode), requestItem.ErrorInfo.ErrorMessage,
                            requestItem.ErrorInfo.ErrorDescription);
                    continue;
                }
                // change new rollbase record field value with one we've just recieved
                RollbaseField primaryKeyField = outputFields.FirstOrDefault(field => field.IsPrimaryKey);

                // The data object is created for each successful item before its entity receives
                // its ID from the server's array.
                DataObject dataObject = responseObject.CreateDataObject(objectName);
                //update the entity with the correct primary key
                requestItem.Entity.Fields.SetField(primaryKeyField.Name, batchResponses.arr[index++]);

                OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields,
                                                requestItem.Entity,
                                                responseObject,
                                                dataObject,
                                                outputSchemaHelper,
                                                operationProcessorHelper);

                responseObject.AddDataObject(dataObject);
            }

          }


        /// <summary>
        /// Builds the schema for the object named in the definition; outputSchema chooses between
        /// the create input shape and the output shape.
        /// </summary>
        public static SchemaGen GetSchemaObject(DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            SchemaGen schemaGen = new SchemaGen(DataObjectDefType.objDefName);

            // Both the input and the output schema get this reference field before any other
            // properties.
            RollbaseSchemaGenHelper.AddSupplementaryReferenceField(schemaGen);

            if (!outputSchema)
            {
                // The input schema gets properties from the object's metadata, converted for a
                // create request.
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schemaGen, DataObjectDefType, ConversionMode.ForCreateSchema);
            }
            else
            {
                // The output schema carries only the primary ID property, which the processors
                // above fill with the created record's ID.
                RollbaseSchemaGenHelper.AddPrimaryIdProperty(schemaGen, DataObjectDefType, ConversionMode.ForOutputSchema);
            }

            return schemaGen;
        }
    }
}
