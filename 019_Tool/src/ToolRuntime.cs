/*
 * Runs a step that calls server tasks. Initialise and PostInitialise keep the host's store
 * entries, status updater, logger, counter and namespace resolver, and the host sets InputData.
 * Run then turns the step data and source data into a request XML. ProcessRequest runs or queues
 * the configured task once per request object, mapping each object's properties onto task
 * variables. The resulting Response becomes the OutputData and ErrorData XML, whose root child
 * counts set the success and failure counts; an exception leaving Run is absorbed or rethrown
 * according to TaskFailOption.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using IWCLTCPLib;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;

namespace Tool
{
    /// <summary>
    /// Run time of the Call Task step, on the Integration Tool SDK: the step data is set up, the
    /// source data is translated into a request, and for each requested object the chosen task is
    /// run (runsync) or queued (queue) on the server with the mapped values as its variables. The
    /// response gives the OutputData and ErrorData XML.
    /// </summary>
    [Guid("C06EA6EB-E373-48CF-8BBE-AA63BFBAD391")]
    class ToolRuntime : IRuntimeInitialise, IXmlTranslationCallback
    {
        /// <summary>
        /// Passed to ConnectorRuntime.SetupStepData together with the global and step store
        /// entries.
        /// </summary>
        private const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        IStoreEntry _stepData;
        IStoreEntry _globalData;
        IStatusUpdater _statusUpdater;
        ILogger _logger;
        IIterationCounter _counter;
        INamespaceResolver _namespaceResolver;
        ICustomData _inputData;

        /// <summary>
        /// Both result objects are created once and only refilled by Run, so the OutputData and
        /// ErrorData properties always return these same instances.
        /// </summary>
        private readonly TCXMLData2 _outputData = new TCXMLData2();
        private readonly TCXMLData2 _errorData = new TCXMLData2();
        private string _inputXmlSchema;
        private string _responseXmlString;
        /// <summary>
        /// Read from the StepFailOption field in Run; with Abort, a COMException from one object
        /// ends the whole request instead of being recorded and skipped.
        /// </summary>
        private StepFailOptions _stepFailOptions = StepFailOptions.Continue;
        /// <summary>
        /// Decides in Run's catch whether an exception fails the step or is absorbed. If anything
        /// throws before Run reads TaskFailOption, the field keeps its previous value, which is the
        /// enum default on a first run.
        /// </summary>
        private TaskFailOptions _taskFailOptions;

        /// <summary>
        /// Only stores the host's objects. Run relies on these, on the resolver from PostInitialise
        /// and on InputData, so all three must be supplied before Run.
        /// </summary>
        public void Initialise(IStoreEntry stepData, IStoreEntry globalData, IStatusUpdater statusUpdater, ILogger logger, IIterationCounter counter, IToolDebugger toolDebugger)
        {
            _stepData = stepData;
            _globalData = globalData;
            _statusUpdater = statusUpdater;
            _logger = logger;
            _counter = counter;
        }

        public void PostInitialise(INamespaceResolver namespaceResolver, IToolMemoryRuntime toolMemoryRuntime)
        {
            _namespaceResolver = namespaceResolver;
        }

        public void Run()
        {
            try
            {
                _logger.LogEvent(LogEventType.Information, "Step Started", 0);
                _statusUpdater.UpdateStepStatusProgress(StepStatus.Processing, "Retrieving step data");

                // A missing connection comes back as null ConnectionSettings rather than as an
                // exception, hence the explicit check below.
                RuntimeStepData stepData = ConnectorRuntime.SetupStepData(_globalData, _stepData, _inputData, _namespaceResolver, EncryptionKey);
                if (stepData.ConnectionSettings == null)
                {
                    throw new IntegrationToolException(new IntegrationError
                    {
                        ErrorCode = IntegrationError.Code.ConnectionNotFound,
                        ErrorMessage = "Unable to locate connection object in Global Data",
                        ErrorDescription = "The connection object cannot be found, ensure the configured connection object is present in the Global Configuration",
                        ErrorSource = "SetupStepData"
                    });
                }

                // These casts unbox the stored field values; a missing or differently typed field
                // throws into the catch below like any other failure.
                _stepFailOptions = (StepFailOptions)_stepData.GetField("StepFailOption");
                _taskFailOptions = (TaskFailOptions)_stepData.GetField("TaskFailOption");
                _inputXmlSchema = _stepData.GetField("DestinationSchema") as string;

                _statusUpdater.UpdateStepStatusProgress(StepStatus.Processing, "Performing translation");
                // Passes this object as the translation callback (see ProcessDynamicData).
                XmlDocument requestXml = ConnectorRuntime.PerformRuntimeTranslation(stepData, null, _namespaceResolver, this);

                // The request's Operation, taken from this XML, chooses between queueing and
                // running the task in ProcessRequest.
                Request request = new Request(requestXml.OuterXml);
                Response response = ProcessRequest(stepData.ConnectionSettings, stepData.ObjectName, request);
                // The whole response text feeds the OutputData XML, and, together with the request
                // XML, the ErrorData XML.
                _responseXmlString = response.ToString();

                _outputData.OutputXML = ConnectorRuntime.GenerateOutputDataXML(OutputObjectName, _responseXmlString);
                _outputData.XmlSchema = _stepData.GetField("OutputSchema") as string;
                _outputData.InputXmlSchema = _inputXmlSchema;
                _errorData.OutputXML = ConnectorRuntime.GenerateErrorDataXML(_stepData, requestXml.OuterXml, _responseXmlString);
                _errorData.XmlSchema = TCXMLData.GetConfigField("XSD_Schema_ErrorData", _stepData) as string;

                // Each count is the number of child nodes under the XML's root; for example, three
                // result elements give SuccessCount 3. Failures only log a warning, and the step
                // still ends Successful.
                _counter.SuccessCount = CountEntries(_outputData.OutputXML);
                _counter.FailureCount = CountEntries(_errorData.OutputXML);
                if (_counter.FailureCount > 0)
                {
                    _logger.LogEvent(LogEventType.Warning, "One or more requests failed processing, see Error XML for details", 1);
                }

                _statusUpdater.UpdateStepStatusProgress(StepStatus.Successful, "Complete");
                _logger.LogEvent(LogEventType.Information, "Completed Processing", 0);
            }
            catch (Exception ex)
            {
                // Reached by a missing connection, by setup or translation errors, and by a
                // COMException that ProcessRequest rethrows under the Abort step option.
                _logger.LogEvent(LogEventType.Error, ex.Message, -1);
                // With Continue the step is not failed: it stays Processing and counts one
                // failure, and OutputData and ErrorData keep whatever they held before. Otherwise
                // the status becomes Failed and the exception goes on to the host.
                if (_taskFailOptions == TaskFailOptions.Continue)
                {
                    _statusUpdater.UpdateStepStatusProgress(StepStatus.Processing, "Step failed, continuing processing");
                    _counter.SuccessCount = 0;
                    _counter.FailureCount = 1;
                }
                else
                {
                    _statusUpdater.UpdateStepStatusProgress(StepStatus.Failed, ex.Message);
                    throw;
                }
            }
        }

        /// <summary>The element that holds one task result in the response and in OutputData (the output schema's root).</summary>
        private const string OutputObjectName = "OutputData";

        /// <summary>
        /// Runs or queues the task for each object of the request. A task that cannot be found (or
        /// a server that cannot be reached) gives an error for every object; a failing run gives an
        /// error for its object, and with the step's Abort option stops the step.
        /// </summary>
        private Response ProcessRequest(ConnectionProperties connection, string objectName, Request request)
        {
            // Each request object gets exactly one response object, either data or an error, in
            // request order; the only exception is an Abort rethrow.
            Response response = new Response();
            response.Operation = request.Operation;
            // Any Operation other than exactly "queue" (case-sensitive) runs the task
            // synchronously.
            bool queue = request.Operation == "queue";

            // The helper is disposed on leaving this block, including on the early returns and on
            // the rethrow under Abort.
            using (TaskContentHelper helper = OperationDescriptor.GetTaskContentHelper(connection))
            {
                TaskInfo taskInfo;
                try
                {
                    // A lookup failure is not thrown on: each request object gets the same error
                    // response, so three objects give three identical errors and no task runs.
                    taskInfo = helper.GetTaskItem(objectName);
                }
                catch (IntegrationToolException ex)
                {
                    foreach (RequestObject unused in request.Objects)
                        response.CreateResponseObject().SetErrorResponse(objectName, ex.ErrorCode.ToString(), ex.ErrorMessage, ex.ErrorDescription);
                    return response;
                }
                catch (COMException ex)
                {
                    // The error code is formatted as eight hex digits, e.g. -1 gives "0xFFFFFFFF".
                    foreach (RequestObject unused in request.Objects)
                        response.CreateResponseObject().SetErrorResponse(objectName, IntegrationError.Code.COMException.ToString(), ex.Message, "0x" + ex.ErrorCode.ToString("X8"));
                    return response;
                }

                // One task item serves every request object in turn.
                ITCAPITaskItem task = taskInfo.Wrapper.TaskItem;
                int index = 0;
                foreach (RequestObject requestObject in request.Objects)
                {
                    // Counting from 1 gives progress text such as "Running task X (2 of 5)".
                    index++;
                    _statusUpdater.UpdateStepStatusProgress(StepStatus.Processing, string.Format("{0} task {1} ({2} of {3})", queue ? "Queueing" : "Running", taskInfo.Wrapper.TaskName, index, request.Objects.Count));
                    ResponseObject responseObject = response.CreateResponseObject();
                    try
                    {
                        // This sits inside the per-object try, so a COMException while reloading
                        // or setting variables is recorded as this object's error, just like a
                        // failed run.
                        task.Variables.Reload();
                        string supplementaryReference = null;
                        foreach (LinkedProperty property in requestObject.LinkedProperties)
                        {
                            string name = ObjectName.Decode(property.Name);
                            // A property named SupplementaryReference is never written to the
                            // task; it is only echoed back in the result. A task variable that is
                            // itself called SupplementaryReference is reached through
                            // SupplementaryReference_1. For example, SupplementaryReference "A1"
                            // and SupplementaryReference_1 "X" set the variable to "X" and return
                            // "A1".
                            if (name == "SupplementaryReference")
                            {
                                supplementaryReference = property.Value;
                                continue;
                            }
                            if (name == "SupplementaryReference_1")
                                name = "SupplementaryReference";
                            // A null (nil) value leaves the variable's default in place.
                            if (property.Value != null)
                                task.Variables[name].Value = property.Value;
                        }

                        // Queued results below get no TaskRunStatus and no output variables.
                        if (queue)
                            task.QueueTask();
                        else
                            task.RunSync();

                        DataObject data = responseObject.CreateDataObject(OutputObjectName);
                        data.AddPropertyAssignment("SupplementaryReference", supplementaryReference);
                        if (!queue)
                            data.AddPropertyAssignment("TaskRunStatus", task.LastTaskRunStatus.ToString());
                        data.AddPropertyAssignment("Folder", taskInfo.Wrapper.Folder);
                        data.AddPropertyAssignment("TaskID", task.TaskID.ToString());
                        if (!queue)
                        {
                            foreach (ITCAPITaskVariable variable in task.Variables)
                            {
                                // Only string variables that are parameters and have bit value 2
                                // set in VarFlags are returned. A variable called
                                // SupplementaryReference is renamed SupplementaryReference_1 so it
                                // does not clash with the echoed reference, mirroring the input
                                // mapping.
                                if (variable.VarType == TCAPI_TVT.TCTVT_TYPE_STRING && variable.Parameter && (variable.VarFlags & 2) == 2)
                                {
                                    string name = variable.Name == "SupplementaryReference" ? "SupplementaryReference_1" : variable.Name;
                                    data.AddPropertyAssignment(ObjectName.Encode(name), Convert.ToString(variable.Value));
                                }
                            }
                        }
                        // The data object is added only after every assignment succeeds, so an
                        // object that fails part way keeps only its error response.
                        responseObject.AddDataObject(data);
                    }
                    catch (COMException ex)
                    {
                        // Without Abort the error is recorded and the loop moves on to the next
                        // object; with Abort the rethrow leaves the response unfinished and
                        // reaches Run's catch.
                        responseObject.SetErrorResponse(objectName, IntegrationError.Code.COMException.ToString(), ex.Message, "0x" + ex.ErrorCode.ToString("X8"));
                        if (_stepFailOptions == StepFailOptions.Abort)
                            throw;
                    }
                }
            }
            return response;
        }

        private static int CountEntries(string xml)
        {
            // Counts every child node of the root element, e.g. a root with two OutputData
            // elements gives 2 and an empty root gives 0.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement == null ? 0 : doc.DocumentElement.ChildNodes.Count;
        }

        /// <summary>
        /// Always reports true; assigned values are ignored.
        /// </summary>
        public bool ActiveMode
        {
            get { return true; }
            set { }
        }

        /// <summary>The step's source data (an XmlData object), set by the host before Run.</summary>
        public ICustomData InputData
        {
            get { return _inputData; }
            set { _inputData = value; }
        }

        public ICustomData OutputData
        {
            get { return _outputData; }
        }

        public ICustomData ErrorData
        {
            get { return _errorData; }
        }

        /// <summary>The schema of the request the step sends (the step's input schema).</summary>
        public string InputXmlSchema
        {
            get { return _inputXmlSchema; }
        }

        /// <summary>The whole response of the last run.</summary>
        public string ResponseXmlString
        {
            get { return _responseXmlString; }
        }

        /// <summary>The step has no dynamic data callbacks: the SDK fills the nodes with the expanded marker text.</summary>
        public bool ProcessDynamicData(XmlNodeList taskcentreObjectNodes, object taskcentreObject)
        {
            return false;
        }
    }
}
