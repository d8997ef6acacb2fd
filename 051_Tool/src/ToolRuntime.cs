/*
 * Runs the transformation step at execution time. Initialise reads the step settings and picks the
 * input source. It also sets the schemas on the output and error containers and loads the DTL
 * configuration into DtlEngineWrapper. PostInitialise must then supply the namespace resolver
 * before Run, because Run expands variable text and the wrapper is given the resolver. For XML or
 * recordset sources the host sets InputData before Run. Run loads the input, transforms it and
 * validates it against the output schema, then fills OutputXml, the optional CustomXMLOutput and
 * ErrorXml while updating the counters, log and status. Script property calls are forwarded to the
 * wrapper.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using RALVANO.StrongTypes;
using Tool.Runtime;
using Tool.Shared.Classes;
using Tool.Shared.ErrorSchema;
using Tool.Shared.Localization;
using Tool.Shared.Helpers;
using Tool.Shared.Enums;

namespace Tool
{
    /// <summary>
    /// Keeps per-step state across Initialise, PostInitialise and Run; OutputXml, ErrorXml and
    /// CustomXMLOutput expose the fields filled by the latest Run.
    /// </summary>
    [Guid("3ACCABEE-9B15-3CF4-A3E7-0B52DD7538C9")]
    public class ToolRuntime :
        IRuntimeInitialise,
        IResolveDynamicProperty,
        IExposeToolVBScript,
        ISharedDatabaseConnections
    {
        private IStoreEntry _stepData;
        private IStoreEntry _globalData;
        private IStatusUpdater _statusUpdater;
        private ILogger _logger;
        private IToolDebugger _toolDebugger;
        private IIterationCounter _counter;
        private INamespaceResolver _namespaceResolver;
        private StepFailOptions _stepFailOptions;
        private TaskFailOptions _taskFailOptions;
        private TaskStepSourceTypes _inputStepSourceType;
        private ICustomData _inputData;
        private IRecordset _inputRecordset;
        private DtlEngineWrapper _dtlEngineWrapper;
        private bool _outputRawXML;
        private bool _useCustomOutputHeader;

        /// <summary>
        /// Created here as well as in Initialise, so the output getters return an object even
        /// before Initialise runs.
        /// </summary>
        private XmlData _outputXml = new();
        private XmlData _errorXml = new();
        private string _customOutputXml = string.Empty;

        #region IRuntimeInitialise Members

        public void Initialise(
            IStoreEntry stepData,
            IStoreEntry globalData,
            IStatusUpdater statusUpdater,
            ILogger logger,
            IIterationCounter counter,
            IToolDebugger toolDebugger)
        {
            _stepData = stepData;
            _globalData = globalData;
            _statusUpdater = statusUpdater;
            _logger = logger;
            _counter = counter;
            _toolDebugger = toolDebugger;

            // If either fail option can't be read or cast, it keeps the enum's default value of
            // zero; Run compares this value against SELECT_SoapFault.
            try
            {
                _stepFailOptions = (StepFailOptions)_stepData.GetField("StepFailOption");
                _taskFailOptions = (TaskFailOptions)_stepData.GetField("TaskFailOption");
            }
            catch
            {
            }

            // Has to follow the assignment of _stepData, because it reads the DataSourceType field
            // and the object map.
            _inputStepSourceType = GetInputStepSourceType();

            // Replaces the containers created at construction before their schemas are set.
            _outputXml = new();
            _errorXml = new();

            _outputXml.SetXmlSchemaContents(OutputSchema);
            _errorXml.SetXmlSchemaContents(ErrorSchema);

            // If OutputRawXML fails to read, UseCustomOutputHeader is never read either. If the
            // header itself fails to read, _customOutputHeader stays empty, which Run treats as
            // having no header.
            try
            {
                _outputRawXML = (bool)_stepData.GetField("OutputRawXML");
                _useCustomOutputHeader = (bool)_stepData.GetField("UseCustomOutputHeader");
                if (_useCustomOutputHeader)
                    _customOutputHeader = (string)_stepData.GetField("CustomOutputHeader");
            }
            catch
            {
            }

            PrepareDTLEngine();
        }
        #endregion

        /// <summary>
        /// Example: DataSourceType TaskStepSource with an InputData mapping of type Recordset gives
        /// Recordset. TaskStepSource whose InputData item is null fails the guard and falls to
        /// default, giving Variable, as does any value other than NoDataSource that matches no
        /// case.
        /// </summary>
        private TaskStepSourceTypes GetInputStepSourceType()
        {
            DataSourceTypeValues selectedSourceType;
            try
            {
                selectedSourceType = (DataSourceTypeValues)_stepData.GetField("DataSourceType");
            }
            catch
            {
                // A field that can't be read or cast is treated as having no data source.
                selectedSourceType = DataSourceTypeValues.NoDataSource;
            }

            switch (selectedSourceType)
            {
                case DataSourceTypeValues.NoDataSource:
                    return TaskStepSourceTypes.None;

                case DataSourceTypeValues.TaskStepSource when (_stepData.GetObjectMapField().Item("InputData") is { } mappableObject):
                    if (mappableObject.Type is ObjectType.CustomData)
                    {
                        return TaskStepSourceTypes.XmlDataSource;
                    }
                    else if (mappableObject.Type is ObjectType.Recordset)
                    {
                        return TaskStepSourceTypes.Recordset;
                    }
                    else
                    {
                        return TaskStepSourceTypes.None;
                    }

                default:
                    return TaskStepSourceTypes.Variable;
            }
        }

        private void PrepareDTLEngine()
        {
            // FieldReader is given the DtlConfig and IsDtlConfigCompressed field names. It is
            // disposed as soon as its content has been copied into the LargeString.
            _dtlEngineWrapper = new();

            LargeString transformData = new();
            using (FieldReader fieldReader = new(_stepData, "DtlConfig", "IsDtlConfigCompressed"))
            {
                transformData.CopyFrom(fieldReader);
            }

            // pass to DTLEngineWrapper
            _dtlEngineWrapper.TransformData = transformData;

            // Load empty input so that any external data (prompt variables, external constants) can be resolved without performing the transformation
            _dtlEngineWrapper.LoadEmptyData();
        }

        #region IRuntimePostInitialise Members

        public void PostInitialise(
            INamespaceResolver namespaceResolver, IToolMemoryRuntime toolMemoryRuntime)
        {
            // Must come after Initialise, since _dtlEngineWrapper is created there. The resolver
            // is kept for the ExpandText call in Run and is also handed to the wrapper.
            _namespaceResolver = namespaceResolver;

            _dtlEngineWrapper.NamespaceResolver = _namespaceResolver;
        }

        /// <summary>
        /// Run is called by the engine and starts the runtime processing of the tool
        /// </summary>
        public void Run()
        {
            var rawInputData = "";

            var progressText = DttLanguageProvider.GetString(38, 2, "<Triggered, reading inputs...>");
            _statusUpdater.UpdateStepProgress(progressText);

            _logger.LogEvent(LogEventType.Trace, DttLanguageProvider.GetString(38, 60, "<Step Started.>"), 0);

            var errorSchema = new ErrorXmlProvider();

            // Set a default output so that in case of failure we still have something to pass.
            _outputXml.SetXmlContents("<OutputData/>");

            try
            {
                string transformedXml;
                // Source type decides whether the input comes from XML data, a recordset or a variable

                if (_inputStepSourceType == TaskStepSourceTypes.XmlDataSource)
                {
                    // Calls the custom data object's "XML Data" member through DispatchCall and
                    // takes the first element of the returned array as the XML text. InputData
                    // must already hold an ICustomData.
                    rawInputData = (string)((object[])_inputData.DispatchCall("XML Data", null))[0];
                    _dtlEngineWrapper.LoadData(rawInputData);
                }
                else if (_inputStepSourceType == TaskStepSourceTypes.Recordset)
                {
                    _dtlEngineWrapper.LoadData(_inputRecordset);
                }
                else if (_inputStepSourceType == TaskStepSourceTypes.Variable)
                {
                    // The text is expanded by the namespace resolver. If it is empty and the fail
                    // option is not SELECT_SoapFault, the failure is counted and logged, and
                    // TransformedXml is then read with no new data loaded.
                    var sourceVariableContents = _stepData.GetField("SourceVariable").ToString();
                    if (sourceVariableContents.Length > 0)
                    {
                        rawInputData = _namespaceResolver.ExpandText(sourceVariableContents, true);
                        _dtlEngineWrapper.LoadData(rawInputData);
                    }
                    else
                    {
                        _counter.FailureCount++;
                        _logger.LogEvent(LogEventType.Error, "No input data", -1);
                        if (_stepFailOptions == StepFailOptions.SELECT_SoapFault)
                        {
                            throw new Exception("No input data");
                        }
                    }
                }

                // Get the transformed output
                transformedXml = _dtlEngineWrapper.TransformedXml;

                // Ensure output is at least an empty root element
                if (string.IsNullOrEmpty(transformedXml))
                {
                    // An empty result becomes <OutputData/>, which passes the fallback schema
                    // because that schema declares only an OutputData element.
                    transformedXml = "<OutputData/>";
                }

                // Validate the output against the output schema
                ValidateOutputXmlOrThrow(transformedXml);

                // Set only after validation succeeds. If validation fails, _outputXml keeps the
                // <OutputData/> default set at the start of Run.
                _outputXml.SetXmlContents(transformedXml);

                // Check to see if we have some output and given the schema determine whether we need to set the custom output format
                if (string.IsNullOrEmpty(transformedXml) || _outputRawXML == false)
                {
                    // The empty-string test is always false here because transformedXml was replaced above;
                    // only _outputRawXML decides this branch.
                    _customOutputXml = string.Empty;
                }
                else
                {
                    // Example: with no custom header, the output <OutputData><a/></OutputData>
                    // gives CustomXMLOutput "<a/>". With the header <Root x="1"/> it gives <Root
                    // x="1"><a/></Root>.
                    XmlDocument dummyOutputXmlDocument = new();
                    dummyOutputXmlDocument.LoadXml(transformedXml);

                    if (_useCustomOutputHeader == false || string.IsNullOrEmpty(_customOutputHeader))
                    {
                        _customOutputXml = dummyOutputXmlDocument.DocumentElement.InnerXml;
                    }
                    else
                    {
                        XmlDocument customOutputTest = new();
                        customOutputTest.LoadXml(_customOutputHeader);
                        customOutputTest.DocumentElement.InnerXml = dummyOutputXmlDocument.DocumentElement.InnerXml;
                        _customOutputXml = customOutputTest.OuterXml;
                    }
                }

                // On success the error output still receives a document, built from the raw input
                // with no exception.
                _errorXml.SetXmlContents(errorSchema.GetXml(rawInputData, null));

                _counter.SuccessCount++;
            }
            catch (Exception ex)
            {
                // rawInputData holds whatever was read before the failure; it is empty if the
                // failure came before any input was read.
                _errorXml.SetXmlContents(errorSchema.GetXml(rawInputData, ex));

                _counter.FailureCount++;
                _logger.LogEvent(LogEventType.Error, ex.Message, 0);

                _statusUpdater.UpdateStepStatusProgress(RALVANO.StrongTypes.StepStatus.Failed, ex.Message);

                // Under the SOAP fault option the exception goes back to the engine. Otherwise it
                // is handled here and Run returns normally.
                if (_stepFailOptions == StepFailOptions.SELECT_SoapFault)
                {
                    throw;
                }
            }
            finally
            {
                // Skipped under the SOAP fault option, so that option never sets the Completed
                // status. The finished trace entry is written in every case.
                if (_stepFailOptions != StepFailOptions.SELECT_SoapFault)
                    _statusUpdater.UpdateStepStatusProgress(RALVANO.StrongTypes.StepStatus.Completed, DttLanguageProvider.GetString(38, 69, "<Transformation completed>"));
                _logger.LogEvent(RALVANO.StrongTypes.LogEventType.Trace, DttLanguageProvider.GetString(38, 61, "<Step Finished.>"), 0);
            }
        }

        /// <summary>
        /// LoadXml throws if the text is not well-formed XML. Validate with a null handler throws
        /// on the first schema error, and the catch in Run turns that into a failed step.
        /// </summary>
        private void ValidateOutputXmlOrThrow(string xml)
        {
            XmlDocument xmlDoc = new();
            xmlDoc.LoadXml(xml);

            using (StringReader schemaStringReader = new(GetDecoratedOutputSchema()))
            {
                xmlDoc.Schemas.Add(XmlSchema.Read(schemaStringReader, null));
            }

            xmlDoc.Validate(null);
        }

        /// <summary>
        /// Builds its schema the same way as the OutputXML case in
        /// ToolConfig.GetCustomObjectConfigField.
        /// </summary>
        private string GetDecoratedOutputSchema()
        {
            var outputSchema = (string)_stepData.GetField("XMLSchema");
            if (string.IsNullOrEmpty(outputSchema))
            {
                return @"<?xml version=""1.0"" encoding=""utf-8""?>
                                            <xs:schema attributeFormDefault=""unqualified"" elementFormDefault=""qualified"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
                                                <xs:element name=""OutputData"" />
                                            </xs:schema>";
            }

            return new XmlSchemaDecorator(outputSchema).GetXmlSchemaString();
        }
        #endregion

        public ICustomData OutputXml => _outputXml;

        public string CustomXMLOutput => _customOutputXml;

        public ICustomData ErrorXml => _errorXml;

        /// <summary>
        /// Reads the OutputSchema field, which is a different field from the XMLSchema used for
        /// validation. It is only attached to the output container in Initialise.
        /// </summary>
        private LargeString OutputSchema => new() { Value = (string)_stepData.GetField("OutputSchema") };

        private LargeString ErrorSchema
        {
            get
            {
                Shared.ErrorSchema.ErrorXmlProvider errorXmlProvider = new();
                return new() { Value = errorXmlProvider.GetSchema((string)_stepData.GetField("InputSchema")) };
            }
        }

        #region IToolInternalAccess Members
        public bool ActiveMode { get; set; }
        #endregion

        #region IRuntimeDataTransfer Members
        /// <summary>
        /// The getter returns the recordset first, then the custom data, and otherwise an empty
        /// string.
        /// </summary>
        public object InputData
        {
            get
            {
                if (_inputRecordset != null)
                    return _inputRecordset;
                else if (_inputData != null)
                    return _inputData;
                else
                    return string.Empty;
            }
            set
            {
                // A value that is both a recordset and custom data is stored in both fields. A new
                // recordset disposes the previous one if it implements IDisposable; replaced
                // custom data is not disposed.
                if (value is IRecordset)
                {
                    if ((_inputRecordset != null) && (_inputRecordset is IDisposable))
                        ((IDisposable)_inputRecordset).Dispose();

                    _inputRecordset = (IRecordset)value;
                }

                if (value is ICustomData)
                    _inputData = (ICustomData)value;
            }
        }
        #endregion

        #region IVBScriptTransformationSource Members

        public object GetProperty(string propertyName)
        {
            // These forwards need _dtlEngineWrapper, which exists only once Initialise has run.
            return _dtlEngineWrapper.GetProperty(propertyName);
        }

        public bool IsPropertySupported(string propertyName)
        {
            return _dtlEngineWrapper.IsPropertySupported(propertyName);
        }

        public void SetProperty(string propertyName, object value)
        {
            _dtlEngineWrapper.SetProperty(propertyName, value);
        }

        public string VBScript => _dtlEngineWrapper.VBScript;
        #endregion

        public void SetConnectionsManager(IDatabaseConnectionsManager connectionsManager)
        {
            // _dtlEngineWrapper is created only in Initialise and is null before then.
            _dtlEngineWrapper.SetConnectionsManager(connectionsManager);
        }

        private string _customOutputHeader = string.Empty;
    }
}
