/*
 * Configuration dialog for a connector step that adds a return-mode radio group to the SDK's base
 * form and persists the fetched operation schemas. GetOperationSchema asks the request processor
 * for a schema and remembers the latest input and output schema text. SaveData writes those
 * schemas, plus the selected return mode, into the step settings before the base save, and
 * LoadData restores the radio choice after the base load. StepSettings must be assigned through
 * this class's property, because that setter is what captures the store that both SaveData and
 * LoadData read.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using RALVANO.IntegrationToolSDK;
using Allador.IntegrationTools.RBACConnector.ITSDKHandling;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.Metadata;
using Allador.IntegrationTools.RBACConnector.Enums;
using Allador.IntegrationTools.RBACConnector;

namespace Tool
{
    public partial class ConfigForm : ConnectorConfigForm
    {
        /// <summary>
        /// Passed by ref to the processor, which may assign it, so one connection is reused across
        /// schema requests.
        /// </summary>
        RollbaseConnection _rollbaseConnection;
        /// <summary>
        /// Null until the MetadataCache property is set; handed to the processor as is.
        /// </summary>
        MetadataCache _metadataCache = null;

        string _outputSchemaContents;
        string _inputSchemaContents;

        RALVANO.StrongTypes.IStoreEntry _stepSettings = null;

        public ConfigForm()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so this title replaces the designer's "Step
            // Configuration".
            this.Icon = General.ap16;
            this.Text = "Applications Platform Connector";
        }

        protected override XmlSchema GetOperationSchema(ConnectionProperties connectionProperties, string objectName, string operationName, bool outputSchema)
        {
            RollbaseRequestProcessor processor = new RollbaseRequestProcessor();

            // Names arrive with "_x24_" in place of "$", and the processor is given the "$" form.
            // Every occurrence of that form in the resulting XML is swapped back, for example
            // "a$b" becomes "a_x24_b", so the schema uses the caller's name.
            string unescapedName = objectName.Replace("_x24_", "$");

            XmlDocument document = processor.GetOperationSchema(_metadataCache, ref _rollbaseConnection, connectionProperties, unescapedName, operationName, outputSchema);

            // Only the last schema fetched in each direction is kept, and SaveData writes whatever
            // is here.
            if (outputSchema)
            {
                _outputSchemaContents = document.OuterXml.Replace(unescapedName, objectName);
            }
            else
            {
                _inputSchemaContents = document.OuterXml.Replace(unescapedName, objectName);
            }

            return XmlUtils.XmlSchemaFromString(document.OuterXml.Replace(unescapedName, objectName));
        }

        protected override bool SaveData()
        {
            try
            {
                // Null means no schema of that kind was fetched this session, so the stored field
                // is left untouched.
                if (_inputSchemaContents != null)
                {
                    _stepSettings.SetField("InputSchema", _inputSchemaContents);
                }

                if (_outputSchemaContents != null)
                {
                    _stepSettings.SetField("OutputSchema", _outputSchemaContents);
                }
                
                _stepSettings.SetField("IdsReturnMode", (int)getReturnModeValue());

                return base.SaveData();
            }
            catch (Exception ex)
            {
                // Any failure, including one from the base save, is shown and reported as false
                // instead of propagating.
                MessageBox.Show(ex.Message, "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return false;
        }

        protected override void LoadData()
        {
            base.LoadData();
            // Used when the settings have no IdsReturnMode field; setReturnModeValue also maps any
            // unmatched value to Only ID.
            int mode = 1;
            try
            {
                mode = (int)_stepSettings.GetField("IdsReturnMode");
            }
            catch (RALVANO.StrongTypes.FieldNotFoundException) { }

            setReturnModeValue(mode);
        }

        public new RALVANO.StrongTypes.IStoreEntry StepSettings
        {
            get
            {
                return base.StepSettings;
            }
            set
            {
                _stepSettings = value;
                base.StepSettings = value;
            }
        }

        public MetadataCache MetadataCache
        {
            get
            {
                return _metadataCache;
            }
            set
            {
                _metadataCache = value;
            }
        }

        /// <summary>
        /// Both is stored as Ids | Names, the same combined value setReturnModeValue matches, so
        /// save and load round-trip.
        /// </summary>
        private ReturnMode getReturnModeValue()
        {
            if (rbModeId.Checked)
            {
                return ReturnMode.Ids;
            }
            else if (rbModeName.Checked)
            {
                return ReturnMode.Names;
            }
            else if (rbModeBoth.Checked)
            {
                return ReturnMode.Ids | ReturnMode.Names;
            }
            else
            {
                return ReturnMode.Ids;
            }
        }

        private void setReturnModeValue(int option)
        {
            switch (option)
            {
                case (int)ReturnMode.Ids:
                    rbModeId.Checked = true;
                    break;

                case (int)ReturnMode.Names:
                    rbModeName.Checked = true;
                    break;

                case (int)(ReturnMode.Ids | ReturnMode.Names):
                    rbModeBoth.Checked = true;
                    break;

                default:
                    rbModeId.Checked = true;
                    break;
            }
        }

        private void ConfigForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DoHelpLaunch();
        }

        private void ConfigForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            DoHelpLaunch();
        }

        private void DoHelpLaunch()
        {
            HelpUtilities.OpenHelp(General.HelpURL);
        }

    }
}
