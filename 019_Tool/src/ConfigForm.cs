/*
 * Provides the connector configuration form built on the SDK's ConnectorConfigForm. Choosing a
 * connection in the combo box asks TaskRequestProcessor for that connection's object schemas,
 * builds a list of the tasks in the connection's folder through TaskContentHelper, and writes both
 * back onto the connection properties. COM and SDK errors are shown in a message box and clear the
 * supported objects. Operation schemas are also fetched through TaskRequestProcessor, and the last
 * input and output schema text is kept in two fields. Help requests from the tabs and from the
 * custom schema step open one shared help URL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using RALVANO.IntegrationToolSDK;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using System.Text.RegularExpressions;

namespace Tool
{
    /// <summary>
    /// This forms the Tool configuration form.
    /// </summary>
    public class ConfigForm : RALVANO.IntegrationToolSDK.ConnectorConfigForm
    {
        /// <summary>
        /// These codes are compared with COMException.ErrorCode in GetMessage. They are uint
        /// because their values are above int.MaxValue.
        /// </summary>
        public const uint USER_ALREADY_LOGGED_IN_ERROR_CODE = 2147750257;
        public const uint TC_SERVICE_NOT_AVAILABLE = 2147952461;
        public const uint LOGON_ATTEMPT_FAILED_ERROR_CODE = 2148074252;
        /// <summary>
        /// Holds the OuterXml of the most recent output schema returned by GetOperationSchema.
        /// </summary>
        private string  _outputSchemaContents;
        /// <summary>
        /// Holds the OuterXml of the most recent input schema returned by GetOperationSchema.
        /// </summary>
        private string  _inputSchemaContents;
        private System.ComponentModel.IContainer components;

        public ConfigForm()
        {
            InitializeComponent();
            // Every change of selection triggers a schema refresh and a task listing against the
            // server.
            this.cmbConnections.SelectedValueChanged += new EventHandler(CmbConnections_SelectedValueChanged);
            this.RefreshSchemaButtonVisible = true;
        }

        /// <summary>
        /// Handler for combo box connection list change event. This will refresh the schema displayed, based on the selected connection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbConnections_SelectedValueChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            RALVANO.IntegrationToolSDK.ConnectionProperties connProp = (RALVANO.IntegrationToolSDK.ConnectionProperties)this.cmbConnections.SelectedItem;
            // The server address and folder are read as plain fields, while the user name and
            // password are read through GetEncryptedField.
            string serverAddress = connProp.GetField("ServerAddress");
            string username = connProp.GetEncryptedField("Username");
            string password = connProp.GetEncryptedField("Password");
            string currentFolder = connProp.GetField("Folder");
            try
            {
                TaskRequestProcessor taskProcessor = new TaskRequestProcessor();
                // The schema is fetched before the task list, so if this call throws, the
                // "Processes" field is not updated.
                XmlDocument schema = taskProcessor.RefreshObjectSchemas(connProp);
                string proceesString = getCurrFolderTasks(serverAddress, username, password, currentFolder);
                // Stores the backslash-delimited id/path string built by getCurrFolderTasks. An
                // empty folder gives an empty string.
                connProp.SetField("Processes", proceesString);
                // Copies only the children of the returned document's root element into
                // SupportedObjects, not the root itself.
                connProp.SupportedObjects.InnerXml = schema.DocumentElement.InnerXml;
                
            }
            catch (COMException ex)
            {
                MessageBox.Show(GetMessage(ex), "Call Task Tool", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Clears the supported objects so that a schema from an earlier connection is not
                // left in place after a failed refresh.
                connProp.SupportedObjects.InnerXml = string.Empty;
            }
            catch (IntegrationToolException exception)
            {
                MessageBox.Show(exception.Message, "Call Task Tool", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                connProp.SupportedObjects.InnerXml = string.Empty;
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Get the detailed error message according to. error code
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static string GetMessage(COMException ex)
        {
            string message;
            // ErrorCode is an int, so it is cast to uint to match the constants, which do not fit
            // in int. Any unmatched code falls back to the exception's own message.
            switch ((uint)ex.ErrorCode)
            {
                case USER_ALREADY_LOGGED_IN_ERROR_CODE:
                    message = "Could not connect to the server using the selected connection as the specified user is already logged in.";
                    break;
                case TC_SERVICE_NOT_AVAILABLE:
                    message = "Could not connect to the server using the selected connection.";
                    break;
                case LOGON_ATTEMPT_FAILED_ERROR_CODE:
                    message = "The logon attempt failed. Please confirm that the details specified in the Connection are correct.";
                    break;
                default:
                    message = ex.Message;
                    break;
            }
            return message;

        }

        /// <summary>
        /// This method retrieves the tasks available in the given folder and returns them
        /// concatenated, each as task id and task name followed by a backslash.
        /// </summary>
        /// <param name="serverAddress"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="currentFolder"></param>
        /// <returns></returns>
        private string getCurrFolderTasks(string serverAddress, string username, string password, string currentFolder)
        {
            StringBuilder sb = new StringBuilder();
            // The using block disposes the helper after the listing, and each wrapper is also
            // disposed inside the loop.
            using (TaskContentHelper tc = new TaskContentHelper(serverAddress, username, password, currentFolder, string.Empty))
            {
                List<TaskItemWrapper> taskList = tc.RetrieveAllTaskEntities();
                foreach (TaskItemWrapper taskItemW in taskList)
                {
                    // Removes the current folder from the start of the task's folder, then appends
                    // the task name. The folder is escaped, so its characters match literally. For
                    // example, folder "Root\Sub\" with current folder "Root\" and name "T1" gives
                    // "Sub\T1".
                    string rootfolded = string.Format("{0}{1}", Regex.Replace(taskItemW.Folder, "^" + Regex.Escape(currentFolder), string.Empty), taskItemW.TaskName);
                    // Produces "id\path\". For example, task id 7 and "Sub\T1" give "7\Sub\T1\".
                    // Entries are concatenated with no separator beyond the trailing backslash.
                    string taskPattern = string.Format("{0}\\{1}\\", taskItemW.TaskItem.TaskID.ToString(), rootfolded);
                    // The wrapper is disposed once its id, folder and name have been read.
                    taskItemW.Dispose();
                    sb.Append(taskPattern);
                }
                taskList.Clear();
            }
            return sb.ToString();
        }

        /// <summary>
        /// This method returns the operation schema based on the connection properties, object and operation name
        /// supplied in the connection properties.
        /// </summary>
        /// <param name="connectionProperties"></param>
        /// <param name="objectName"></param>
        /// <param name="operationName"></param>
        /// <param name="outputSchema"></param>
        /// <returns></returns>
        protected override XmlSchema GetOperationSchema(RALVANO.IntegrationToolSDK.ConnectionProperties connectionProperties, string objectName, string operationName, bool outputSchema)
        {
            TaskRequestProcessor taskProcessor = new TaskRequestProcessor();
            XmlDocument schemaDoc = null;

            try
            {
                // The flag decides whether the processor returns the output or the input schema,
                // and it also selects the field that receives the text below.
                schemaDoc = taskProcessor.GetOperationSchema(connectionProperties, objectName, operationName, outputSchema);
                if (outputSchema)
                {
                    _outputSchemaContents = schemaDoc.OuterXml;
                }
                else
                {
                    _inputSchemaContents = schemaDoc.OuterXml;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reparses the document's XML into an XmlSchema via XmlUtils rather than returning the
            // XmlDocument.
            return XmlUtils.XmlSchemaFromString(schemaDoc.OuterXml);
        }

        /// <summary>
        /// Get object schema
        /// </summary>
        /// <param name="connectionProperties"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        protected override XmlSchema GetObjectSchema(RALVANO.IntegrationToolSDK.ConnectionProperties connectionProperties, string objectName)
        {
            return base.GetObjectSchema(connectionProperties, objectName);
        }


        private void ConfigForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handler to pop up the appropriate help topic when the help control is clicked while one of the tabs is selected.
        /// </summary>
        private void configTabControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Each of the four tabs opens the same General.HelpURL and marks the event handled.
            // Any other selected tab leaves the event unhandled.
            if (this.configTabControl.SelectedTab == this.generalTab)
            {
                HelpUtilities.OpenHelp(General.HelpURL);
                hlpevent.Handled = true;
            }
            else if (this.configTabControl.SelectedTab == this.connectionTab)
            {
                HelpUtilities.OpenHelp(General.HelpURL);
                hlpevent.Handled = true;
            }
            else if (this.configTabControl.SelectedTab == this.mappingTab)
            {
                HelpUtilities.OpenHelp(General.HelpURL);
                hlpevent.Handled = true;
            }
            else if (this.configTabControl.SelectedTab == this.optionsTab)
            {
                HelpUtilities.OpenHelp(General.HelpURL);
                hlpevent.Handled = true;
            }
        }


        /// <summary>
        /// Handler to open the help file related with the custom schema step.
        /// </summary>
        private void stepDataSource_CustomSchemaHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Marks the request handled after opening the shared help URL.
            HelpUtilities.OpenHelp(General.HelpURL);
            hlpevent.Handled = true;
        }

        #region InitializeComponent


        #region Component Designer generated code

        /// <summary>
        /// Disposes the components container when it is set, then lets the base form release its
        /// own resources.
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
        /// Adjusts controls that this class does not declare itself. It attaches both help
        /// handlers, hides the transactions group, and sets the size, icon, title and load handler.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Tool.ConfigForm));
            this.configTabControl.SuspendLayout();
            this.generalTab.SuspendLayout();
            this.mappingTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // configTabControl
            // 
            this.configTabControl.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.configTabControl_HelpRequested);
            // 
            // stepDataSource
            // 
            this.stepDataSource.CustomSchemaHelpRequested += new System.Windows.Forms.HelpEventHandler(this.stepDataSource_CustomSchemaHelpRequested);
            // 
            // grpTransactions
            // 
            this.grpTransactions.Visible = false;
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 596);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConfigForm";
            this.Text = "Call Task";
            this.Load += new System.EventHandler(this.ConfigForm_Load);
            this.configTabControl.ResumeLayout(false);
            this.generalTab.ResumeLayout(false);
            this.mappingTab.ResumeLayout(false);
            this.mappingTab.PerformLayout();
            this.ResumeLayout(false);

        }




		#endregion

        #endregion
    }
}
