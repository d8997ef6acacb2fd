/*
 * Runs one integration step. The host first passes in its services through Initialise and
 * PostInitialise, then sets InputData, then calls Run. Run builds the connection and object
 * details from the step and global stores and translates the input into request XML. It sends that
 * XML through a RollbaseRequestProcessor and splits the response into output XML, error XML and
 * raw response text, which the read-only properties expose. Success and failure counts are the
 * number of child nodes under each document's root. On an exception, Run logs it and then either
 * rethrows or, when the task is set to continue, records one failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Allador.IntegrationTools.RBACConnector;
using Allador.IntegrationTools.RBACConnector.Enums;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.GlobalConnectionOptions;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.ITSDKHandling;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;

namespace Tool
{
    /// <summary>
    /// Gives the class a fixed COM identity instead of a generated one, so the GUID must stay the
    /// same for anything that refers to it.
    /// </summary>
    [Guid("CDAA0126-25FC-4B43-BFDC-BE6353BED4BC")]
    class ToolRuntime : IRuntimeInitialise, IXmlTranslationCallback
    {
        IStoreEntry _stepData;
        IStoreEntry _globalData;
        IStatusUpdater _statusUpdater;
        ILogger _logger;
        IIterationCounter _counter;
        INamespaceResolver _namespaceResolver;
        ICustomData _inputData;

        private readonly TCXMLData2 _outputData = new TCXMLData2();
        private readonly TCXMLData2 _errorData = new TCXMLData2();
        private readonly TCXMLData2 _responseData = new TCXMLData2();

        private string _outputXmlStringData;
        private string _errorXmlStringData;
        private string _responseXmlStringData;
        private StepFailOptions _stepFailOptions;
        private TaskFailOptions _taskFailOptions;

        public ToolRuntime()
        {
           // Setting this switch to false lets .NET Framework use the operating system's default
           // TLS versions for outgoing HTTPS. Doing it in the constructor means it takes effect
           // before any request is sent.
           AppContext.SetSwitch("Switch.System.Net.DontEnableSystemDefaultTlsVersions", false);
        }

        /// <summary>
        /// Run uses _logger, _statusUpdater and _counter without null checks, so this must be
        /// called first. The debugger argument is not kept.
        /// </summary>
        public void Initialise(IStoreEntry stepData, IStoreEntry globalData, IStatusUpdater statusUpdater, ILogger logger, IIterationCounter counter, IToolDebugger toolDebugger)
        {
            _stepData = stepData;
            _globalData = globalData;
            _statusUpdater = statusUpdater;
            _logger = logger;
            _counter = counter;
        }

        /// <summary>
        /// _namespaceResolver feeds setup, translation and request processing, so this must also
        /// come before Run. toolMemoryRuntime is not kept.
        /// </summary>
        public void PostInitialise(INamespaceResolver namespaceResolver, IToolMemoryRuntime toolMemoryRuntime)
        {
            _namespaceResolver = namespaceResolver;
        }

        public void Run()
        {
            var results = string.Empty;

            try
            {
                _logger.LogEvent(LogEventType.Information, "Step Started", 0);

                _statusUpdater.UpdateStepStatusProgress(StepStatus.Processing, "Retrieving step data");

                // The result supplies the connection settings, object name and translation input
                // used by every later step of Run.
                var outputInformation = ConnectorRuntime.SetupStepData(_globalData, _stepData, _inputData, _namespaceResolver, "ENCRYPTION_KEY_PLACEHOLDER");

                // A missing connection becomes an IntegrationToolException, so it reaches the
                // catch block like any other failure.
                if (outputInformation.ConnectionSettings == null)
                {
                    throw new IntegrationToolException(new IntegrationError
                    {
                        ErrorCode = IntegrationError.Code.UnableToLocateConnection,
                        ErrorMessage = "Unable to locate connection object in Global Data",
                        ErrorDescription = "The connection object cannot be found, ensure the configured connection object is present in the Global Configuration",
                        ErrorSource = "SetupStepData"
                    });
                }

                // The catch block relies on _taskFailOptions to choose between continuing and
                // rethrowing.
                _stepFailOptions = (StepFailOptions) _stepData.GetField("StepFailOption");
                _taskFailOptions = (TaskFailOptions) _stepData.GetField("TaskFailOption");

                _statusUpdater.UpdateStepStatusProgress(StepStatus.Processing, "Performing translation");

                var extendedLogging = (bool)_globalData.GetField("UseExtendedLogging");

                // With extended logging off, the logger stays null, and the response logging below
                // is skipped through the null-conditional call.
                ILogger logger = null;

                if (extendedLogging)
                {
                    logger = _logger;
                }

                var inputXml = ConnectorRuntime.PerformRuntimeTranslation(
                    outputInformation,
                    logger,
                    _namespaceResolver,
                    this);

                // Get the schemas into string format

                var inputSchema = (string)_stepData.GetField("InputSchema");
                var outputSchema = (string)_stepData.GetField("OutputSchema");
                // The "as string" cast yields null when the field holds something other than a
                // string.
                var errorXsd = TCXMLData.GetConfigField("XSD_Schema_ErrorData", _stepData) as string;

                var rollbaseProcessor = new RollbaseRequestProcessor();

                var request = new Request(inputXml.OuterXml);

                // Carries per-run options into the processor: the return mode taken from the
                // IdsReturnMode field, whether to stop at the first failure (true only for
                // AbortOnError), and the connection's date format.
                var helper = new OperationProcessorHelper
                {
                    ReturnMode = (ReturnMode) _stepData.GetField("IdsReturnMode"),
                    AbortOnError = _stepFailOptions == StepFailOptions.AbortOnError,
                    DateFormat = outputInformation.ConnectionSettings.GetField(GlobalConfigurationFields.UserDateFormat),
                };

                // Restore the $ in the object name where it was escaped
                var replaceText = outputInformation.ObjectName.Replace(Globals.EscapeDollar, @"$");

                // The final argument is true only when the task is set to continue after failures.
                var response = rollbaseProcessor.ProcessRequest(outputInformation.ConnectionSettings,
                    replaceText,
                    inputSchema,
                    outputSchema,
                    request,
                    _statusUpdater,
                    helper,
                    _namespaceResolver,
                    _taskFailOptions == TaskFailOptions.Continue);

                results = response.ToString();

                logger?.LogEvent(LogEventType.Information, $"Response : \r\n{results}", -1);

                _responseData.OutputXML = results;

                // The unescaped name in the response is mapped back to the configured name. For
                // example, ObjectName "a_x24_b" gives replaceText "a$b", and each "a$b" in results
                // becomes "a_x24_b" again.
                _outputData.OutputXML = ConnectorRuntime.GenerateOutputDataXML(outputInformation.ObjectName, results.Replace(replaceText, outputInformation.ObjectName));
                _outputData.XmlSchema = outputSchema;
                _outputData.InputXmlSchema = inputSchema;

                _errorData.OutputXML = ConnectorRuntime.GenerateErrorDataXML(_stepData, inputXml.OuterXml, results.Replace(replaceText, outputInformation.ObjectName));
                _errorData.XmlSchema = errorXsd;

                // Each child of the output root counts as one success and each child of the error
                // root as one failure.
                _counter.SuccessCount = GetEntryCount(_outputData);

                _counter.FailureCount = GetEntryCount(_errorData);

                // Failed requests only add a warning, and the step is still marked Successful
                // below.
                if (AreErrorsPresent(_errorData))
                {
                    _logger.LogEvent(LogEventType.Warning, "One or more requests failed processing, see Error XML for details", 1);
                }

                // These string copies are what the string properties return after a successful
                // run.
                _outputXmlStringData = _outputData.OutputXML;
                _errorXmlStringData = _errorData.OutputXML;
                _responseXmlStringData = results;

                _statusUpdater.UpdateStepStatusProgress(StepStatus.Successful, "Complete");

                _logger.LogEvent(LogEventType.Information, "Completed Processing", 0);
            }
            catch (Exception ex)
            {
                _logger.LogEvent(LogEventType.Error, ex.Message, -1);

                // With Continue, the exception is swallowed. The step reports Processing instead
                // of Failed, the counts are set to zero successes and one failure, and the data
                // properties keep the values they had before.
                if (_taskFailOptions == TaskFailOptions.Continue)
                {
                    _statusUpdater.UpdateStepStatusProgress(StepStatus.Processing, "Step failed, continuing processing");

                    _counter.SuccessCount = 0;
                    _counter.FailureCount = 1;
                }
                else
                {
                    _statusUpdater.UpdateStepStatusProgress(StepStatus.Failed, ex.Message);
                    // A bare throw rethrows with the original stack trace intact.
                    throw;
                }
            }
        }

        /// <summary>
        /// ChildNodes counts every kind of child node, not only elements. LoadXml throws on empty
        /// or malformed XML, and that exception reaches Run's catch block.
        /// </summary>
        private int GetEntryCount(TCXMLData xmlData)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData.OutputXML);

            return xmlDoc.DocumentElement?.ChildNodes.Count ?? 0;
        }

        /// <summary>
        /// The host sets this before Run, which passes it to SetupStepData.
        /// </summary>
        public ICustomData InputData
        {
            get { return _inputData; }
            set { _inputData = value; }
        }

        /// <summary>
        /// Returns the same TCXMLData2 instance that Run fills in, so callers see the values from
        /// the latest run.
        /// </summary>
        public ICustomData OutputData
        {
            get { return _outputData; }
        }

        public ICustomData ErrorData
        {
            get { return _errorData; }
        }

        public ICustomData Response
        {
            get { return _responseData; }
        }

        public string OutputXmlString
        {
            get { return _outputXmlStringData; }
        }

        public string ErrorXmlString
        {
            get { return _errorXmlStringData; }
        }

        public string ResponseXmlString
        {
            get { return _responseXmlStringData; }
        }

        public bool ActiveMode
        {
            // Always reports true, and the setter ignores any value it is given.
            get => true;
            set { }
        }

        /// <summary>
        /// Checks if the error record for the steps failure contains any generated
        /// error data. Currently just checks for any data existence.
        /// </summary>
        /// <param name="errorXmlData">The error data to be checked to see if it contains error data</param>
        private bool AreErrorsPresent(TCXMLData errorXmlData)
        {
            var document = new XmlDocument();
            document.LoadXml(errorXmlData.OutputXML);

            var root = document.DocumentElement;

            if (root == null)
            {
                // No root element means there is no data in the XML doc
                return false;
            }

            // Any child node counts as an error entry, whatever its content.
            if (root.ChildNodes.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This instance is handed to PerformRuntimeTranslation as its callback, so any call that
        /// path makes here fails with NotSupportedException.
        /// </summary>
        public bool ProcessDynamicData(XmlNodeList taskcentreObjectNodes, object taskcentreObject)
        {
            throw new NotSupportedException();
        }
    }
}
