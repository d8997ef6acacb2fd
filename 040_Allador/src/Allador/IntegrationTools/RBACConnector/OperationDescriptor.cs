/*
 * Describes what the connector offers: the objects and their operations, the search filter
 * operators, and which schema builder serves each operation. GetAvailableObjectsXml connects to
 * the server, fetches all object definition names and registers the same eight operations for each
 * name. GetSchemaObjectForOperation routes an operation name to the processor class that builds
 * that operation's schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.OperationProcessors;
using RALVANO.IntegrationToolSDK;
using RALVANO.SchemaGenerator;

namespace Allador.IntegrationTools.RBACConnector
{
    public class OperationDescriptor
    {
        public static XmlDocument GetAvailableObjectsXml(ConnectionProperties connectionProperties)
        {
            // Reads the same connection fields as GetOperationSchema, under the same parsing
            // rules: UseHttps is required, and a missing CustomTimeOut means a timeout of 0.
            var userName = connectionProperties.GetEncryptedField("Username");
            var password = connectionProperties.GetEncryptedField("Password");
            var serverAddress = connectionProperties.GetField("ServerAddress");
            var useHttps = bool.Parse(connectionProperties.GetField("UseHttps"));
            var timeoutInMinutes = 0;
            if (connectionProperties.GetField("CustomTimeOut") != null && bool.Parse(connectionProperties.GetField("CustomTimeOut")))
            {
                timeoutInMinutes = int.Parse(connectionProperties.GetField("CustomTimeOutMin"));
            }
            List<string> metadataList = null;
            // The connection is disposed as soon as the names are fetched; the schema generation
            // below needs no server access.
            using (var rollbaseConnection = new RollbaseConnection(serverAddress, userName, password, useHttps,
                                                                   timeoutInMinutes, null))
            {
                metadataList = rollbaseConnection.GetObjectDefNames().arr.ToList();
            }
            metadataList.Sort(); // sort the object names lexicographically

            var schemaFileGenerator = new SchemaFileGenerator();
            // Convert.ToBoolean treats a missing field as false and throws FormatException on text
            // other than true or false.
            var multipleValueFilterSupport = Convert.ToBoolean(connectionProperties.GetField("MultiValueFilterSupport"));
            var filterOperators = GetSearchFilterOperators(multipleValueFilterSupport);
            SchemaObject schemaObject;

            foreach (var metadataEntry in metadataList)
            {
                // The first argument is the schema-safe name, with each "$" written as _x24_, the
                // XML name escape for that character (e.g. "a$b" becomes "a_x24_b"); the second
                // argument keeps the original name.
                schemaObject = schemaFileGenerator.AddObject(metadataEntry.Replace("$", "_x24_"), metadataEntry);
                // Every object gets the same eight operations; only search allows filtering, using
                // the operator list built above.
                schemaObject.AddOperation(new Operation("create", "Create", "NoFiltering", ""));
                schemaObject.AddOperation(new Operation("createbatch", "Batch Create", "NoFiltering", ""));
                schemaObject.AddOperation(new Operation("read", "Read", "NoFiltering", "")); 
                schemaObject.AddOperation(new Operation("search", "Search", "FilterOnly", filterOperators)); 
                schemaObject.AddOperation(new Operation("update", "Update", "NoFiltering", "")); 
                schemaObject.AddOperation(new Operation("updatebatch", "Batch Update", "NoFiltering", ""));
                schemaObject.AddOperation(new Operation("delete", "Delete", "NoFiltering", "")); 
                schemaObject.AddOperation(new Operation("deletebatch", "Batch Delete", "NoFiltering", ""));
            }

            return schemaFileGenerator.GetAvailableObjectsDocument();
        }

        /// <summary>
        /// Returns a new, empty options object on every call.
        /// </summary>
        public static ProcessOptions GetProcessOptions(string objectName, string operationName)
        {
            var options = new ProcessOptions();
            return options;
        }

        /// <summary>
        /// Returns a "|"-separated list of nine operators, offered as the search operation's filter
        /// options.
        /// </summary>
        public static string GetSearchFilterOperators(bool multiValueFilterSupport)
        {
            return "=|<|>|<=|>=|<>|LIKE|=(CS)|=(CS-CAST)";
        }

        /// <summary>
        /// True only for IN, NIN, TREE and NTREE; every other operator takes a single value.
        /// </summary>
        public static bool OperatorRequiresMultipleValues(ConditionOperator conditionOperator)
        {
            switch (conditionOperator)
            {
                case ConditionOperator.IN:
                case ConditionOperator.NIN:
                case ConditionOperator.TREE:
                case ConditionOperator.NTREE:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and each batch operation shares the schema of its
        /// single-object counterpart. Any other name, e.g. "Create", falls through to the
        /// ArgumentException.
        /// </summary>
        public static SchemaGen GetSchemaObjectForOperation(string operation, DataObjectDefType DataObjectDefType, bool outputSchema)
        {
            switch (operation)
            {
                case "create":
                case "createbatch":
                    return CreateOperationProcessor.GetSchemaObject(DataObjectDefType, outputSchema);
                case "read":
                    return ReadOperationProcessor.GetSchemaObject(DataObjectDefType, outputSchema);
                case "search":
                    return SearchOperationProcessor.GetSchemaObject(DataObjectDefType, outputSchema);
                case "update":
                case "updatebatch":
                    return UpdateOperationProcessor.GetSchemaObject(DataObjectDefType, outputSchema);
                case "delete":
                case "deletebatch":
                    return DeleteOperationProcessor.GetSchemaObject(DataObjectDefType, outputSchema);
            }
            throw new System.ArgumentException("Invalid Operation Specified");
        }
    }

    /// <summary>
    /// Has no members; one instance is created per request and passed through to the operation
    /// processors.
    /// </summary>
    public class ProcessOptions
    {

    }
}
