using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using RALVANO.IntegrationToolSDK;
using RALVANO.IntegrationToolSDKExceptions;
using RALVANO.StrongTypes;

namespace Tool
{
	public class TaskInfo
	{
		public TaskItemWrapper Wrapper;
		public string RootFolderName;
	}

	public class TasksInfo
	{
		public TasksInfo(){  }
		public string RootName;
		public List<TaskItemWrapper> List;
	}
	
	public class TaskRequestProcessor
	{
		/// <summary>
		/// Both members go straight through to OperationDescriptor with the given connection
		/// properties; any exception from that call reaches the caller.
		/// </summary>
		public XmlDocument RefreshObjectSchemas(ConnectionProperties connectionProperties)
        {
			return OperationDescriptor.GetAvailableObjectsXml(connectionProperties);
		}

		/// <summary>
		/// outputSchema selects which of the operation's schemas is fetched, and only its XML
		/// schema document is returned.
		/// </summary>
		public XmlDocument GetOperationSchema(ConnectionProperties connectionProperties, string objectName, string operationName, bool outputSchema)
        {
			return OperationDescriptor.GetSchemaObjectForOperation(connectionProperties, objectName, operationName, outputSchema).XmlSchemaDocument;
		}
	}

	public class TCXMLData2 : TCXMLData
	{
		private string _xmlSchema;
		private string _inputXmlSchema;

		static private bool IsOldSchemaRequested(string fieldName)
        {
			return (fieldName == "XSD Schema" || fieldName == "XSD_Schema_Response");
        }

		static public object GetConfigFieldWithoutOldSchemas(string propertyName, string fieldName, IStoreEntry stepEntry)
        {
            // we want to avoid reading old XSDs, because this is very slow.
            if (IsOldSchemaRequested(fieldName))
            {
                // Redirects the two legacy schema field names to the per-property field, so
                // "OutputData" reads "XSD_Schema_OutputData" and "ErrorData" reads
                // "XSD_Schema_ErrorData". Any other field name passes through unchanged.
                fieldName = "XSD_Schema_" + propertyName;
            }
                
            return GetConfigField(fieldName, stepEntry);
        }

		/// <summary>
		/// Read-only view of the base class output XML; this is the value behind the exposed
		/// "XmlString" property.
		/// </summary>
		public string XmlString
        {
			get
            {
				return base.OutputXML;
            }
        }

		public string XmlSchema
        {
			get
            {
				return _xmlSchema;
			} 
			set
            {
				_xmlSchema = value;
            }
        }

		public string InputXmlSchema
		{
			get
			{
				return _inputXmlSchema;
			}
			set
			{
				_inputXmlSchema = value;
			}
		}
	}

	class ToolConfig : IToolConfig, ICustomObjectInformationMulti, IBPAToolConfig
	{
		private IStoreEntry			_stepEntry;
		private IStoreEntry			_globalSettings;
		
		private		ConfigForm		_configForm = null;

		/// <summary>
		/// The step entry and the global settings are kept for later editors and for the config
		/// field lookups, which all read _stepEntry.
		/// </summary>
		public void SetStoreEntries(IStoreEntry stepEntry, IStoreEntry globalSettings)
		{
			// field maps are available only in steps
			_stepEntry = stepEntry;

			_globalSettings = globalSettings;
		}

		public void GetIcon(IconType iconType, ref System.Drawing.Icon toolIcon)
		{
			// An icon size not listed leaves toolIcon as the caller passed it.
			switch (iconType)
			{
				case IconType.Size16x16Bit32:    //Small Icon
					toolIcon = General.toolinstance16_32;
					break;
				case IconType.Size24x24Bit32:    //Medium Icon
					toolIcon = General.toolinstance24_32;
					break;
				case IconType.Size32x32Bit32:    //Large Icon
					toolIcon = General.toolinstance32_32;
					break;
				case IconType.Size48x48Bit32:    //Extra Large Icon
					toolIcon = General.toolinstance48_32;
					break;
			}
		}

		public void GetOutputs(IExposedObjectsList objectsList, IExposedPropertiesList propertiesList)
		{
			// Add the output objects and properties
			RALVANO.IntegrationToolSDK.TCXMLData.AddXMLOutputObjects(objectsList);
			propertiesList.AddProperty("InputXmlSchema");
			propertiesList.AddProperty("ResponseXmlString");
		}

		public void InitMemory(IToolMemoryConfig toolMemoryConfig)
		{
			// the tool does not support memory;
			// it's stateless, except that there's global settings
			toolMemoryConfig.MemorySupport=false;
		}

		public void ShowStepEditor(System.Windows.Forms.IWin32Window parentWnd, bool newStep, IToolUtilities toolUtilities, IMappableObjects mappableObjects, IToolMemoryConfig toolMemoryConfig, ref IntPtr newWindowHandle)
		{
			// Dispose of any previous form instances that are still active
			if (_configForm != null)
			{
				_configForm.Dispose();
			}
			_configForm = new ConfigForm();

			_configForm.IsNewStep = newStep;
			_configForm.StepSettings = _stepEntry;
			_configForm.GlobalSettings = _globalSettings;
			_configForm.ToolUtilities = toolUtilities;
			_configForm.MappableObjects = mappableObjects;   // field map support
			_configForm.ToolMemoryConfig = toolMemoryConfig; // memory support
			_configForm.EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER"; // encryptor key
			// This needs SetStoreEntries to have run first, because a null step entry throws here.
			_configForm.ObjectMap = _stepEntry.GetObjectMapField();

			// Open the step editor
			_configForm.Show(parentWnd);

			// Set the window handle for the form.
			// This MUST be done after the form has been opened (by calling
			// Show), otherwise the handle will not be valid yet.
			newWindowHandle = _configForm.Handle;
		}

		public void NotifyEntrySaved(IStoreEntry stepEntry)
		{
			// nothing to do here for this
		}

		public void GetSelectedSources(IObjectMap selectedSources)
		{
			// Get the source properties the user selected from the wizard
			if (_configForm != null)
			{
				_configForm.GetSelectedSources(selectedSources);
			}
		}

		public object GetConfigField(string fieldName)
		{
			return RALVANO.IntegrationToolSDK.TCXMLData.GetConfigField(fieldName, _stepEntry);
		}

		public Guid TypeId => RALVANO.IntegrationToolSDK.TCXMLData.CustomObjectInformationTypeId;

		public string TypeName => RALVANO.IntegrationToolSDK.TCXMLData.CustomObjectInformationTypeName;

		object ICustomObjectInformationMulti.GetCustomObjectConfigField(string propertyName, string fieldName)
		{
			// Only "OutputData" and "ErrorData" are custom objects here; any other property name
			// throws, so a new exposed object must be added to all three
			// ICustomObjectInformationMulti members together.
			if (propertyName == "OutputData" || propertyName == "ErrorData")
			{
				return TCXMLData2.GetConfigFieldWithoutOldSchemas(propertyName, fieldName, _stepEntry);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		CustomObjectInformation ICustomObjectInformationMulti.GetCustomObjectInformation(string propertyName)
		{
			if (propertyName == "OutputData" || propertyName == "ErrorData")
			{
				return new CustomObjectInformation(RALVANO.IntegrationToolSDK.TCXMLData.CustomObjectInformationTypeName, RALVANO.IntegrationToolSDK.TCXMLData.CustomObjectInformationTypeId);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		void ICustomObjectInformationMulti.GetCustomObjectPropertiesList(string propertyName, IExposedPropertiesList propertiesList)
		{
			// Unlike the two members above, an unknown property name adds nothing here instead of
			// throwing.
			if (propertyName == "OutputData" || propertyName == "ErrorData")
			{
				propertiesList.AddProperty("XmlString");
				// this is a non-optimal "workaround" for runtime: if we don't output this prop, the "original" MAP is opened when you launch the cusror over the "current value" box
				// but if we do output this prop, the MAP is always "null" for it (which is the best fit).
				// but then we need to handle the NULL to the rescue at runtime...
				propertiesList.AddProperty("XmlSchema");
			}
		}

        public string GetBPAVectorIcon(IconType Type)
        {
            return General.VIconTool;
        }
    }

	[Guid("16579287-169C-4D83-8D3F-1B91AE573826")]
	class ToolGlobal : IToolGlobal, ILicenseInformation, IToolGlobalStepAccess, IBPAToolGlobal
	{
		private IStepEntryAccessor _stepEntryAccessor;
		public void GetIcon(IconType iconType, ref System.Drawing.Icon ToolIcon)
		{
			// Only the small and large global icons are supplied; other sizes leave ToolIcon
			// unchanged.
			switch (iconType)
			{
				case IconType.Size16x16Bit32:    //Small Icon
					ToolIcon = General.toolglobal16_32;
					break;
				case IconType.Size32x32Bit32:    //Large Icon
					ToolIcon = General.toolglobal32_32;
					break;
			}
		}

		public void GetToolCategoryInfo(ref string toolCategory, ref int categoryPosition)
		{
			toolCategory = "Execute";
			categoryPosition = 700;
		}

		public void GetToolCategoryIcon(IconType iconType, ref System.Drawing.Icon ToolIcon)
		{
			// No category icon is supplied for any size, so ToolIcon is never assigned here.
			switch (iconType)
			{
				case IconType.Size16x16Bit32:    //Small Icon
					break;
			};
		}

		public int GetToolPosition()
		{
			return 240;
		}

		public void ShowGlobalSettingsEditor(IStoreEntry globalSettings, IToolUtilities toolUtilities)
		{
			// Create the form and hand off the global settings.
			GlobalForm frmConfig= new GlobalForm();
			frmConfig.GlobalSettings = globalSettings;
            frmConfig.EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
			frmConfig.ShowDialog();

			// The entry is saved after the dialog closes whatever its result, since ShowDialog's
			// return value is not checked.
			globalSettings.SaveEntry();
		}

		public string GetLicenseDetails(bool shortVersion, LicenseKeyUserInformation licenseKeyInformation)
		{
			// The shortVersion flag and the key information are not read; the same text is always
			// returned.
			string returnString="";

				returnString= "Registered Tool";
		
			return returnString;
		}

		public string GetLicenseKeyTypeCode()
		{
			return "7cfb9a0e21a6382d";
		}

		public void SetStepEntryAccessor(IStepEntryAccessor stepEntryAccessor)
		{
			_stepEntryAccessor = stepEntryAccessor;
		}

        public string GetBPAVectorIcon(IconType Type)
        {
            return General.VIconTool;
        }
        /// <summary>
        /// Calling this always throws.
        /// </summary>
        public string GetCategoryIcon(string category)
        {
            throw new NotImplementedException();
        }
    }
}
