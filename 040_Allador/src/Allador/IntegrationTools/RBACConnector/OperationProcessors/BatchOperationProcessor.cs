/*
 * Base for operation processors that can handle a whole request in one call, adding a batch entry
 * point to the single-object processing inherited from OperationProcessor. At construction it
 * reads the comma-separated BatchEnabledOperations setting from the connection properties, and
 * IsBatchOperationEnabled tests an operation name against it.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Linq;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;
using System.Linq.Expressions;
using System.Xml.XPath;
using Allador.IntegrationTools.RBACConnector.Helpers;
using System.Xml.Serialization;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors
{
    public abstract class BatchOperationProcessor : OperationProcessor
    {

        protected string _batchEnabledOperations;

        public BatchOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver)
            : base(connectionProperties, namespaceResolver)
        {
            // Must be non-null when IsBatchOperationEnabled runs, since it is split there without
            // a check.
            _batchEnabledOperations = connectionProperties.GetField("BatchEnabledOperations");
        }

        public abstract void PerformBatchOperation(string objectName, Request request, Response response, string inputSchema, string outputSchema, string objectFriendlyName, ProcessOptions processOptions, OperationProcessorHelper operationProcessorHelper);

        protected bool IsBatchOperationEnabled(string operationName)
        {
            // Splits on ',' with no trimming and compares exactly and case-sensitively: "Create,
            // Delete" gives "Create" and " Delete", so "Delete" is not found.
            string[] values = _batchEnabledOperations.Split(',');

            return values.Any(o => o == operationName);
        }
    }
}
