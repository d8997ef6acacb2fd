/*
 * Edits the connection list kept as XML in the global settings. OnLoad decrypts the Connections
 * field into a working XmlDocument and wraps each ToolConnection node in a ConnectionProperties
 * list item. The Add, Edit, Remove and Refresh buttons change that document through the list
 * items, and only OK writes it back, encrypted, along with the extended logging flag. Cancel
 * closes without saving, discarding every change made since loading. Subclasses supply the
 * connection dialogs and the object catalogue by overriding the virtual hooks, whose defaults for
 * dialogs and catalogues throw NotImplementedException.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using RALVANO.StrongTypes;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Whether a connection editor opens for a new connection or an existing one.
    /// </summary>
    public enum FormMode
    {
        NewConnection,
        EditConnection
    }

    /// <summary>
    /// The global settings editor of a connector tool: lists the connections kept in the encrypted
    /// "Connections" field of the global settings and lets the user add, edit, remove them and
    /// read their object catalogues again. The connector supplies the connection dialog
    /// (OnAddConnection/OnEditConnection) and the catalogue (RefreshObjectSchemas).
    /// </summary>
    public class ConnectorGlobalForm : Form
    {
        /// <summary>
        /// Global settings field holding the ToolConnections XML; it is read and written only
        /// through the encrypted field calls with EncryptionKey.
        /// </summary>
        private const string ConnectionsField = "Connections";
        private const string ExtendedLoggingField = "UseExtendedLogging";

        private IStoreEntry _globalSettings;
        private string _encryptionKey;
        /// <summary>
        /// The working copy of the connections. Every list item wraps a node of this document, so
        /// changes made through the items change what SaveConnections writes.
        /// </summary>
        private XmlDocument _connectionsDocument;

        protected ListBox lstConnections;
        protected Button btnAdd;
        protected Button btnEdit;
        protected Button btnRemove;
        protected Button btnRefresh;
        protected Button btnOK;
        protected Button btnCancel;
        protected CheckBox chkExtendedLogging;

        public ConnectorGlobalForm()
        {
            lstConnections = new ListBox { Location = new Point(12, 12), Size = new Size(440, 300), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Name = "lstConnections", IntegralHeight = false };
            btnAdd = new Button { Text = "&Add...", Location = new Point(464, 12), Size = new Size(110, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right, Name = "btnAdd" };
            btnEdit = new Button { Text = "&Edit...", Location = new Point(464, 41), Size = new Size(110, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right, Name = "btnEdit" };
            btnRemove = new Button { Text = "&Remove", Location = new Point(464, 70), Size = new Size(110, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right, Name = "btnRemove" };
            btnRefresh = new Button { Text = "Re&fresh Objects", Location = new Point(464, 99), Size = new Size(110, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right, Name = "btnRefresh" };
            chkExtendedLogging = new CheckBox { Text = "Use extended logging (log the request and response of each run)", Location = new Point(12, 328), AutoSize = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Name = "chkExtendedLogging" };
            btnOK = new Button { Text = "OK", Location = new Point(418, 325), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "btnOK" };
            btnCancel = new Button { Text = "Cancel", Location = new Point(499, 325), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "btnCancel", DialogResult = DialogResult.Cancel };

            // The buttons act on the current selection. Edit, Remove and Refresh are disabled by
            // UpdateButtons while nothing is selected, and their handlers also return on null.
            btnAdd.Click += (s, e) => AddConnection();
            btnEdit.Click += (s, e) => EditConnection(SelectedConnection);
            btnRemove.Click += (s, e) => RemoveConnection(SelectedConnection);
            btnRefresh.Click += (s, e) => RefreshConnection(SelectedConnection);
            // OK saves before closing; Cancel, or Escape through CancelButton, only closes and
            // leaves the global settings as loaded.
            btnOK.Click += (s, e) => { SaveConnections(); DialogResult = DialogResult.OK; Close(); };
            lstConnections.DoubleClick += (s, e) => EditConnection(SelectedConnection);
            lstConnections.SelectedIndexChanged += (s, e) => UpdateButtons();

            Controls.AddRange(new Control[] { lstConnections, btnAdd, btnEdit, btnRemove, btnRefresh, chkExtendedLogging, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(586, 360);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Global Configuration";
        }

        /// <summary>The global settings entry whose "Connections" field is edited.</summary>
        public IStoreEntry GlobalSettings
        {
            // Set this, together with EncryptionKey, before the form loads; when it is null the
            // form starts with no connections and saves nothing.
            get { return _globalSettings; }
            set { _globalSettings = value; }
        }

        /// <summary>The key the "Connections" field is encrypted with.</summary>
        public string EncryptionKey
        {
            get { return _encryptionKey; }
            set { _encryptionKey = value; }
        }

        /// <summary>The connection selected in the list, or null.</summary>
        public ConnectionProperties SelectedConnection
        {
            get { return lstConnections.SelectedItem as ConnectionProperties; }
        }

        /// <summary>Shows the connector's dialog for a new connection; true saves it.</summary>
        protected virtual bool OnAddConnection(ConnectionProperties connectionProperties)
        {
            // The default throws, so AddConnection fails with NotImplementedException unless a
            // connector overrides this.
            throw new NotImplementedException();
        }

        /// <summary>Shows the connector's dialog for an existing connection; true saves the changes.</summary>
        protected virtual bool OnEditConnection(ConnectionProperties connectionProperties)
        {
            throw new NotImplementedException();
        }

        /// <summary>Lets the connector release what it holds for a removed connection.</summary>
        protected virtual void ConnectionCleanup(ConnectionProperties connectionProperties)
        {
        }

        /// <summary>
        /// Returns the connection's object catalogue (an AvailableObjects document as written by
        /// SchemaFileGenerator); its children become the connection's SupportedObjects.
        /// </summary>
        protected virtual XmlDocument RefreshObjectSchemas(ConnectionProperties connectionProperties)
        {
            // The default throws; RefreshConnection catches that.
            throw new NotImplementedException();
        }

        protected override void OnLoad(EventArgs e)
        {
            LoadConnections();
            base.OnLoad(e);
        }

        private void LoadConnections()
        {
            string xml = null;
            if (_globalSettings != null)
            {
                try
                {
                    // A missing field (FieldNotFoundException) or an empty value gives a document
                    // with an empty ToolConnections root, so adding works without any stored data.
                    xml = (string)_globalSettings.GetEncryptedField(ConnectionsField, _encryptionKey);
                }
                catch (FieldNotFoundException)
                {
                    xml = null;
                }
            }

            _connectionsDocument = new XmlDocument();
            if (string.IsNullOrEmpty(xml))
                _connectionsDocument.AppendChild(_connectionsDocument.CreateElement("ToolConnections"));
            else
                _connectionsDocument.LoadXml(xml);

            // Stays unchecked unless the settings hold the field; the cast expects a stored bool.
            chkExtendedLogging.Checked = false;
            if (_globalSettings != null)
            {
                try
                {
                    chkExtendedLogging.Checked = (bool)_globalSettings.GetField(ExtendedLoggingField);
                }
                catch (FieldNotFoundException)
                {
                }
            }

            lstConnections.Items.Clear();
            // Every ToolConnection element at any depth becomes a list item, in document order.
            // The first is selected, so the buttons start enabled whenever there is at least one
            // connection.
            foreach (XmlNode node in _connectionsDocument.SelectNodes("//ToolConnection"))
                lstConnections.Items.Add(new ConnectionProperties(node));
            if (lstConnections.Items.Count > 0)
                lstConnections.SelectedIndex = 0;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool selected = SelectedConnection != null;
            btnEdit.Enabled = selected;
            btnRemove.Enabled = selected;
            btnRefresh.Enabled = selected;
        }

        /// <summary>
        /// Writes the connections back to the global settings' encrypted field, and the extended
        /// logging option that connector runtimes read from the global settings.
        /// </summary>
        protected void SaveConnections()
        {
            if (_globalSettings != null)
            {
                // The whole document is written, so connections removed from it are gone from the
                // settings after saving.
                _globalSettings.SetEncryptedField(ConnectionsField, _encryptionKey, _connectionsDocument.OuterXml);
                _globalSettings.SetField(ExtendedLoggingField, chkExtendedLogging.Checked);
            }
        }

        /// <summary>
        /// Compares names with == (case-sensitive) against every other list item. An item is not
        /// compared with itself because Equals with a ConnectionProperties matches by Id: renaming
        /// "Test" to "Prod" while another connection is called "Prod" fails, but saving "Test"
        /// unchanged passes. A new connection has a fresh Guid, so it is checked against all items.
        /// </summary>
        private bool IsNameUnique(ConnectionProperties connection)
        {
            string name = connection.GetField("Name");
            foreach (ConnectionProperties other in lstConnections.Items)
            {
                if (!other.Equals(connection) && other.GetField("Name") == name)
                    return false;
            }
            return true;
        }

        /// <summary>Adds a connection through the connector's dialog and reads its object catalogue.</summary>
        public void AddConnection()
        {
            // The new connection lives in its own document, marked New="true"; if the dialog is
            // cancelled or the name clashes, nothing reaches the working document.
            ConnectionProperties connection = new ConnectionProperties(null);
            if (!OnAddConnection(connection))
                return;
            if (!IsNameUnique(connection))
            {
                MessageBox.Show(this, iwitsdkn.ConnectionNameMustBeUnique, Text);
                return;
            }

            // ImportNode copies the node into the working document, so the list holds a wrapper of
            // the copy, not the dialog's object; New is cleared on the copy.
            XmlNode imported = _connectionsDocument.ImportNode(connection.Data, true);
            _connectionsDocument.DocumentElement.AppendChild(imported);
            ConnectionProperties added = new ConnectionProperties(imported);
            added.IsNewConnection = false;
            lstConnections.Items.Add(added);
            lstConnections.SelectedItem = added;
            // The catalogue is read right after adding; if that fails, the connection stays with
            // an empty SupportedObjects.
            RefreshConnection(added);
        }

        /// <summary>Edits a connection through the connector's dialog; reads the catalogue again when asked to.</summary>
        public void EditConnection(ConnectionProperties connection)
        {
            if (connection == null)
                return;
            // The dialog edits a deep clone, so a cancelled dialog or a name clash leaves the
            // stored connection unchanged.
            ConnectionProperties editable = new ConnectionProperties(connection.Data.CloneNode(true));
            if (!OnEditConnection(editable))
                return;
            if (!IsNameUnique(editable))
            {
                MessageBox.Show(this, iwitsdkn.ConnectionNameMustBeUnique, Text);
                return;
            }

            XmlNode imported = _connectionsDocument.ImportNode(editable.Data, true);
            // ReplaceChild requires the old node to be a direct child of the root. The list item
            // at the same index is then swapped for a wrapper of the new node.
            _connectionsDocument.DocumentElement.ReplaceChild(imported, connection.Data);
            ConnectionProperties edited = new ConnectionProperties(imported);
            edited.IsNewConnection = false;
            int index = lstConnections.Items.IndexOf(connection);
            lstConnections.Items[index] = edited;
            lstConnections.SelectedIndex = index;
            // RefreshSchemas is read from the edited clone, where the connector's dialog sets it;
            // the new wrapper starts with it false.
            if (editable.RefreshSchemas)
                RefreshConnection(edited);
        }

        /// <summary>Removes a connection after asking the user.</summary>
        public void RemoveConnection(ConnectionProperties connection)
        {
            if (connection == null)
                return;
            if (MessageBox.Show(this, iwitsdkn.AreYouSureRemoveConnection, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The connector's cleanup runs before the node and list item are removed, while the
            // connection data is still in the document.
            ConnectionCleanup(connection);
            connection.Data.ParentNode.RemoveChild(connection.Data);
            lstConnections.Items.Remove(connection);
            UpdateButtons();
        }

        /// <summary>Reads the connection's object catalogue into its SupportedObjects.</summary>
        public void RefreshConnection(ConnectionProperties connection)
        {
            if (connection == null)
                return;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                XmlDocument catalogue = RefreshObjectSchemas(connection);
                // The catalogue's root element is dropped and its children replace
                // SupportedObjects, which is created if missing; a null catalogue, or one without
                // a root, clears it.
                connection.SupportedObjects.InnerXml = catalogue == null || catalogue.DocumentElement == null ? "" : catalogue.DocumentElement.InnerXml;
            }
            catch (Exception ex)
            {
                // Any failure, including the default RefreshObjectSchemas throwing
                // NotImplementedException, leaves an empty catalogue and shows the message; the
                // cursor is restored in finally either way.
                connection.SupportedObjects.InnerXml = "";
                MessageBox.Show(this, iwitsdkn.UnableToGetObjectSchema + ex.Message, Text);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
