/*
 * Two Integration Tool SDK plug-in classes for the applications platform connector. ToolConfig
 * holds the step entry and global settings handed to it by SetStoreEntries, builds a fresh
 * ConfigForm on each ShowStepEditor call, and forwards source selection to the form that is
 * currently open. It also describes three XML outputs (OutputData, ErrorData and Response) and
 * their schema fields. ToolGlobal opens GlobalForm modally over the global settings and saves them
 * afterwards. Both classes pass the same EncryptionKey to their forms and give each form a
 * MetadataCache built over the global settings.
 */
using System;
using System.Runtime.InteropServices;
using Allador.IntegrationTools.RBACConnector;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.Metadata;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;

namespace Tool
{
    /// <summary>
    /// The step configuration of the applications platform connector, on the Integration Tool SDK
    /// as the other connector tools: the step editor (ConfigForm), the outputs (OutputData,
    /// ErrorData, Response as XmlData objects) and their schemas.
    /// </summary>
    [Guid("310D7999-EA28-4CC7-9AA3-910D0952297F")]
    class ToolConfig : IToolConfig, ICustomObjectInformationMulti
    {
        internal const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        private IStoreEntry _stepEntry;
        private IStoreEntry _globalSettings;
        private ConfigForm _configForm;

        /// <summary>
        /// The host must call this first: ShowStepEditor and the schema lookups dereference
        /// _stepEntry, and MetadataCache is built over _globalSettings.
        /// </summary>
        public void SetStoreEntries(IStoreEntry stepEntry, IStoreEntry globalSettings)
        {
            _stepEntry = stepEntry;
            _globalSettings = globalSettings;
        }

        public void GetIcon(IconType iconType, ref System.Drawing.Icon toolIcon)
        {
            // Icon types not listed leave toolIcon as the caller passed it.
            switch (iconType)
            {
                case IconType.Icon16:
                    toolIcon = General.ap16;
                    break;
                case IconType.Icon24:
                    toolIcon = General.ap24;
                    break;
                case IconType.Icon32:
                    toolIcon = General.ap32;
                    break;
                case IconType.Icon48:
                    toolIcon = General.ap48;
                    break;
            }
        }

        public void GetOutputs(IExposedObjectsList objectsList, IExposedPropertiesList propertiesList)
        {
            TCXMLData.AddXMLOutputObjects(objectsList, true);
            propertiesList.AddProperty("OutputXmlString");
            // Besides the XML objects, each output is also exposed as a plain string property.
            propertiesList.AddProperty("ErrorXmlString");
            propertiesList.AddProperty("ResponseXmlString");
        }

        public void InitMemory(IToolMemoryConfig toolMemoryConfig)
        {
            // The step keeps no state between runs.
            toolMemoryConfig.MemorySupport = false;
        }

        public void ShowStepEditor(System.Windows.Forms.IWin32Window parentWnd, bool newStep, IToolUtilities toolUtilities, IMappableObjects mappableObjects, IToolMemoryConfig toolMemoryConfig, ref IntPtr newWindowHandle)
        {
            // The previous editor is disposed, so at most one ConfigForm from this instance stays
            // alive, and GetSelectedSources reads from the newest one.
            if (_configForm != null)
            {
                _configForm.Dispose();
            }
            _configForm = new ConfigForm();
            _configForm.IsNewStep = newStep;
            _configForm.StepSettings = _stepEntry;
            _configForm.GlobalSettings = _globalSettings;
            _configForm.ToolUtilities = toolUtilities;
            _configForm.MappableObjects = mappableObjects;
            _configForm.ToolMemoryConfig = toolMemoryConfig;
            _configForm.EncryptionKey = EncryptionKey;
            _configForm.MetadataCache = new MetadataCache(_globalSettings);
            _configForm.ObjectMap = _stepEntry.GetObjectMapField();
            // Show is modeless; the host gets the window through the handle returned in
            // newWindowHandle.
            _configForm.Show(parentWnd);
            newWindowHandle = _configForm.Handle;
        }

        /// <summary>
        /// If the editor was never opened, selectedSources is left unchanged.
        /// </summary>
        public void GetSelectedSources(IObjectMap selectedSources)
        {
            if (_configForm != null)
            {
                _configForm.GetSelectedSources(selectedSources);
            }
        }

        /// <summary>
        /// Nothing happens on save; the form writes its settings into the store entries it was
        /// given.
        /// </summary>
        public void NotifyEntrySaved(IStoreEntry stepEntry)
        {
        }

        object ICustomObjectInformationMulti.GetCustomObjectConfigField(string propertyName, string fieldName)
        {
            // Any other property name falls through to NotImplementedException.
            if (propertyName == "OutputData" || propertyName == "ErrorData" || propertyName == "Response")
            {
                // The per-property schema ("XSD_Schema_OutputData", ...) is asked for under the
                // generic names too.
                if (fieldName == "XSD Schema")
                {
                    // The generic name is rewritten before the lookup: asking "OutputData" for
                    // "XSD Schema" reads "XSD_Schema_OutputData", and asking "Response" reads
                    // "XSD_Schema_Response". Every other field name is passed on unchanged.
                    fieldName = propertyName == "Response" ? "XSD_Schema_Response" : "XSD_Schema_" + propertyName;
                }
                return TCXMLData.GetConfigField(fieldName, _stepEntry);
            }
            throw new NotImplementedException();
        }

        CustomObjectInformation ICustomObjectInformationMulti.GetCustomObjectInformation(string propertyName)
        {
            if (propertyName == "OutputData" || propertyName == "ErrorData" || propertyName == "Response")
            {
                // The three outputs share one custom object type, the XML data type of TCXMLData.
                return new CustomObjectInformation(TCXMLData.CustomObjectInformationTypeName, TCXMLData.CustomObjectInformationTypeId);
            }
            throw new NotImplementedException();
        }

        void ICustomObjectInformationMulti.GetCustomObjectPropertiesList(string propertyName, IExposedPropertiesList propertiesList)
        {
            // Unknown property names add nothing here, whereas the other two
            // ICustomObjectInformationMulti methods throw for them.
            if (propertyName == "OutputData" || propertyName == "ErrorData" || propertyName == "Response")
            {
                propertiesList.AddProperty("XmlString");
                propertiesList.AddProperty("XmlSchema");
            }
        }
    }

    /// <summary>
    /// The global part of the applications platform connector: icons, category, and the global
    /// settings editor (connections). The tool's licence type code is not known, so it claims
    /// none.
    /// </summary>
    [Guid("EBF6EAF5-6FAD-43EE-BA79-65CF1024DF7E")]
    class ToolGlobal : IToolGlobal
    {
        public void GetIcon(IconType iconType, ref System.Drawing.Icon toolIcon)
        {
            switch (iconType)
            {
                case IconType.Icon16:
                    toolIcon = General.ib16;
                    break;
                case IconType.Icon24:
                    toolIcon = General.ib24;
                    break;
                case IconType.Icon32:
                    toolIcon = General.ib32;
                    break;
                case IconType.Icon48:
                    toolIcon = General.ib48;
                    break;
            }
        }

        /// <summary>
        /// Places the tool in the "Connectors" group at position 800; GetToolPosition orders it
        /// within that group.
        /// </summary>
        public void GetToolCategoryInfo(ref string toolCategory, ref int categoryPosition)
        {
            toolCategory = "Connectors";
            categoryPosition = 800;
        }

        /// <summary>
        /// No category icon is supplied; toolIcon stays as passed.
        /// </summary>
        public void GetToolCategoryIcon(IconType iconType, ref System.Drawing.Icon toolIcon)
        {
        }

        public int GetToolPosition()
        {
            return 100;
        }

        public void ShowGlobalSettingsEditor(IStoreEntry globalSettings, IToolUtilities toolUtilities)
        {
            GlobalForm form = new GlobalForm();
            form.GlobalSettings = globalSettings;
            form.EncryptionKey = ToolConfig.EncryptionKey;
            form.MetadataCache = new MetadataCache(globalSettings);
            // The dialog is modal, and the settings are saved afterwards whatever button closed
            // it.
            form.ShowDialog();
            globalSettings.SaveEntry();
        }
    }
}
