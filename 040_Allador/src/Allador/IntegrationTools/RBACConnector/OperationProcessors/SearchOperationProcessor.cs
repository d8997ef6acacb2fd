/*
 * Handles the search operation. The request's filter properties become query criteria, the
 * matching records are queried, and each result becomes its own data object on the response, in
 * the order the query returns them. Query expression options are read from the connection
 * properties once, in the constructor, and reused for every search together with the collation,
 * cast and lookup-cache settings held by the base class. GetSchemaObject builds an input schema of
 * searchable metadata properties and an output schema of output metadata properties.
 */
using System;
using System.Linq;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    internal class SearchOperationProcessor : OperationProcessor
    {
        #region Private Members
        /// <summary>
        /// This is read once at construction and used only when building search criteria.
        /// </summary>
        private QueryExpressionOptions _queryExpressionOptions;
        #endregion

        #region Constructors
        public SearchOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver)
            : base(connectionProperties, namespaceResolver)
        {
            _queryExpressionOptions = ConnectionPropertiesHelper.ReadQueryExpressionOptions(connectionProperties);
        }
        #endregion

        #region Public Methods
        public override void PerformOperation(string objectName, RequestObject requestObject, ResponseObject responseObject, string inputSchema, string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper)
        {
            var inputSchemaHelper = new SchemaHelper(inputSchema, SchemaType.InputSchema);
            var outputSchemaHelper = new SchemaHelper(outputSchema, SchemaType.OutputSchema);

            var fileDownloadPath = requestObject.LinkedProperties.FirstOrDefault(linkedProperty => linkedProperty.Name == "FileDownloadPath").Value;

            // Criteria building sits outside the try below, so its exceptions reach the caller
            // unwrapped rather than as a search-operation error.
            var rollbaseCriteria = InputFieldTransferHelper.CreateRollbaseCriteriaFromFilterProperties(inputSchemaHelper, _rollbaseConnection, objectName, requestObject.FilterProperties, _queryExpressionOptions, _sendEmptyValuesToServer, _collation, _stringCastType, operationProcessorHelper, _lookupCache);

            var outputFields = outputSchemaHelper.GetFields(objectName);
            try
            {
                // Fields marked InternalProperty are left out of the query because they are filled
                // from the request's filter properties below. The full output field list is still
                // used for the transfer.
                var resultEntities = _rollbaseConnection.QueryEntities(objectName.Replace("_x24_", "$"), outputFields.Where(f => !f.InternalProperty), rollbaseCriteria, operationProcessorHelper, fileDownloadPath, false);

                // Zero matches leave the response with no data objects and raise no error.
                foreach (var resultEntity in resultEntities)
                {
                    InputFieldTransferHelper.TransferInternalPropertiesToEntity(inputSchemaHelper, objectName, requestObject.FilterProperties, resultEntity);

                    var dataObject = responseObject.CreateDataObject(objectName);

                    OutputFieldTransferHelper.TransferFieldValuesFromEntityIntoDataObject(outputFields, resultEntity, responseObject, dataObject, outputSchemaHelper, operationProcessorHelper);

                    responseObject.AddDataObject(dataObject);
                }
            }
            catch (Exception ex)
            {
                // Failures in the query and in building result objects are both wrapped here. Data
                // objects added before a failure stay on the response.
                throw IntegrationToolException.CreateFromSearchOperation(objectFriendlyName, ex.Message, ex);
            }
        }

        /// <summary>
        /// Unlike the read schema, the input schema takes metadata properties in search mode, so
        /// callers filter on fields instead of supplying a key.
        /// </summary>
        public static SchemaGen GetSchemaObject(DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            var schemaObject = new SchemaGen(DataObjectDefType.objDefName);

            RollbaseSchemaGenHelper.AddSupplementaryReferenceField(schemaObject);

            if (!outputSchema)
            {
                RollbaseSchemaGenHelper.AddFileDownloadPathField(schemaObject);
                RollbaseSchemaGenHelper.AddPropertiesFromMetadata(schemaObject, DataObjectDefType, ConversionMode.ForSearchSchema);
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
