using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using RALVANO.IntegrationToolSDK;
using RALVANO.SchemaGenerator;

namespace Tool
{
    /// <summary>
    /// Turns each task under the connection's folder into one object with the operations runsync
    /// and queue, and builds the input and output schemas for them.
    /// </summary>
    public class OperationDescriptor
    {
        /// <summary>
        /// This method returns a schema containing all supported objects and operations.
        /// </summary>
        /// <returns>The schema document</returns>        
        public static XmlDocument GetAvailableObjectsXml(ConnectionProperties connectionProperties)
        {
            var folder = connectionProperties.GetField("Folder");
            
            SchemaFileGenerator schemaGenerator = new SchemaFileGenerator();

            using (var helper = GetTaskContentHelper(connectionProperties))
            {
                // Sorting keeps the object order stable between refreshes.
                var items = helper.RetrieveAllTaskEntities().SortOrdinal();

                foreach (var item in items)
                {
                    SchemaObject objectSchema = schemaGenerator.AddObject(getObjectName(item, folder), getDisplayName(item, folder));
                    // These operation names must match the cases in GetSchemaObjectForOperation,
                    // or schema requests for them will throw.
                    objectSchema.AddOperation(new Operation("runsync", "Run Sync", "NoFiltering", ""));
                    objectSchema.AddOperation(new Operation("queue", "Queue", "NoFiltering", ""));
                }
            }
            
            return schemaGenerator.GetAvailableObjectsDocument();
        }

        /// <summary>
        ///  This method constructs the schema for the given operation and object combination by calling other methods.
        /// </summary>
        /// <param name="connectionProperties"> The connection properties to retrieve the schema from.</param>
        /// <param name="objectName">  The object name for which to retrieve the schema.</param>
        /// <param name="operation">  The operation name for which to retrieve the schema.</param>
        /// <param name="outputSchema"> The boolean to specify if it is an input or an output schema, </param>
        /// <returns>constructed schema object.</returns>
        public static SchemaGen GetSchemaObjectForOperation(ConnectionProperties connectionProperties, string objectName, string operation, bool outputSchema)
        {

            switch (operation)
            {
                case "runsync":
                    {
                        return GetSchemaForRunSync(connectionProperties, objectName, operation, outputSchema);
                    }
                case "queue":
                    {
                        return GetSchemaForQueue(connectionProperties, objectName, operation, outputSchema);
                    }
                default:
                    {
                        // Any operation name other than runsync or queue ends up here.
                        throw new ArgumentException("Invalid Operation Specified");
                    }
            }
        }

        /// <summary>
        /// Name decoration helper methods
        /// </summary>
        internal static string getObjectName(TaskItemWrapper entity, string folder)
        {
            // The connection folder is removed from the start of the task's folder by a regular
            // expression, and the task name is appended. Backslashes are doubled so they match
            // literally. With folder "Root", task folder "Root\Sub\" and task "Job", the raw name
            // is "\Sub\Job" and the encoded name is "_x005C_Sub_x005C_Job".
            return ObjectName.Encode(
                    string.Format("{1}{0}", entity.TaskName, System.Text.RegularExpressions.Regex.Replace(entity.Folder, "^" + folder.Replace(@"\", @"\\"), string.Empty))
            );
        }
        /// <summary>
        /// Builds the same text as getObjectName but without encoding. The two must change
        /// together, because schema lookups compare against getObjectName's output.
        /// </summary>
        internal static string getDisplayName(TaskItemWrapper entity, string folder)
        {
            return string.Format("{1}{0}", entity.TaskName, System.Text.RegularExpressions.Regex.Replace(entity.Folder, "^" + folder.Replace(@"\", @"\\"), string.Empty));
        }

        /// <summary>
        /// Returns a new instance of the TaskContentHelper.
        /// </summary>
        public static TaskContentHelper GetTaskContentHelper(ConnectionProperties connectionProperties)
        {
            // Username and password are read through GetEncryptedField, the other fields as plain
            // values. The caller owns the returned helper and disposes it.
            var username = connectionProperties.GetEncryptedField("Username");
            var password = connectionProperties.GetEncryptedField("Password");
            var serverAddress = connectionProperties.GetField("ServerAddress");
            var folder = connectionProperties.GetField("Folder");
            var processes = connectionProperties.GetField("Processes");
            return new TaskContentHelper(serverAddress, username, password, folder, processes);
        }

        #region Schema for RunSync

        /// <summary>
        /// Helper method to create a basic simple property object
        /// </summary>
        /// <param name="name">Property name</param>
        /// <returns>SimpleProperty obj</returns>
        private static SimpleProperty getSimpleProperty(string name)
        {
            // Every generated property is an optional string that occurs at most once. Name is the
            // XML-encoded form and FriendlyName the raw text.
            return new SimpleProperty() {
                Name = ObjectName.Encode(name),
                FriendlyName = name,
                Type = "string",
                Key = "False",
                Required = "False",
                PrimaryKey = "False",
                MinOccurs = "0",
                MaxOccurs = "1"
            };
        }

        /// <summary>
        /// This method is used only by GetSchemasForRunSync method:
        /// Constructs the SimpleProperty objects for the given parameter objects extracted from tc db.
        /// The method filters based on input/output properties and creates simple property objects accordingly.
        /// </summary>
        /// <param name="taskParams">List of parameter objects from tc db</param>
        /// <param name="queue">If this schema is for the queue operation</param>
        /// <param name="outputschema">true if it is to construct the output schema. false for input schema.</param>
        /// <param name="includeInput">true if the parameter should be considered as a part of input.</param>
        /// <param name="includeOutput">true if the parameter should be considered as a part of output.</param>
        /// <returns>returns the SimpleProperty object</returns>        
        private static IEnumerable<SimpleProperty> CreatePropertiesFromParameters(List<TaskParamWrapper> taskParams, bool queue, bool outputschema, bool includeInput, bool includeOutput)
        {
            // This is an iterator, so nothing runs until AddProperties enumerates it. The output
            // order is SupplementaryReference, then TaskRunStatus (run-sync output only), then
            // Folder and TaskID (any output), then the task's parameters in the order given.
            yield return getSimpleProperty("SupplementaryReference");
         
            // We add this to the output schema always in BC 2016. 
            // Because it does not have a default output.
            if (outputschema && !queue)
                yield return getSimpleProperty("TaskRunStatus");

            if (outputschema)
            {    
                yield return getSimpleProperty("Folder");          
                yield return getSimpleProperty("TaskID");
            }

            foreach (var param in taskParams)
            {
                // Only string-typed variables flagged as parameters are exposed; all other
                // variables are skipped without notice.
                if (param.TaskParam.VarType ==  IWCLTCPLib.TCAPI_TVT.TCTVT_TYPE_STRING
                    && param.TaskParam.Parameter)
                {
                    // && binds tighter than ||, so this reads (includeInput && Input) ||
                    // (includeOutput && Output).
                    if ((includeInput && param.Input || includeOutput && param.Output))
                    {
                        //add a _1 at the end to avoid name collision
                        if (param.TaskParam.Name == "SupplementaryReference")
                        {
                            yield return getSimpleProperty("SupplementaryReference_1");
                        }
                        else
                        {
                            yield return getSimpleProperty(param.TaskParam.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the contructed schema for the 'RunSync' operation.
        /// </summary>
        /// <param name="connectionProperties">The connection properties to use</param>
        /// <param name="objectName">The object name for which the schema is retrieved</param>
        /// <param name="operation">The name of the operation for which the schema is retrieved</param>
        /// <param name="outputSchema">set to true if output schema is required.</param>
        /// <returns>SchemaGen object which creates the relevant schema.</returns>
        private static SchemaGen GetSchemaForRunSync(ConnectionProperties connectionProperties, string objectName, string operation, bool outputSchema)
        {
            // Creating a new schema object for a given task
            SchemaGen schemaObj = new SchemaGen(outputSchema ? "OutputData" : "InputData");
            // If no task matches objectName, the schema keeps an empty sequence. If several tasks
            // yield the same object name, the properties of all of them are appended.
            IEnumerable<SimpleProperty> properties = null;

            var folder = connectionProperties.GetField("Folder");

            // Retrieving the task content entities for the given task
            using (var helper = GetTaskContentHelper(connectionProperties))
            {
                List<TaskParamWrapper> taskParams;

                // objectName arrives in encoded form, so every task is fetched and compared by its
                // encoded name.
                var items = helper.RetrieveAllTaskEntities();

                foreach (var item in items)
                {
                    if (getObjectName(item, folder) == objectName)
                    {
                        //Retrieving the parameter list for the given task
                        taskParams = helper.RetrieveAllParamsEntities(item.TaskItem);
                        // The input schema takes parameters marked Input; the output schema takes
                        // those marked Output.
                        if (!outputSchema)
                        {
                            //Constructing the input properties schema of given operation
                            properties = CreatePropertiesFromParameters(taskParams, false, outputSchema, true, false);
                        }
                        else
                        {
                            //Constructing the output properties schema of given operation
                            properties = CreatePropertiesFromParameters(taskParams, false, outputSchema, false, true);
                        }
                        schemaObj.AddProperties(properties);
                    }
                }
            }

            return schemaObj;
        }
        #endregion

        #region Schema for Queue

        /// <summary>
        /// Returns the contructed schema object for the 'Queue' operation.
        /// </summary>
        /// <param name="connectionProperties">The connection properties to be used for this operation</param>
        /// <param name="objectName">The object chooses for this operation</param>
        /// <param name="operation">The operation related</param>
        /// <param name="outputSchema">set to true if output schema is required.</param>
        /// <returns>The SchemaGen object containing the schema definition.</returns>
        private static SchemaGen GetSchemaForQueue(ConnectionProperties connectionProperties, string objectName, string operation, bool outputSchema)
        {            
            using (var helper = GetTaskContentHelper(connectionProperties))
            {
            
            //getting all tasks
            var allTasks = helper.RetrieveAllTaskEntities();

            List<TaskParamWrapper> taskParams;
            
            // Creating a new schema object for a given task
            SchemaGen schemaObj = new SchemaGen(outputSchema ? "OutputData" : "InputData");
            IEnumerable<SimpleProperty> properties = null;

            var folder = connectionProperties.GetField("Folder");

            //iterate through each task and set the schema        
            foreach (TaskItemWrapper eachTask in allTasks)
            {
                if (getObjectName(eachTask, folder) == objectName)
                {
                    taskParams = helper.RetrieveAllParamsEntities(eachTask.TaskItem);
                    if (!outputSchema)
                    {
                        //Constructing the input properties schema of given operation
                        properties = CreatePropertiesFromParameters(taskParams, true, outputSchema, true, false);
                    }
                    else
                    {                     
                        // For queue, the output schema gets no task parameters, only the fixed
                        // SupplementaryReference, Folder and TaskID.
                        properties = CreatePropertiesFromParameters(taskParams, true, outputSchema, false, false);
                    }
                    schemaObj.AddProperties(properties);
                }
            }           
            return schemaObj;
            }
        }
        #endregion

    }
}
