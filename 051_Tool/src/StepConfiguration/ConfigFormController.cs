/*
 * Moves step settings between the stored step entry and the shared ConfigFormData that the form
 * binds to. Load reads the plain fields with defaults and parses the stored transformation into
 * the DTL configuration. Save writes them all back, along with the output schema that
 * UpdateMappingTab keeps. Load and Save both dereference _dtlConfiguration, so the
 * DtlConfiguration property must be set before either runs. SetOriginalConfiguration snapshots the
 * data for later change checks.
 */
using System;
using Dtl.Config.Interfaces;
using Dtl.Shared.DataObjects;
using RALVANO.StrongTypes;
using Tool.Shared.Classes;
using Tool.Shared.Enums;
using Tool.Shared.Helpers;
using Tool.SourceDataControl;

namespace Tool.StepConfiguration
{
    /// <summary>
    /// Loads the step settings into ConfigFormData and the DTL editor, and saves them back: name,
    /// description, fail options, the output options, the transformation (DtlConfig) and the
    /// output schema (OutputSchema). The form binds to the properties below.
    /// </summary>
    public class ConfigFormController
    {
        /// <summary>
        /// Used when no output structure exists: a bare OutputData root, so Save never stores an
        /// empty schema.
        /// </summary>
        private const string DefaultOutputSchema = @"<?xml version=""1.0"" encoding=""utf-8""?>
<xs:schema attributeFormDefault=""unqualified"" elementFormDefault=""qualified"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""OutputData"" />
</xs:schema>";

        private readonly IStoreEntry _stepEntry;
        /// <summary>
        /// Whenever it is set through the DtlConfiguration property, it holds the same object as
        /// ConfigFormData.DtlConfiguration.
        /// </summary>
        private IDtlConfiguration _dtlConfiguration;
        /// <summary>
        /// Stays empty until UpdateMappingTab runs; until then Save stores DefaultOutputSchema
        /// instead.
        /// </summary>
        private string _outputSchema = string.Empty;

        public ConfigFormController(ConfigFormData configFormData, IStoreEntry stepEntry)
        {
            ConfigFormData = configFormData;
            _stepEntry = stepEntry;
        }

        public ConfigFormData ConfigFormData { get; }

        public ConfigFormData OriginalConfigFormData { get; private set; }

        public IDatabaseConnectionsManager ConnectionManager => ConfigFormData.ConnectionsManager;

        public IDtlConfiguration DtlConfiguration
        {
            get { return _dtlConfiguration; }
            set
            {
                _dtlConfiguration = value;
                ConfigFormData.DtlConfiguration = value;
            }
        }

        public string StepName
        {
            get { return ConfigFormData.StepName; }
            set { ConfigFormData.StepName = value; }
        }

        public string StepDescription
        {
            get { return ConfigFormData.StepDescription; }
            set { ConfigFormData.StepDescription = value; }
        }

        public TaskFailOptions TaskFailOptions
        {
            get { return ConfigFormData.TaskFailOptions; }
            set { ConfigFormData.TaskFailOptions = value; }
        }

        public StepFailOptions StepFailOptions
        {
            get { return ConfigFormData.StepFailOptions; }
            set { ConfigFormData.StepFailOptions = value; }
        }

        public void Load()
        {
            ConfigFormData.StepName = _stepEntry.Name;
            ConfigFormData.StepDescription = _stepEntry.Description;
            // Read falls back to these defaults when a field is missing, throws or holds another
            // type, so a step that was never saved loads Abort, false and empty text.
            ConfigFormData.StepFailOptions = Read("StepFailOption", StepFailOptions.Abort);
            ConfigFormData.TaskFailOptions = Read("TaskFailOption", TaskFailOptions.Abort);
            ConfigFormData.OutputRawXML = Read("OutputRawXML", false);
            ConfigFormData.UseCustomOutputHeader = Read("UseCustomOutputHeader", false);
            ConfigFormData.CustomOutputHeader = Read("CustomOutputHeader", string.Empty);

            var transformation = new LargeString();
            // FieldReader is given the name of the compression flag field as well as the data
            // field.
            using (var reader = new FieldReader(_stepEntry, "DtlConfig", "IsDtlConfigCompressed"))
            {
                transformation.CopyFrom(reader);
            }

            // The parsed transformation replaces the configuration's own, and its XML is written
            // back into ConfigFormData so the data holds the same form Save will write.
            _dtlConfiguration.Transformation = Transformation.FromXml(transformation.Value);
            ConfigFormData.DtlTransformationData = _dtlConfiguration.Transformation.ToXml();
        }

        private T Read<T>(string fieldName, T defaultValue)
        {
            try
            {
                var value = _stepEntry.GetField(fieldName);
                // A null value or a value of another type gives the default, as does any exception
                // thrown by GetField.
                return value is T typed ? typed : defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Takes the current settings as the unchanged state the form compares against.
        /// </summary>
        public void SetOriginalConfiguration()
        {
            // Later changes are measured against this copy, so it is taken after Load to make the
            // loaded values count as unchanged.
            OriginalConfigFormData = (ConfigFormData)ConfigFormData.Clone();
        }

        /// <summary>
        /// Gives the mapping tab the input structure of the chosen source and the output
        /// structure built on the Main tab (the default OutputData root when there is none).
        /// </summary>
        public void UpdateMappingTab(DataSourceTypeValues dataSourceType, object selectedSource, string xmlSchema)
        {
            // An empty schema gives the default root; any other text goes through
            // XmlSchemaDecorator, and the resulting string is kept for Save.
            _outputSchema = string.IsNullOrEmpty(xmlSchema) ? DefaultOutputSchema : new XmlSchemaDecorator(xmlSchema).GetXmlSchemaString();

            // The schema sets are pushed only when the configuration is a DtlControl; for any
            // other implementation only _outputSchema changes.
            if (_dtlConfiguration is Dtl.Config.Ui.Controls.DtlControl control)
            {
                // With no data source, or none chosen, the source set is built from an empty
                // string rather than from the selected source.
                var sourceSchema = dataSourceType == DataSourceTypeValues.NoDataSource || dataSourceType == DataSourceTypeValues.NoneSelected
                    ? string.Empty
                    : SourceDataControlController.GetSourceSchema(selectedSource);
                control.SourceSchemaSet = DtlHelper.GetSetFromString(sourceSchema);
                control.DestinationSchemaSet = DtlHelper.GetSetFromString(_outputSchema);
            }
        }

        public bool Save()
        {
            _stepEntry.Name = ConfigFormData.StepName;
            _stepEntry.Description = ConfigFormData.StepDescription;
            _stepEntry.SetField("StepFailOption", ConfigFormData.StepFailOptions);
            _stepEntry.SetField("TaskFailOption", ConfigFormData.TaskFailOptions);
            _stepEntry.SetField("OutputRawXML", ConfigFormData.OutputRawXML);
            _stepEntry.SetField("UseCustomOutputHeader", ConfigFormData.UseCustomOutputHeader);
            _stepEntry.SetField("CustomOutputHeader", ConfigFormData.CustomOutputHeader ?? string.Empty);
            // The transformation is stored as plain XML, so the compression flag is cleared with
            // it.
            _stepEntry.SetField("DtlConfig", _dtlConfiguration.Transformation.ToXml());
            _stepEntry.SetField("IsDtlConfigCompressed", false);
            _stepEntry.SetField("OutputSchema", string.IsNullOrEmpty(_outputSchema) ? DefaultOutputSchema : _outputSchema);
            // Returns true in every case.
            return true;
        }
    }
}
