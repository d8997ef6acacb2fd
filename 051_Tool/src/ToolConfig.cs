/*
 * Describes one step of the tool to the host designer. It supplies the icons and declares the two
 * custom XML outputs with their properties and schemas. It maps the step's configured columns to
 * column descriptors and opens the editor form. The host hands in the store entries through
 * SetStoreEntries and the connections manager through SetConnectionsManager. GetOutputs,
 * ShowStepEditor, GetCustomObjectConfigField and ColumnSchema all read _stepEntry, so they need
 * those entries first. ShowStepEditor keeps the form and controller in fields, which lets a later
 * edit dispose the old form and lets GetSelectedSources forward selections to the open form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RALVANO.StrongTypes;
using Tool;
using Tool.Shared.Classes;
using Tool.Shared.Helpers;
using Tool.StepConfiguration;
using Column = Tool.Column;

namespace Tool
{
    /// <summary>
    /// Implements the host's design-time interfaces for a step. It holds only references; every
    /// setting is read from _stepEntry when a member is called.
    /// </summary>
    [Guid("F188B116-5D23-3398-81E6-60ED2403E7AE")]
    public class ToolConfig :
        IToolConfig,
        IBPAToolConfig,
        ICustomObjectInformationMulti,
        ISharedDatabaseConnections
    {
        /// <summary>
        /// Later members call GetField on these entries each time they run, so they see the current
        /// stored values rather than copies taken here.
        /// </summary>
        public void SetStoreEntries(IStoreEntry stepEntry, IStoreEntry globalSettings)
        {
            _stepEntry = stepEntry;
            _globalSettings = globalSettings;
        }

        public string GetBPAVectorIcon(IconType Type)
        {
            return General.VIconTool;
        }

        /// <summary>
        /// Only the four listed sizes assign ToolIcon; for any other size the ref argument keeps
        /// the value the caller passed in.
        /// </summary>
        public void GetIcon(IconType iconType, ref Icon ToolIcon)
        {
            switch (iconType)
            {
                case IconType.Image16x16:
                    ToolIcon = General.toolinstance16_32;
                    break;
                case IconType.Image24x24:
                    ToolIcon = General.toolinstance24_32;
                    break;
                case IconType.Image32x32:
                    ToolIcon = General.toolinstance32_32;
                    break;
                case IconType.Image48x48:
                    ToolIcon = General.toolinstance48_32;
                    break;
            }
        }

        /// <summary>
        /// Both outputs are declared on every call. CustomXMLOutput is added only when the step's
        /// OutputRawXML flag reads as true, which matches the ToolRuntime.CustomXMLOutput property
        /// that Run fills in the same case.
        /// </summary>
        public void GetOutputs(
            IExposedObjectsList objectsList,
            IExposedPropertiesList propertiesList)
        {
            // Add the different object types supported by the tool.
            objectsList.AddObject(ObjectType.CustomData, "OutputXML", "Output XML");
            objectsList.AddObject(ObjectType.CustomData, "ErrorXML", "Error XML");

            var showRawXmlOutput = false;
            // If reading the field or casting it to bool throws, the empty catch keeps the default
            // of false, so the raw property is left out.
            try
            {
                showRawXmlOutput = (bool)_stepEntry.GetField("OutputRawXML");
            }
            catch
            {
            }

            if (showRawXmlOutput)
                propertiesList.AddProperty("CustomXMLOutput");
        }

        public void InitMemory(IToolMemoryConfig toolMemoryConfig)
        {
            //set the memory properties values
            toolMemoryConfig.MemorySupport = false;
        }

        // The engine calls this function when the user is editing a step in the BPE. This function creates the
        // correct editor form and sets it visible.
        public void ShowStepEditor(
            IWin32Window parentWnd,
            bool newStep,
            IToolUtilities toolUtilities,
            IMappableObjects mappableObjects,
            IToolMemoryConfig toolMemoryConfig,
            ref IntPtr newWindowHandle)
        {
            // Each call builds a new form and controller. A form left from an earlier edit is
            // disposed first so its window and controls are released.
            if (_configForm != null)
            {
                _configForm.Dispose();
            }

            // Uses whatever SetConnectionsManager stored; if that was never called, the form data
            // receives null.
            ConfigFormData formData = new ConfigFormData(_connectionsManager);
            _controller = new ConfigFormController(formData, _stepEntry);
            // The form takes the controller in its constructor, so the controller is built first.
            // The form's DTL control is then assigned to the controller before Load runs.
            _configForm = new ConfigForm(_controller, _stepEntry, _globalSettings, mappableObjects, _stepEntry.GetObjectMapField());
            _controller.DtlConfiguration = _configForm.dtlControl;
            _controller.Load();

            // Provide the information that the form needs
            _configForm.NewStep = newStep;
            _configForm.StepEntry = _stepEntry;
            _configForm.GlobalSettings = _globalSettings;
            _configForm.ToolUtilities = new ToolUtilitiesWrapper(toolUtilities);
            _configForm.MappableObjects = mappableObjects;
            _configForm.ToolMemoryConfig = toolMemoryConfig;
            _configForm.ObjectMap = _stepEntry.GetObjectMapField();

            // Shown modeless over the parent window, and its handle is passed back through the ref
            // parameter.
            _configForm.Show(parentWnd);
            newWindowHandle = _configForm.Handle;
        }

        // Function that gets called when the step has been saved in the BPE
        public void NotifyEntrySaved(IStoreEntry stepEntry)
        {
        }

        // The BPE calls to tell us which sources the user has selected in the Details panel.
        // If we have pulled up a form that uses the Details panel, store this information
        // to pass onto the form
        public void GetSelectedSources(IObjectMap selectedSources)
        {
            // If the form has been displayed, pass it the source objects selected by the user
            if (_configForm != null)
            {
                // Selections that arrive before any editor has been opened are dropped, because
                // _configForm is still null.
                _configForm.GetSelectedSources(selectedSources);
            }
        }

        #region ICustomObjectInformationMulti Members

        /// <summary>
        /// Both outputs report the same custom data type name and identifier. Any other property
        /// name returns the default value of the structure.
        /// </summary>
        public CustomObjectInformation GetCustomObjectInformation(string propertyName)
        {
            // Return the CustomData type inside of a CustomObjectInformation structure. The BPE uses what is
            // returned to display the structure in the details panel and determine the available properties
            if (propertyName == "OutputXML")
            {
                return new(
                    "XMLData",
                    new("A9777EF8-B96B-4536-A292-6BFE6F60492B"));
            }

            if (propertyName == "ErrorXML")
            {
                return new(
                    "XMLData",
                    new("A9777EF8-B96B-4536-A292-6BFE6F60492B"));
            }

            return default;
        }

        /// <summary>
        /// Both XML outputs expose the same two properties; an unknown name adds nothing.
        /// </summary>
        public void GetCustomObjectPropertiesList(
            string propertyName, IExposedPropertiesList propertiesList)
        {
            if (propertyName == "OutputXML")
            {
                propertiesList.AddProperty("XmlString");
                propertiesList.AddProperty("XmlSchema");
            }

            if (propertyName == "ErrorXML")
            {
                propertiesList.AddProperty("XmlString");
                propertiesList.AddProperty("XmlSchema");
            }
        }

        /// <summary>
        /// Returns the schema text for the named output; fieldName is not consulted, and an unknown
        /// output gets an empty string.
        /// </summary>
        public object GetCustomObjectConfigField(string propertyName, string fieldName)
        {
            switch (propertyName)
            {
                case "OutputXML":
                {
                    // Fallback schema that declares only an OutputData element. It is used when
                    // the step has no XMLSchema, and ToolRuntime.GetDecoratedOutputSchema has the
                    // same fallback, so the designer shows the schema the runtime validates
                    // against.
                    var outputSchema = @"<?xml version=""1.0"" encoding=""utf-8""?>
                                            <xs:schema attributeFormDefault=""unqualified"" elementFormDefault=""qualified"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
                                                <xs:element name=""OutputData"" />
                                            </xs:schema>";

                    var outputSchemaField = (string)_stepEntry.GetField("XMLSchema");

                    // A stored schema is not returned as is; it is passed through
                    // XmlSchemaDecorator first.
                    if (string.IsNullOrEmpty(outputSchemaField) == false)
                    {
                        XmlSchemaDecorator xmlSchemaDecorator = new(outputSchemaField);
                        outputSchema = xmlSchemaDecorator.GetXmlSchemaString();
                    }

                    return outputSchema;
                }

                case "ErrorXML":
                {
                    Shared.ErrorSchema.ErrorXmlProvider errorXmlProvider = new();
                    // The error output's schema is derived from the step's InputSchema field by
                    // ErrorXmlProvider, the same way ToolRuntime.ErrorSchema builds it.
                    return errorXmlProvider.GetSchema((string)_stepEntry.GetField("InputSchema"));
                }

                default:
                    return string.Empty;
            }
        }
        #endregion

        #region IBPAToolConfig Members

        /// <summary>
        /// Builds a new read-only list on every get from the step's Columns field. Each column maps
        /// to one ColumnDataType according to its ColumnType, with length -1; column types not
        /// listed in the switch add no entry.
        /// </summary>
        public IList<ColumnDescriptor> ColumnSchema
        {
            get
            {
                var columnDescriptors = new List<ColumnDescriptor>();
                try
                {
                    // For example, columns Name:String and Id:UInt32 give descriptors Name as
                    // ColumnString and Id as ColumnInteger. If the field read or either cast
                    // throws, the catch returns only the descriptors added so far.
                    List<IColumn> columns = (List<IColumn>)_stepEntry.GetField("Columns");

                    foreach (Column col in columns)
                    {
                        var type = col.DataType;

                        switch (type)
                        {
                            case ColumnType.CustomData:
                                columnDescriptors.Add(new(col.Name, ColumnDataType.ColumnCustomData, -1));
                                break;

                            case ColumnType.BigInteger:
                            case ColumnType.ByteArray:
                            case ColumnType.Char:
                            case ColumnType.Decimal:
                            case ColumnType.Byte:
                            case ColumnType.SByte:
                                columnDescriptors.Add(new(col.Name, ColumnDataType.ColumnNumeric, -1));
                                break;

                            case ColumnType.Blob:
                                columnDescriptors.Add(new(col.Name, ColumnDataType.ColumnBlob, -1));
                                break;

                            case ColumnType.DBNull:
                            case ColumnType.Date:
                            case ColumnType.DateTime:
                            case ColumnType.Error:
                            case ColumnType.Single:
                                columnDescriptors.Add(new(col.Name, ColumnDataType.ColumnDate, -1));
                                break;

                            case ColumnType.Object:
                            case ColumnType.SqlXml:
                            case ColumnType.String:
                                columnDescriptors.Add(new(col.Name, ColumnDataType.ColumnString, -1));
                                break;

                            case ColumnType.TimeSpan:
                            case ColumnType.UInt32:
                            case ColumnType.UInt64:
                            case ColumnType.UInt16:
                            case ColumnType.Boolean:
                                columnDescriptors.Add(new(col.Name, ColumnDataType.ColumnInteger, -1));
                                break;

                            case ColumnType.DateTimeOffset:
                            case ColumnType.Null:
                                columnDescriptors.Add(new(col.Name, ColumnDataType.ColumnTime, -1));
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }

                return columnDescriptors.AsReadOnly();
            }
        }
        #endregion

        /// <summary>
        /// Stored for ShowStepEditor, which passes it into ConfigFormData.
        /// </summary>
        public void SetConnectionsManager(IDatabaseConnectionsManager connectionsManager)
        {
            _connectionsManager = connectionsManager;
        }

        private IStoreEntry _stepEntry;
        private IStoreEntry _globalSettings;
        private IDatabaseConnectionsManager _connectionsManager;
        /// <summary>
        /// Kept between calls so the next ShowStepEditor can dispose it and GetSelectedSources can
        /// reach it.
        /// </summary>
        private ConfigForm _configForm;
        private ConfigFormController _controller;
    }
}
