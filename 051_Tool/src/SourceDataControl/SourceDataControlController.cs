/*
 * Loads a step's data-source settings from its stored config, keeps them in a
 * SourceDataControlData shared with the control, and writes them back in Save. The outputs that
 * can be offered are gathered from the task's mappable objects when the controller is constructed.
 * After every change of source, SourceChanged builds an example XML from the source schema, only
 * to find out whether that schema holds a type whose structure is unknown. Warnings from loading
 * are held until the first OnWarning handler is added.
 */
using System;
using System.Collections.Generic;
using RALVANO.StrongTypes;
using Tool.Exceptions;
using Tool.Shared;
using Tool.Shared.Classes;
using Tool.Shared.Enums;
using Tool.Shared.Helpers;
using Tool.Shared.Localization;

namespace Tool.SourceDataControl
{
    /// <summary>
    /// Reads and saves the step's data source: the DataSourceType, SourceVariable,
    /// SelectedDataSource and InputSchema fields and the "InputData" entry of the object map.
    /// The step outputs offered are the task's recordsets and XML data outputs.
    /// </summary>
    public class SourceDataControlController
    {
        /// <summary>
        /// Used to pick the XML data outputs out of the task's parameters.
        /// </summary>
        public static readonly Guid XmlDataTypeId = new Guid("A9777EF8-B96B-4536-A292-6BFE6F60492B");

        private readonly SourceDataControlData _data;
        private readonly IStoreEntry _stepConfig;
        private readonly IObjectMap _objectMap;
        /// <summary>
        /// Recordsets come first and XML outputs after them; this order is the combo's order and
        /// decides which output is the default.
        /// </summary>
        private readonly List<IMappableObject> _availableStepOutputs = new List<IMappableObject>();
        /// <summary>
        /// Filled only while loading, before any handler can be added.
        /// </summary>
        private readonly List<WarningEventArgs> _pendingWarnings = new List<WarningEventArgs>();
        private EventHandler<WarningEventArgs> _onWarning;
        private bool _schemaContainsAnyType;

        public SourceDataControlController(SourceDataControlData data, IStoreEntry stepConfig, IStoreEntry globalConfig, IMappableObjects mappableObjects, IObjectMap objectMap)
        {
            _data = data;
            _stepConfig = stepConfig;
            _objectMap = objectMap;

            if (mappableObjects != null)
            {
                // A null result from the mappable objects is treated as an empty list.
                _availableStepOutputs.AddRange(mappableObjects.GetObjects(ObjectType.Recordset) ?? new List<IMappableObject>());
                _availableStepOutputs.AddRange(mappableObjects.GetObjects(ObjectType.Parameter, XmlDataTypeId) ?? new List<IMappableObject>());
            }

            // Loading runs inside the constructor, so any warning it raises has to wait for a
            // handler.
            Load();
        }

        /// <summary>
        /// Warnings raised while the settings were read reach a handler as soon as it is added.
        /// </summary>
        public event EventHandler<WarningEventArgs> OnWarning
        {
            add
            {
                _onWarning += value;
                foreach (var warning in _pendingWarnings)
                {
                    // Only the first handler added receives the queued warnings, because the queue
                    // is cleared right after.
                    value(this, warning);
                }

                _pendingWarnings.Clear();
            }
            remove { _onWarning -= value; }
        }

        public SourceDataControl Control { get; set; }

        public SourceDataControlData SourceControlData => _data;

        public IList<IMappableObject> AvailableStepOutputs => _availableStepOutputs;

        public DataSourceTypeValues DataSourceType
        {
            get { return _data.DataSourceType; }
            set { _data.DataSourceType = value; }
        }

        public IMappableObject SelectedStepSource
        {
            get { return _data.SelectedStepSource; }
            set { _data.SelectedStepSource = value; }
        }

        public SchemaConfig SchemaConfig
        {
            get { return _data.SchemaConfig; }
            set { _data.SchemaConfig = value; }
        }

        public string SourceVariable
        {
            get { return _data.SourceVariable; }
            // Null is stored as an empty string.
            set { _data.SourceVariable = value ?? string.Empty; }
        }

        /// <summary>
        /// The object the input comes from: the step output, the predefined schema or nothing.
        /// </summary>
        public object SelectedSource
        {
            get
            {
                // NoDataSource and NoneSelected both give null, so GetSourceSchema returns an
                // empty string for them.
                switch (_data.DataSourceType)
                {
                    case DataSourceTypeValues.TaskStepSource:
                        return _data.SelectedStepSource;
                    case DataSourceTypeValues.CustomSchemaSource:
                        return _data.SchemaConfig;
                    default:
                        return null;
                }
            }
        }

        public bool NoSourceChecked
        {
            get { return _data.DataSourceType == DataSourceTypeValues.NoDataSource; }
            set
            {
                // Setting false changes nothing.
                if (value)
                {
                    _data.DataSourceType = DataSourceTypeValues.NoDataSource;
                    SourceChanged();
                }
            }
        }

        /// <summary>
        /// Whether the schema of the current source holds a type whose structure is unknown.
        /// </summary>
        public bool SchemaContainsAnyType => _schemaContainsAnyType;

        /// <summary>
        /// Whether the source read or chosen last brought such a schema.
        /// </summary>
        public bool AnyTypesDetectedOnNewSchema { get; private set; }

        /// <summary>
        /// Recomputes what depends on the source; called after every change of it.
        /// </summary>
        public void SourceChanged()
        {
            // Cleared first, so a schema without an unknown type, no schema, or any other failure
            // leaves the flag false.
            _schemaContainsAnyType = false;
            try
            {
                var schema = GetSourceSchema();
                if (!string.IsNullOrEmpty(schema))
                {
                    // The example XML is thrown away; only an AnyTypeErrorException raised while
                    // building it matters.
                    new SchemaUtils().CreateExampleXML(DtlHelper.GetSchemaFromString(schema));
                }
            }
            catch (AnyTypeErrorException)
            {
                _schemaContainsAnyType = true;
            }
            catch (Exception)
            {
            }

            // After each call, both properties hold the same value.
            AnyTypesDetectedOnNewSchema = _schemaContainsAnyType;
        }

        /// <summary>
        /// The schema of the selected source: the recordset's columns as rows, the schema of an
        /// XML output, or the predefined schema; empty without a source.
        /// </summary>
        public string GetSourceSchema()
        {
            return GetSourceSchema(SelectedSource);
        }

        public static string GetSourceSchema(object selectedSource)
        {
            // A predefined schema is checked first, and step outputs are handled only below.
            if (selectedSource is SchemaConfig schemaConfig)
            {
                return new SchemaFormatter(schemaConfig).GetFormattedSchemaString();
            }

            if (selectedSource is IMappableObject mappableObject && mappableObject.ObjectConfig != null)
            {
                if (mappableObject.Type == ObjectType.Recordset)
                {
                    // For a recordset, ObjectConfig is cast to its column information, and a
                    // schema is built from the columns.
                    return DtlHelper.GetRecordsetSchema(((IRecordsetInformation)mappableObject.ObjectConfig).ColumnSchema);
                }

                var information = (mappableObject as IObjectInformationAccessor)?.CustomObjectInformation;
                if (information != null)
                {
                    return SchemaUtils.GetParameterSchema(information, mappableObject.ParameterName);
                }
            }

            // Also the result when the source is null, has no config, or is neither a recordset
            // nor carries custom information.
            return string.Empty;
        }

        public void GetSelectedSources(IObjectMap selectedSources)
        {
            // The map is emptied first, so any source other than a selected step output leaves it
            // with no "InputData" entry.
            selectedSources.Clear();
            if (_data.DataSourceType == DataSourceTypeValues.TaskStepSource && _data.SelectedStepSource != null)
            {
                selectedSources.Add("InputData", _data.SelectedStepSource);
            }
        }

        private void Load()
        {
            try
            {
                // A missing field or a value of another type gives NoneSelected, which leaves
                // every radio unchecked.
                _data.DataSourceType = (DataSourceTypeValues)_stepConfig.GetField("DataSourceType");
            }
            catch (Exception)
            {
                _data.DataSourceType = DataSourceTypeValues.NoneSelected;
            }

            try
            {
                // When the variable field throws, the schema config below is not read and stays as
                // it was.
                _data.SourceVariable = _stepConfig.GetField("SourceVariable") as string ?? string.Empty;
                // A stored value that is not a SchemaConfig gives null.
                _data.SchemaConfig = _stepConfig.GetField("SelectedDataSource") as SchemaConfig;
            }
            catch (Exception)
            {
            }

            if (_data.DataSourceType == DataSourceTypeValues.TaskStepSource && _objectMap != null)
            {
                var stored = _objectMap.Item("InputData");
                // The stored object is replaced by the equal instance from the outputs list so the
                // combo can select it; when no equal instance exists, the stored object is kept,
                // and FillControl adds it to the list.
                _data.SelectedStepSource = _availableStepOutputs.Find(o => Equals(o, stored)) ?? stored;
            }

            try
            {
                // SourceChanged catches its own errors, so this catch covers anything thrown
                // outside them; such an error becomes a queued warning.
                SourceChanged();
            }
            catch (Exception ex)
            {
                _pendingWarnings.Add(new WarningEventArgs(DttLanguageProvider.GetString(38u, 53u, "<Transform Data>"), ex.Message));
            }
        }

        public bool Save()
        {
            _stepConfig.SetField("DataSourceType", _data.DataSourceType);
            // The variable and the schema config are kept only for a predefined schema and cleared
            // for every other source type.
            _stepConfig.SetField("SourceVariable", _data.DataSourceType == DataSourceTypeValues.CustomSchemaSource ? _data.SourceVariable : string.Empty);
            _stepConfig.SetField("SelectedDataSource", _data.DataSourceType == DataSourceTypeValues.CustomSchemaSource ? _data.SchemaConfig : null);
            // Computed from the source current at save time, so it is empty when there is no
            // source.
            _stepConfig.SetField("InputSchema", GetSourceSchema());

            if (_objectMap != null)
            {
                GetSelectedSources(_objectMap);
                _stepConfig.SetObjectMapField(_objectMap);
            }

            // Save always reports success.
            return true;
        }
    }
}
