using System;
using System.Windows.Forms;

using RALVANO.IntegrationToolSDK;

namespace Tool
{
    public partial class GlobalForm : ConnectorGlobalForm
    {
        /// <summary>
        /// The dialog itself has no setup beyond the designer; connections are added and edited
        /// through GlobalConnectionForm.
        /// </summary>
        public GlobalForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the user wants to add a connection.
        /// </summary>
        /// <param name="connectionProperties">The empty set of connection properties</param>
        /// <returns>true if the data should be saved, false otherwise.</returns>
        protected override bool OnAddConnection(ConnectionProperties connectionProperties)
        {
            // A new dialog is created on every call, so nothing typed in an earlier add or edit
            // carries over.
            GlobalConnectionForm form = new GlobalConnectionForm();

            form.XmlProperties = connectionProperties.Data;
            form.FormMode = FormMode.NewConnection;
            
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Data is replaced only when the user confirms with OK; on Cancel the properties
                // stay as they were and false tells the caller not to save.
                connectionProperties.Data = form.XmlProperties;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when the user wants to edit an existing connection.
        /// </summary>
        /// <param name="connectionProperties">The already populated set of connection properties</param>
        /// <returns>true if the data should be saved, false otherwise.</returns>
        protected override bool OnEditConnection(ConnectionProperties connectionProperties)
        {
            GlobalConnectionForm form = new GlobalConnectionForm();

            form.XmlProperties = connectionProperties.Data;
            form.FormMode = FormMode.EditConnection;

            if (form.ShowDialog() == DialogResult.OK)
            {
                connectionProperties.Data = form.XmlProperties;
                // Only an edit passes back whether the object schemas should be rebuilt; a new
                // connection sets no such flag.
                connectionProperties.RefreshSchemas = form.RefreshOperations;


                return true;
            }

            return false;
        }

        protected override void ConnectionCleanup(ConnectionProperties connectionProperties)
        {
        }

        protected override System.Xml.XmlDocument RefreshObjectSchemas(ConnectionProperties connectionProperties)
        {
            TaskRequestProcessor processor = new TaskRequestProcessor();
            // A new TaskRequestProcessor is created for each refresh; no state is kept between
            // calls.
            return processor.RefreshObjectSchemas(connectionProperties);
        }

        private void GlobalForm_Load(object sender, EventArgs e)
        {

        }

        private void GlobalForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpUtilities.OpenHelp(General.HelpURL);
            // Marking the event handled stops it from being passed on to the parent control.
            hlpevent.Handled = true;
        }
    }
}
