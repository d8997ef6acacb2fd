/*
 * Provides the connector's global configuration window on top of the integration SDK base form.
 * Adding or editing a connection opens a modal GlobalConnectionForm, seeded with the connection's
 * XML and the shared metadata cache, and copies the edited XML back only when the dialog returns
 * OK. Schema refresh is delegated to a RollbaseRequestProcessor, and both the title-bar help
 * button and the help key open the same help page.
 */
using Allador.IntegrationTools.RBACConnector;
using Allador.IntegrationTools.RBACConnector.ITSDKHandling;
using Allador.IntegrationTools.RBACConnector.Metadata;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using RALVANO.IntegrationToolSDK;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;
using System.Xml;
using Allador.IntegrationTools.RBACConnector.Helpers;

namespace Tool
{
    /// <summary>
    /// Implementation of the Global Configuration UI for the connector.  The display of GridView is entirely managed by the Connector
    /// only configuration of an individual connection object triggers an event.
    /// </summary>
    public class GlobalForm : RALVANO.IntegrationToolSDK.ConnectorGlobalForm
    {
        /// <summary>
        /// Handed to each connection dialog, so callers should assign MetadataCache before any add
        /// or edit is triggered.
        /// </summary>
        private MetadataCache _metadataCache;
        public GlobalForm()
        {
            InitializeComponent();
            Icon = Allador.IntegrationTools.RBACConnector.General.ap16;
            this.Text = "Applications Platform Connector - Global Configuration";
        }

        protected override bool OnAddConnection(ConnectionProperties connectionProperties)
        {
            GlobalConnectionForm gcf = new GlobalConnectionForm();
            gcf.XmlProperties = connectionProperties.Data;
            gcf.FormMode = FormMode.NewConnection;
            gcf.MetadataCache = _metadataCache;

            // Any result other than OK, including closing the window, returns false and leaves
            // connectionProperties.Data untouched.
            if (gcf.ShowDialog() != DialogResult.OK)
            {
                //Cancel the connection
                return false;
            }

            //Set the Xml Of the connection
            connectionProperties.Data = gcf.XmlProperties;

            return true;
        }

        protected override bool OnEditConnection(ConnectionProperties connectionProperties)
        {
            GlobalConnectionForm gcf = new GlobalConnectionForm();
            gcf.XmlProperties = connectionProperties.Data;
            gcf.FormMode = FormMode.EditConnection;
            gcf.MetadataCache = _metadataCache;

            if (gcf.ShowDialog() != DialogResult.OK)
            {
                //Cancel the connection
                return false;
            }

            //Set the Xml Of the connection
            connectionProperties.Data = gcf.XmlProperties;
            // Only the edit path passes the dialog's refresh choice back to the SDK; new
            // connections never set it.
            connectionProperties.RefreshSchemas = gcf.RefreshOperations;

            return true;
        }

        protected override void ConnectionCleanup(ConnectionProperties connectionProperties)
        {
        }

        protected override XmlDocument RefreshObjectSchemas(ConnectionProperties connectionProperties)
        {
            // A new processor is created on every call, so no state is kept between refreshes.
            RollbaseRequestProcessor requestProcessor = new RollbaseRequestProcessor();

            return requestProcessor.RefreshObjectSchemas(connectionProperties);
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

        private void GlobalForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            DoHelpLaunch();
        }

        private void GlobalForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            DoHelpLaunch();
        }

        private void DoHelpLaunch()
        {
            HelpUtilities.OpenHelp(General.HelpURL);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Sets the window's size and wires both help events to DoHelpLaunch.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GlobalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(592, 366);
            this.Name = "GlobalForm";
            this.Text = "Global Configuration";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.GlobalForm_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.GlobalForm_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
    }
}
