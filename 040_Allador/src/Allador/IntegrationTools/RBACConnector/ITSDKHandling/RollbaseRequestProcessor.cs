/*
 * Serves schema and execution requests for the connector: it lists available objects, builds
 * per-operation XML schemas and runs requests. Schema building first looks up the object
 * definition in a MetadataCache keyed by the connection's Id GUID. On a miss it fetches the
 * definition through a RollbaseConnection and stores it. ProcessRequest hands work to
 * PerformOperations, which picks a processor for the operation. It then runs either one batch call
 * or one call per request object, and turns failures into per-object error responses unless
 * AbortOnError or continueOnError decide otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.Metadata;
using Allador.IntegrationTools.RBACConnector.OperationProcessors;
using RALVANO.IntegrationToolSDK;
using RALVANO.SchemaGenerator;
using RALVANO.StrongTypes;

namespace Allador.IntegrationTools.RBACConnector.ITSDKHandling
{
    public class RollbaseRequestProcessor
    {
        /// <summary>
        /// Delegates entirely to OperationDescriptor, which opens its own connection and rebuilds
        /// the object list on each call, so the metadata cache is not involved here.
        /// </summary>
        public XmlDocument RefreshObjectSchemas(ConnectionProperties connectionProperties)
        {
            return OperationDescriptor.GetAvailableObjectsXml(connectionProperties);
        }

        /// <summary>
        /// Returns the input or output XML schema for one operation on one object.
        /// rollbaseConnection is passed by ref, so a connection opened here on a cache miss is
        /// handed back for the caller to reuse, and an existing one is reused instead of a new one
        /// being opened.
        /// </summary>
        public XmlDocument GetOperationSchema(MetadataCache metadataCache, ref RollbaseConnection rollbaseConnection, ConnectionProperties connectionProperties, string objectName, string operationName, bool outputSchema)
        {
            // The connection Id must be GUID text; new Guid throws FormatException otherwise,
            // before any cache or server access.
            var guid = new Guid(connectionProperties.Id);

            DataObjectDefType dataObjectDefType = null;

            try
            {
                // ReadMetadata yields lazily, so cached entries are only deserialized while
                // FirstOrDefault runs. Keeping that call inside the try is what lets a corrupt
                // cache entry surface here as a SerializationException and fall through to the
                // server fetch.
                var cacheEntryContainer = metadataCache.ReadMetadata(guid);
                dataObjectDefType = cacheEntryContainer.FirstOrDefault(entry => entry.objDefName == objectName);
            }

            catch (SerializationException)
            {
                // recoverable - read object def directly from source below
            }

            // Reached both on a plain miss and after a failed cache read; the fetched definition
            // is written back so the next request for this object and connection is served from
            // the cache.
            if (dataObjectDefType == null)
            {
                // refresh cache
                var userName = connectionProperties.GetEncryptedField("Username");
                var password = connectionProperties.GetEncryptedField("Password");
                var serverAddress = connectionProperties.GetField("ServerAddress");
                // UseHttps must be present and read "True" or "False"; Boolean.Parse throws on
                // null or any other text.
                var useHttps = Boolean.Parse(connectionProperties.GetField("UseHttps"));
                var timeoutInMinutes = 0;
                // A missing CustomTimeOut leaves timeoutInMinutes at 0; when it is "True",
                // CustomTimeOutMin must parse as an integer, e.g. "5" gives 5.
                if (connectionProperties.GetField("CustomTimeOut") != null && Boolean.Parse(connectionProperties.GetField("CustomTimeOut")))
                {
                    timeoutInMinutes = Int32.Parse(connectionProperties.GetField("CustomTimeOutMin"));
                }
                if (rollbaseConnection == null) rollbaseConnection = new RollbaseConnection(serverAddress, userName, password, useHttps, timeoutInMinutes, null);
                // The server returns the definition as XML text read with XmlSerializer, while the
                // cache stores it in DataContractSerializer form, so the two texts are in separate
                // formats.
                dataObjectDefType = DeserialiseObjectDef(rollbaseConnection.GetObjectDef(objectName));
                metadataCache.StoreMetadata(guid, dataObjectDefType);
            }

            // An unknown operation name raises ArgumentException from the descriptor before any
            // schema is built.
            return OperationDescriptor.GetSchemaObjectForOperation(operationName, dataObjectDefType, outputSchema)
              .XmlSchemaDocument;
        }

        /// <summary>
        /// XmlSerializer throws InvalidOperationException if the text does not match
        /// DataObjectDefType.
        /// </summary>
        private DataObjectDefType DeserialiseObjectDef(string objectDefXml)
        {
            var reader = new StringReader(objectDefXml);
            var serializer = new XmlSerializer(typeof(DataObjectDefType));
            return (DataObjectDefType)serializer.Deserialize(reader);
        }

        public Response ProcessRequest(ConnectionProperties connectionProperties, string objectName,
                                             string inputSchema,
                                             string outputSchema,
                                             Request request,
                                             IStatusUpdater statusUpdater,
                                             OperationProcessorHelper operationProcessorHelper,
                                             INamespaceResolver namespaceResolver,
                                             bool continueOnError)
        {
            // The response is created before any work so that response objects already filled in
            // survive an exception and can still be returned when continueOnError is set.
            var response = new Response();
            response.Operation = request.Operation;

            try
            {
                PerformOperations(connectionProperties, request.Operation, objectName, inputSchema, outputSchema, request, response, operationProcessorHelper, namespaceResolver);
            }
            catch (Exception exception)
            {
                // Only response objects already created but not yet set get the error. Request
                // objects the loop never reached get no response object at all, and the response
                // is still returned normally.
                if (continueOnError)
                {
                    IEnumerable<ResponseObject> results = response.ResponseObjects
                                                                   .Where(res => res.IsResponseSet == false);
                    foreach (var result in results)
                    {
                        result.SetErrorResponse(objectName,
                                                IntegrationError.Code.UnhandledException.ToString(),
                                                "Unhandled Exception",
                                                exception.Message);
                    }
                }
                else if (exception is IntegrationToolException)
                {
                    throw;
                }
                else
                {
                    var integrationError = new IntegrationError { ErrorCode = IntegrationError.Code.UnhandledException, ErrorMessage = "Unhandled Exception", ErrorDescription = exception.Message, ErrorSource = "ProcessRequest" };
                    throw new IntegrationToolException(integrationError);
                }
            }
            return response;
        }

        /// <summary>
        /// Chooses between one batch call and a per-object loop, and decides for each failure
        /// whether to abort or to record an error response.
        /// </summary>
        private void PerformOperations(ConnectionProperties connectionProperties,
                                       string operationName,
                                       string objectName,
                                       string inputSchema,
                                       string outputSchema,
                                       Request request,
                                       Response response,
                                       OperationProcessorHelper operationProcessorHelper,
                                       INamespaceResolver namespaceResolver)
        {
            // Options are built once and shared by every object in the request.
            var processOptions = OperationDescriptor.GetProcessOptions(objectName, operationName);

            bool usesBatchMode;

            // The processor is disposed when this block exits, including when an exception
            // propagates up to ProcessRequest.
            using (var operationProcessor = OperationProcessor.GetOperationProcessor(connectionProperties, namespaceResolver, operationName, out usesBatchMode))
            {
                var batchOperationProcessor = operationProcessor as BatchOperationProcessor;
                // Batch mode needs both a BatchOperationProcessor and the usesBatchMode flag set
                // by the factory; otherwise even a batch-capable processor is driven object by
                // object.
                if (batchOperationProcessor != null && usesBatchMode)
                {
                    try
                    {
                        batchOperationProcessor.PerformBatchOperation(objectName, request, response, inputSchema, outputSchema, objectName, processOptions, operationProcessorHelper);
                    }
                    catch (IntegrationToolException ite)
                    {
                        if (operationProcessorHelper.AbortOnError)
                        {
                            throw;
                        }
                        // A failed batch is reported by giving every request object its own
                        // response object carrying the same error.
                        CreateBatchCallFailedResponseObjects(request, response, ite.GetErrorData());
                    }
                    catch (Exception ex)
                    {
                        // Other exceptions are converted to an integration error tagged with the
                        // operation and the processor's current phase, keeping the original
                        // exception as the inner one.
                        var ite = IntegrationToolException.CreateFromCallFailedException(operationName, operationProcessor.ProcessPhase, ex);
                        if (operationProcessorHelper.AbortOnError)
                        {
                            throw ite;
                        }
                        CreateBatchCallFailedResponseObjects(request, response, ite.GetErrorData());
                    }
                }
                else
                {
                    foreach (var requestObject in request.Objects)
                    {
                        // Creating the response object before the call keeps one response object
                        // per request object, in request order, whether the call succeeds or
                        // fails.
                        var responseObject = response.CreateResponseObject();

                        try
                        {
                            operationProcessor.PerformOperation(requestObject.TargetObject,
                                                                requestObject,
                                                                responseObject,
                                                                inputSchema,
                                                                outputSchema,
                                                                objectName,
                                                                processOptions, operationProcessorHelper);
                        }
                        catch (CallFailedException)
                        {
                            // No inner exception is passed, so the CallFailedException's own
                            // details are not carried into the error.
                            var ite = IntegrationToolException.CreateFromCallFailedException(operationName,
                                                                                             operationProcessor.ProcessPhase,
                                                                                             null);
                            // A failure in the CallOperation phase aborts the whole request
                            // regardless of AbortOnError. Failures in other phases are recorded
                            // against this object unless AbortOnError is set.
                            if (operationProcessor.ProcessPhase == Enums.ProcessPhase.CallOperation)
                            {
                                throw ite;
                            }
                            else
                            {
                                if (operationProcessorHelper.AbortOnError)
                                {
                                    throw ite;
                                }
                                responseObject.SetErrorResponse(ite.ErrorSource, Convert.ToString(ite.ErrorCode),
                                                                ite.ErrorMessage, ite.ErrorDescription);
                            }
                        }
                        catch (IntegrationToolException itex)
                        {
                            if (operationProcessorHelper.AbortOnError)
                            {
                                throw;
                            }
                            responseObject.SetErrorResponse(itex.ErrorSource, Convert.ToString(itex.ErrorCode),
                                                            itex.ErrorMessage, itex.ErrorDescription);
                        }
                        catch (System.ServiceModel.FaultException fex)
                        {
                            if (operationProcessorHelper.AbortOnError)
                            {
                                throw;
                            }
                            // The fault's code name becomes the error code, and its subcode name,
                            // or an empty string when there is none, becomes the description.
                            responseObject.SetErrorResponse("PerformOperations", fex.Code.Name, fex.Message,
                                                            fex.Code.SubCode != null ? fex.Code.SubCode.Name : "");
                        }
                        catch (Exception)
                        {
                            // Any other exception type leaves the loop, so later request objects
                            // get no response object.
                            throw;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Adds new response objects rather than updating existing ones; e.g. a request with three
        /// objects gains three response objects with identical error fields.
        /// </summary>
        private void CreateBatchCallFailedResponseObjects(Request request, Response response, IntegrationError integrationError)
        {
            foreach (var requestObject in request.Objects)
            {
                var responseObject = response.CreateResponseObject();
                responseObject.SetErrorResponse(integrationError.ErrorSource,
                                               Convert.ToString(integrationError.ErrorCode),
                                               integrationError.ErrorMessage,
                                               integrationError.ErrorDescription);
            }
        }

    }


}
