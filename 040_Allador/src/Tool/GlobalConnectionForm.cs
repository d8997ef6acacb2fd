/*
 * Shows a modal dialog for editing one global server connection that is stored as XML properties.
 * On construction it downloads a list of named server definitions and fills the server drop-down;
 * the endpoint comes from a registry value when one is set, otherwise from a built-in default. The
 * host then sets XmlProperties, which loads the controls and snapshots the XML so that later edits
 * can be detected. OK validates the controls, proves the credentials with a test connection,
 * writes the controls back into the XML and asks for confirmation when the change will force a
 * schema update. The host afterwards reads XmlProperties and RefreshOperations, while the Options
 * tab edits the shared ConnectionOptions object in place through a property grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Allador.IntegrationTools.RBACConnector;
using Allador.IntegrationTools.RBACConnector.GlobalConnectionOptions;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.Metadata;
using RALVANO.IntegrationToolSDK;
using System.Xml.Serialization;

namespace Tool
{
	public class GlobalConnectionForm : Form
	{
		#region Private Fields
		/// <summary>
		/// Shown in the property grid on Load, so grid edits change this object directly;
		/// UpdateXmlProperties later copies its values into the XML and ValidateControls checks its
		/// StringCastType.
		/// </summary>
		private ConnectionOptions _connectionOptions = new ConnectionOptions();
		/// <summary>
		/// Parsed from the "Id" field by GetXmlProperties and written back unchanged; it also keys
		/// the metadata cache lookups.
		/// </summary>
		private Guid _connectionId;
		private FormMode _formMode;
		/// <summary>
		/// The property node being edited; it is replaced by ConnectionProperties.Data each time
		/// XmlProperties is set.
		/// </summary>
		private XmlNode _xmlProperties;
		/// <summary>
		/// InnerXml captured right after loading, which HasConnectionChanged compares against the
		/// live node to detect edits.
		/// </summary>
		private string _xmlPropertiesXml;
		/// <summary>
		/// _portNumber, _useHttps and _router are set only by the advanced settings dialog and feed
		/// the full address label; they are not written into the XML.
		/// </summary>
		private int _portNumber;
		private bool _useHttps;
		private string _router;
		private MetadataCache _metadataCache;
		#endregion

		/// <summary>
		/// Server definitions keyed by ConnectionName; the combo box items are these same keys, so
		/// a selected item can always be looked up here.
		/// </summary>
		private Dictionary<string, ConnectionDefinition> dDefs;

		#region Constructors
		/// <summary>
		/// The constructor wires up the dialog and loads the server list.
		/// </summary>
		public GlobalConnectionForm()
		{
			// Must run first, because ReadServersList adds items to serverACComboBox, which only
			// exists after InitializeComponent.
			InitializeComponent();
			Icon = General.ap16;
			tabPageConnection.Text = "Applications Platform Connection";
			this.Text = "Applications Platform Connector";
			// The address-entry tab is dropped, so servers are picked only from the downloaded
			// list on the Server tab.
			tabControl1.Controls.Remove(tabPageServerRB);
			ReadServersList();
		}

		/// <summary>
		/// Resolves the endpoint, downloads the definition list as XML and fills both dDefs and the
		/// drop-down with its entries.
		/// </summary>
		private void ReadServersList()
		{
			this.dDefs = new Dictionary<string, ConnectionDefinition>();
			List<ConnectionDefinition> lstConDefs = null;
			string sUrl = "http://apt.fennoren.example/api/apendpoints";
			// A non-blank "ConDefs" string under this key overrides the default endpoint; a
			// missing key or a blank value keeps the default.
			using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Misaza Platforms\AppPlatformIntegration"))
			{
				if (rKey != null)
				{
					string sUrl2 = rKey.GetValue("ConDefs") as string;
					if (!string.IsNullOrWhiteSpace(sUrl2)) sUrl = sUrl2;
				}
			}

			// Any failure in the download or the deserialisation leaves the list empty instead of
			// stopping the form from opening.
			try
			{
				using (WebClient wc = new WebClient())
				{
					// The deserializer expects an XML document, so the request asks the server for
					// XML.
					wc.Headers.Add("Accept", "text/xml");
					string xmlDefs = wc.DownloadString(sUrl);
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<ConnectionDefinition>));
					using (StringReader sr = new StringReader(xmlDefs))
					{
						lstConDefs = (List<ConnectionDefinition>)xmlSerializer.Deserialize(sr);
					}
				}
			}
			catch
			{
				// With an empty list the drop-down has no entries, and ValidateControls later
				// refuses to continue until a server is selected.
				lstConDefs = new List<ConnectionDefinition>();
			}

			
			// Connection names must be unique, because Dictionary.Add throws on a repeated key and
			// this loop runs outside the try block.
			foreach (ConnectionDefinition connectionDefinition in lstConDefs)
			{
				this.dDefs.Add(connectionDefinition.ConnectionName, connectionDefinition);
				serverACComboBox.Items.Add(connectionDefinition.ConnectionName);
			}

		}
		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the connection Xml Properties settings
		/// </summary>
		/// <value>The Xml Properties value.</value>
		public XmlNode XmlProperties
		{
			// Returns the node captured by GetXmlProperties; after OK this node carries the values
			// written by UpdateXmlProperties.
			get { return _xmlProperties; }
			set
			{
				// Setting the property loads every control from the supplied node instead of
				// storing it as given; dDefs must already be filled so the saved server can be
				// matched.
				ConnectionProperties connectionProperties = new ConnectionProperties(value);
				GetXmlProperties(connectionProperties);
			}
		}

		/// <summary>
		/// Gets whether operations need to be refreshed following editing of this connection.
		/// There are two circumstances in which operations will need to be refreshed:
		/// 1. If the connection has been changed then the operations lists for the connection
		///    will need to be refreshed regardless.
		/// 2. If the connection has not been changed then the operations list will need to be
		///    refreshed only if the refresh operations flag has been set by the operator.
		/// </summary>
		/// <value>True if operations need to be refreshed, false otherwise.</value>
		public bool RefreshOperations
		{
			get
			{
				// True when the XML differs from its loaded snapshot or the operator ticked the
				// update box; HasConnectionChanged is false until XmlProperties has been set.
				return HasConnectionChanged() ||
					   updateCheckBox.Checked;
			}
		}

		/// <summary>
		/// Gets or sets the edit form mode.
		/// </summary>
		/// <value>The edit form mode property.</value>
		public FormMode FormMode
		{
			get
			{
				return _formMode;
			}
			set
			{
				_formMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the metadata cache.
		/// </summary>
		public MetadataCache MetadataCache
		{
			set
			{
				_metadataCache = value;
			}
			get
			{
				return _metadataCache;
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Handles the Click event of the okButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void okButton_Click(object sender, EventArgs e)
		{
			// CheckConnection validates again, but this first check stops before the wait cursor
			// and network call when a field is plainly missing.
			if (!ValidateControls())
			{
				return;
			}

			if (CheckConnection())
			{
				// The XML is written before asking for confirmation, so HasConnectionChanged can
				// compare the new values with the snapshot.
				UpdateXmlProperties();
				// The prompt appears only when a change will force the update on its own; if the
				// box is already ticked, the update was requested anyway.
				if (!updateCheckBox.Checked && HasConnectionChanged())
				{
					if (MessageBox.Show("As the connection settings have changed, " +
										"this will cause an automatic update of " +
										"the schemas. Would you like to continue?",
											Text,
											MessageBoxButtons.YesNo,
											MessageBoxIcon.Question) != DialogResult.Yes)
					{
						// Declining leaves the dialog open with DialogResult unset, although the
						// XML has already been updated.
						return;
					}
				}

				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Handles the Click event of the cancelButton control. 
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Checks whether a successful connection can be made using the specified credentials.
		/// </summary>
		/// <returns>True if the specified credentials are successfully authenticated</returns>
		private bool CheckConnection()
		{
			// Validation guarantees a server is selected, so the dDefs lookups below cannot see a
			// null SelectedItem.
			if (!ValidateControls())
			{
				return false;
			}

			string username = usernameEdit.Text;
			string password = passwordEdit.Text;

			string archivingEndpoint = dDefs[serverACComboBox.SelectedItem.ToString()].ServerAddress;
			bool useHttps = dDefs[serverACComboBox.SelectedItem.ToString()].UseHttps;
			// A value of 0 means no custom timeout; otherwise the value is the number of minutes,
			// limited by the control to 1 through 60.
			int customTimeOut = timeOutCheckBox.Checked ? (int)timeOutNumericUpDown.Value : 0;

			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// Only the address and the HTTPS flag of the definition are passed; its PortNumber
				// is not used for the test.
				using (RollbaseConnection testConnection = new RollbaseConnection(archivingEndpoint, username, password, useHttps,
					customTimeOut, null))
				{
					// Listing object definition names serves as the authentication probe: any
					// exception from construction or from this call counts as failure.
					testConnection.GetObjectDefNames();
				}

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Unable to establish an authenticated connection with the server. " +
					"Check the connection and credential details and try again. " + ex.Message, Text,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			finally
			{
				// Restores the cursor whether the probe succeeded or threw.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Handles the Load event of the GlobalConnectionForm control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void GlobalConnectionForm_Load(object sender, EventArgs e)
		{
			// Update the controls on the Options tab
			connectionOptionsPropertyGrid.SelectedObject = _connectionOptions;
		}

		/// <summary>
		/// Handles the TextChanged event of the usernameEdit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void usernameEdit_TextChanged(object sender, EventArgs e)
		{
			SetDataChanged();
		}

		/// <summary>
		/// Handles the TextChanged event of the passwordEdit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void passwordEdit_TextChanged(object sender, EventArgs e)
		{
			SetDataChanged();
		}

		/// <summary>
		/// Handles the Click event of the clearMetadataCache control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void clearMetadataCache_Click(object sender, EventArgs e)
		{
			// Copies the id through its string form, giving a separate Guid value with the same
			// id.
			Guid connectionId = new Guid(_connectionId.ToString());

			int total = 0;
			bool error = false;

			try
			{
				// Counts the cached entries for this connection; if reading fails, the error flag
				// still lets the user attempt a clear.
				total = _metadataCache.ReadMetadata(connectionId).Count();
			}
			catch (System.Exception)
			{
				error = true;
			}

			// Offers the clear when entries exist or when the count could not be read, in which
			// case the number is left out of the prompt.
			if (error || total > 0)
			{
				// For example, a total of 5 gives "delete 5 cached entities?"; after a read error
				// the text simply has no number.
				string message = "Are you sure you would like to delete " + (total == 0 ? "" : total.ToString()) +
					" cached entities?";
				// Button2 makes No the default, so pressing Enter does not delete anything.
				DialogResult result = MessageBox.Show(message, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2);

				if (result == DialogResult.Yes)
				{
					_metadataCache.ClearMetadata(connectionId);
					MessageBox.Show("Metadata cache cleared successfully.", "Clear Metadata Cache", MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
			}
			else
			{
				MessageBox.Show("The metadata cache is currently empty.", "Clear Metadata Cache", MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Handles the Click event of the advancedSettingsServerRBButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void advancedSettingsServerRBButton_Click(object sender, EventArgs e)
		{
			// Create the dialog form that allows the user to enter advanced connection details
			AdvancedConnectionSettings advancedConnectionSettings = new AdvancedConnectionSettings();
			// Loads the dialog with the current port, scheme and router; the defaults of 0 and
			// "n/a" are only what the dialog offers for reset.
			advancedConnectionSettings.DefaultPort = 0;
			advancedConnectionSettings.PortNumber = _portNumber;
			advancedConnectionSettings.UseHttps = _useHttps;
			advancedConnectionSettings.DefaultRouter = "n/a";
			advancedConnectionSettings.Router = _router;

			// Show the advanced connection settings dialog
			advancedConnectionSettings.ShowDialog();

			// Values are read back whatever way the dialog was closed, then the address label is
			// rebuilt from them.
			_portNumber = advancedConnectionSettings.PortNumber;
			_useHttps = advancedConnectionSettings.UseHttps;
			_router = advancedConnectionSettings.Router;

			UpdateFullRBAddress();
		}

		/// <summary>
		/// Handles the TextChanged event of the connectionNameEdit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void connectionNameEdit_TextChanged(object sender, EventArgs e)
		{
			// Catches text that arrives without keystrokes, such as a paste: any character other
			// than a letter, digit, space, underscore or hyphen clears the whole name.
			Regex r = new Regex("[^a-zA-Z0-9 _\\-]");
			MatchCollection mc = r.Matches(connectionNameEdit.Text);
			if (mc.Count > 0)
			{
				MessageBox.Show("Connection name doesn't allow special characters.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Clearing raises TextChanged again, but the empty text has no matches, so no
				// second message appears.
				connectionNameEdit.Text = "";
			}
		}

		/// <summary>
		/// Handles the KeyPress event of the connectionNameEdit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void connectionNameEdit_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Control characters such as Backspace and Ctrl+V pass through; pasted text is then
			// checked by the TextChanged handler.
			if (!char.IsControl(e.KeyChar))
			{
				if (Regex.IsMatch(e.KeyChar.ToString(), "[^a-zA-Z0-9 _-]"))
				{
					// Marking the key handled drops the character before it reaches the text box.
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Handles the TextChanged event of the serverRBTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void serverRBTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateFullRBAddress();
		}

		/// <summary>
		/// Handles the Click event of the testConnectionButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void testConnectionButton_Click(object sender, EventArgs e)
		{
			// Runs the same validation and probe as OK but leaves the XML untouched; failure is
			// already reported inside CheckConnection.
			if (CheckConnection())
			{
				MessageBox.Show(this, "Connection successful.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Updates the XML properties from the controls.
		/// </summary>
		private void UpdateXmlProperties()
		{
			// Writes the control values into the node held in _xmlProperties through a
			// ConnectionProperties wrapper.
			ConnectionProperties connectionProperties = new ConnectionProperties(_xmlProperties);
			string username = usernameEdit.Text;
			string password = passwordEdit.Text;

			string serveraddress = dDefs[serverACComboBox.SelectedItem.ToString()].ServerAddress;
			// The stored server name is the selected definition's ConnectionName; GetXmlProperties
			// uses it first when the connection is reopened.
			string servername = serverACComboBox.SelectedItem.ToString();
			int portnumber = dDefs[serverACComboBox.SelectedItem.ToString()].PortNumber;
			bool usehttps = dDefs[serverACComboBox.SelectedItem.ToString()].UseHttps;

			// Populate the XML properties
			connectionProperties.SetField("CustomTimeOut", Convert.ToString(timeOutCheckBox.Checked));
			// The minutes value is saved even when the custom timeout is off; the checkbox handler
			// has reset it to 1 in that case.
			connectionProperties.SetField("CustomTimeOutMin", Convert.ToString(timeOutNumericUpDown.Value));
			connectionProperties.SetField("Name", connectionNameEdit.Text);
			connectionProperties.SetField("Id", _connectionId.ToString());
			connectionProperties.SetField("ServerName", servername);
			connectionProperties.SetField("ServerAddress", serveraddress);
			// Credentials go through the encrypted setter, matching the GetEncryptedField calls
			// used on load.
			connectionProperties.SetEncryptedField("Username", username);
			connectionProperties.SetEncryptedField("Password", password);
			connectionProperties.SetField("GVarName", gvarEdit.Text);
			connectionProperties.SetField("UseHttps", Convert.ToString(usehttps));
			connectionProperties.SetField("PortNumber", Convert.ToString(portnumber));

			// The options come from the property-grid object, so edits made on the Options tab are
			// saved here.
			string sendempty = Convert.ToString(_connectionOptions.SendEmptyValuesToServer);
			string userlang = _connectionOptions.UserLanguage;
			string userdate = _connectionOptions.UserDateFormat;
			string usercoll = _connectionOptions.UserCollation;
			string stringcast = _connectionOptions.StringCastType;

			connectionProperties.SetField("SendEmptyValuesToServer", sendempty);
			connectionProperties.SetField("UserLanguage", userlang);
			connectionProperties.SetField("UserDateFormat", userdate);
			connectionProperties.SetField("UserCollation", usercoll);
			connectionProperties.SetField("StringCastType", stringcast);
		}

		/// <summary>
		/// Gets the XML properties.
		/// </summary>
		/// <param name="connectionProperties">The connection properties.</param>
		private void GetXmlProperties(ConnectionProperties connectionProperties)
		{
			// Create a converter to convert the GUID
			GuidConverter guidConverter = new GuidConverter();

			connectionNameEdit.Text = connectionProperties.GetField("Name");

			// An "Id" that does not parse as a GUID makes GuidConverter throw, so the
			// XmlProperties setter fails.
			_connectionId = (Guid)guidConverter.ConvertFromString(connectionProperties.GetField("Id"));

			// Get the connection values from the XML properties
			if (!connectionProperties.IsNewConnection)
			{
				if (connectionProperties.GetField("ServerName") != null)
				{
					string servername = connectionProperties.GetField("ServerName");
					string serveraddress = connectionProperties.GetField("ServerAddress");
					// Matches the saved server by name first, then by address, so a renamed
					// definition is still found. For example, a saved "Old" at an address now
					// listed as "Prod" selects "Prod".
					if (this.dDefs.ContainsKey(servername))
					{
						serverACComboBox.SelectedItem = this.dDefs[servername].ConnectionName;
					}
					else if (this.dDefs.Any(d => d.Value.ServerAddress.Equals(serveraddress)))
					{
						serverACComboBox.SelectedItem = this.dDefs.First(d => d.Value.ServerAddress.Equals(serveraddress)).Value.ConnectionName;
					}
					else
					{
						// When neither the name nor the address is listed, the saved server is
						// added as an extra definition so the connection stays usable; its
						// PortNumber and UseHttps fields must parse.
						ConnectionDefinition definition = new ConnectionDefinition()
						{
							ConnectionName = servername,
							ServerAddress = serveraddress,
							PortNumber = int.Parse(connectionProperties.GetField("PortNumber")),
							UseHttps = bool.Parse(connectionProperties.GetField("UseHttps"))
						};
						this.dDefs.Add(definition.ConnectionName, definition);
						serverACComboBox.Items.Add(definition.ConnectionName);
						serverACComboBox.SelectedItem = definition.ConnectionName;
					}
				}

				if (connectionProperties.GetField("CustomTimeOut") != null)
				{
					// The minutes value must lie in the control's 1 to 60 range, because
					// NumericUpDown throws on a value outside it.
					timeOutCheckBox.Checked = bool.Parse(connectionProperties.GetField("CustomTimeOut"));
					timeOutNumericUpDown.Value = int.Parse(connectionProperties.GetField("CustomTimeOutMin"));
				}
				else // set it to default
				{
					timeOutCheckBox.Checked = false;
					timeOutNumericUpDown.Value = 1;
				}

				usernameEdit.Text = connectionProperties.GetEncryptedField("Username");
				passwordEdit.Text = connectionProperties.GetEncryptedField("Password");

				if (connectionProperties.GetField("GVarName") != null)
				{
					gvarEdit.Text = connectionProperties.GetField("GVarName");
				}

				// Each option is overwritten only when its field exists, so older XML keeps the
				// ConnectionOptions defaults.
				string sendempty = connectionProperties.GetField("SendEmptyValuesToServer");
				if (sendempty != null)
				{
					_connectionOptions.SendEmptyValuesToServer = Convert.ToBoolean(sendempty);
				}

				string userlang = connectionProperties.GetField("UserLanguage");
				if (userlang != null)
				{
					_connectionOptions.UserLanguage = userlang;
				}

				string userdate = connectionProperties.GetField("UserDateFormat");
				if (userdate != null)
				{
					_connectionOptions.UserDateFormat = userdate;
				}

				string usercollation = connectionProperties.GetField("UserCollation");
				if (usercollation != null)
				{
					_connectionOptions.UserCollation = usercollation;
				}

				string stringcast = connectionProperties.GetField("StringCastType");
				if (stringcast != null)
				{
					_connectionOptions.StringCastType = stringcast;
				}
			}

			// Record the properties of the connection
			_xmlProperties = connectionProperties.Data;
			// Snapshot taken after loading; later edits are detected by comparing against this
			// text.
			_xmlPropertiesXml = _xmlProperties.InnerXml;
		}

		/// <summary>
		/// Determines whether the connection has changed by comparing the XML properties with
		/// the original XML properties.
		/// </summary>
		/// <returns>True if the connection has changed, false otherwise.</returns>
		private bool HasConnectionChanged()
		{
			// False before any properties are loaded; afterwards it is a plain text comparison of
			// the node's InnerXml.
			return (_xmlProperties != null &&
					!_xmlProperties.InnerXml.Equals(_xmlPropertiesXml));
		}

		/// <summary>
		/// Validates the controls.
		/// </summary>
		/// <returns>True if the controls validate, false otherwise.</returns>
		private bool ValidateControls()
		{
			// Checks run in a fixed order and stop at the first failure, each with its own
			// message; the name and username must contain something other than white space.
			if (connectionNameEdit.Text.Trim().Length == 0)
			{
				MessageBox.Show(this,
					"A connection name must be entered.",
					Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				connectionNameEdit.SelectAll();
				connectionNameEdit.Select();
				return false;
			}

			if (usernameEdit.Text.Trim().Length == 0)
			{
				MessageBox.Show(this,
					"A username must be entered.",
					Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				usernameEdit.SelectAll();
				usernameEdit.Select();
				return false;
			}

			// Allow empty text
			if (_connectionOptions.StringCastType.Length > 20)
			{
				MessageBox.Show(this,
								"String Cast Type is restricted to 20 characters.",
								Text,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				return false;
			}
			if (_connectionOptions.StringCastType.Any(char.IsWhiteSpace))
			{
				MessageBox.Show(this,
								"String Cast Type can't contain white spaces.",
								Text,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				return false;
			}

			// A DropDownList allows only listed entries, so an index below 0 means nothing has
			// been chosen, for example when the downloaded list was empty.
			if (serverACComboBox.SelectedIndex < 0)
			{
				MessageBox.Show(this,
					"A server must be selected.",
					Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				serverACComboBox.SelectAll();
				serverACComboBox.Select();
				return false;
			}

			return true;
		}

		private void SetDataChanged()
		{
		}

		/// <summary>
		/// Builds the fullrb address.
		/// </summary>
		/// <param name="useHttps">if set to <c>true</c> [use HTTPS].</param>
		/// <param name="server">The server.</param>
		/// <param name="port">The port.</param>
		/// <param name="instance">The instance.</param>
		/// <returns>The full address of RollBase</returns>
		private string BuildFullRBAddress(bool useHttps, string server, int port, string instance)
		{
			string fullAddress =
				string.Format("{0}://{1}{2}/{3}",
					(useHttps) ? "https" : "http",
					server.Trim('/', ' '),
					(port > 0) ? ":" + port.ToString() : "",
					instance.Trim('/', ' '));
			return fullAddress;
		}

		/// <summary>
		/// Updates the fullrb address.
		/// </summary>
		private void UpdateFullRBAddress()
		{
			// Rebuilds the label from the typed server and the advanced settings whenever either
			// one changes.
			serverRBfullAddressLabel.Text = BuildFullRBAddress(_useHttps, serverRBTextBox.Text, _portNumber, _router);
		}
		#endregion

		private void timeOutCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;

			// The minutes box can be edited only while a custom timeout is on.
			timeOutNumericUpDown.Enabled = checkBox.Checked;

			// Set back to default state
			if (!checkBox.Checked)
			{
				// Resetting to 1 matches the control's minimum and the default used when no
				// timeout is stored.
				timeOutNumericUpDown.Value = 1;
			}
		}

		#region Help links
		/// <summary>
		/// The title-bar help button and the F1 help request both open the same help page.
		/// </summary>
		private void GlobalConnectionForm_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			DoHelpLaunch();
		}

		private void GlobalConnectionForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			DoHelpLaunch();
		}

		private void DoHelpLaunch()
		{
			HelpUtilities.OpenHelp(General.HelpURL);
		}
		#endregion

		#region Windows Form Designer generated code
		private IContainer components = null;
		private Button okButton;
		private Button cancelButton;
		private CheckBox updateCheckBox;
		private Button clearMetadataCache;
		private TabPage tabPageOptions;
		private PropertyGrid connectionOptionsPropertyGrid;
		private TabPage tabPageConnection;
		private GroupBox groupBox1;
		private TextBox connectionNameEdit;
		private Label connectionNameLabel;
		private TabControl tabControl1;
		private GroupBox groupBox2;
		private TextBox passwordEdit;
		private Label label3;
		private TextBox usernameEdit;
		private Label label2;
		private TabPage tabPageServerAC;
		private GroupBox serverACSettingsGroupBox;
		private ComboBox serverACComboBox;
		private Label serverACLabel;
		private TabPage tabPageServerRB;
		private GroupBox serverRBSettingsGroupBox;
		private Label serverRBLabel;
		private TextBox serverRBTextBox;
		private Button advancedSettingsServerRBButton;
		private Label serverRBfullAddressLabel;
		private Button testConnectionButton;
		private GroupBox groupBox3;
		private Label label4;
		private TextBox gvarEdit;
		/// <summary>
		/// The minutes box next to this checkbox starts disabled, with a range of 1 to 60 and a
		/// value of 1.
		/// </summary>
		private CheckBox timeOutCheckBox;
		private Label timeOutLabel;
		private NumericUpDown timeOutNumericUpDown;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Releases the designer component container before the base form releases its
			// controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: four tabs, of which the constructor removes the address-entry one.
		/// </summary>
		private void InitializeComponent()
		{
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.updateCheckBox = new CheckBox();
			this.clearMetadataCache = new Button();
			this.tabPageOptions = new TabPage();
			this.connectionOptionsPropertyGrid = new PropertyGrid();
			this.tabPageConnection = new TabPage();
			this.groupBox3 = new GroupBox();
			this.gvarEdit = new TextBox();
			this.label4 = new Label();
			this.groupBox2 = new GroupBox();
			this.passwordEdit = new TextBox();
			this.label3 = new Label();
			this.usernameEdit = new TextBox();
			this.label2 = new Label();
			this.groupBox1 = new GroupBox();
			this.connectionNameEdit = new TextBox();
			this.connectionNameLabel = new Label();
			this.tabControl1 = new TabControl();
			this.tabPageServerAC = new TabPage();
			this.serverACSettingsGroupBox = new GroupBox();
			this.timeOutLabel = new Label();
			this.timeOutNumericUpDown = new NumericUpDown();
			this.timeOutCheckBox = new CheckBox();
			this.serverACComboBox = new ComboBox();
			this.serverACLabel = new Label();
			this.tabPageServerRB = new TabPage();
			this.advancedSettingsServerRBButton = new Button();
			this.serverRBSettingsGroupBox = new GroupBox();
			this.serverRBfullAddressLabel = new Label();
			this.serverRBTextBox = new TextBox();
			this.serverRBLabel = new Label();
			this.testConnectionButton = new Button();
			this.tabPageOptions.SuspendLayout();
			this.tabPageConnection.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageServerAC.SuspendLayout();
			this.serverACSettingsGroupBox.SuspendLayout();
			((ISupportInitialize)(this.timeOutNumericUpDown)).BeginInit();
			this.tabPageServerRB.SuspendLayout();
			this.serverRBSettingsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(409, 468);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 16;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.Location = new Point(492, 468);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 18;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			// 
			// updateCheckBox
			// 
			this.updateCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.updateCheckBox.AutoSize = true;
			this.updateCheckBox.Location = new Point(21, 468);
			this.updateCheckBox.Name = "updateCheckBox";
			this.updateCheckBox.Size = new Size(171, 17);
			this.updateCheckBox.TabIndex = 14;
			this.updateCheckBox.Text = "Update objects and operations";
			this.updateCheckBox.UseVisualStyleBackColor = true;
			// 
			// clearMetadataCache
			// 
			this.clearMetadataCache.Location = new Point(386, 439);
			this.clearMetadataCache.Name = "clearMetadataCache";
			this.clearMetadataCache.Size = new Size(181, 23);
			this.clearMetadataCache.TabIndex = 12;
			this.clearMetadataCache.Text = "Clear Metadata Cache";
			this.clearMetadataCache.UseVisualStyleBackColor = true;
			this.clearMetadataCache.Click += new EventHandler(this.clearMetadataCache_Click);
			// 
			// tabPageOptions
			// 
			this.tabPageOptions.Controls.Add(this.connectionOptionsPropertyGrid);
			this.tabPageOptions.Location = new Point(4, 22);
			this.tabPageOptions.Name = "tabPageOptions";
			this.tabPageOptions.Size = new Size(542, 395);
			this.tabPageOptions.TabIndex = 3;
			this.tabPageOptions.Text = "Options";
			this.tabPageOptions.UseVisualStyleBackColor = true;
			// 
			// connectionOptionsPropertyGrid
			// 
			this.connectionOptionsPropertyGrid.Location = new Point(19, 19);
			this.connectionOptionsPropertyGrid.Name = "connectionOptionsPropertyGrid";
			this.connectionOptionsPropertyGrid.PropertySort = PropertySort.Categorized;
			this.connectionOptionsPropertyGrid.Size = new Size(508, 266);
			this.connectionOptionsPropertyGrid.TabIndex = 6;
			// 
			// tabPageConnection
			// 
			this.tabPageConnection.Controls.Add(this.groupBox3);
			this.tabPageConnection.Controls.Add(this.groupBox2);
			this.tabPageConnection.Controls.Add(this.groupBox1);
			this.tabPageConnection.Location = new Point(4, 22);
			this.tabPageConnection.Name = "tabPageConnection";
			this.tabPageConnection.Padding = new Padding(3);
			this.tabPageConnection.Size = new Size(542, 395);
			this.tabPageConnection.TabIndex = 0;
			this.tabPageConnection.Text = "Connection";
			this.tabPageConnection.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox3.Controls.Add(this.gvarEdit);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Location = new Point(19, 288);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(508, 88);
			this.groupBox3.TabIndex = 16;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Global Variable to Store Session ID";
			// 
			// gvarEdit
			// 
			this.gvarEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gvarEdit.Location = new Point(13, 44);
			this.gvarEdit.Name = "gvarEdit";
			this.gvarEdit.Size = new Size(366, 20);
			this.gvarEdit.TabIndex = 8;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(10, 27);
			this.label4.Name = "label4";
			this.label4.Size = new Size(79, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Variable Name:";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox2.Controls.Add(this.passwordEdit);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.usernameEdit);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Location = new Point(19, 120);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(508, 149);
			this.groupBox2.TabIndex = 15;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Authentication";
			// 
			// passwordEdit
			// 
			this.passwordEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.passwordEdit.Location = new Point(13, 98);
			this.passwordEdit.Name = "passwordEdit";
			this.passwordEdit.PasswordChar = '*';
			this.passwordEdit.Size = new Size(366, 20);
			this.passwordEdit.TabIndex = 6;
			this.passwordEdit.TextChanged += new EventHandler(this.passwordEdit_TextChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(10, 81);
			this.label3.Name = "label3";
			this.label3.Size = new Size(56, 13);
			this.label3.TabIndex = 12;
			this.label3.Text = "Password:";
			// 
			// usernameEdit
			// 
			this.usernameEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.usernameEdit.Location = new Point(13, 44);
			this.usernameEdit.Name = "usernameEdit";
			this.usernameEdit.Size = new Size(366, 20);
			this.usernameEdit.TabIndex = 4;
			this.usernameEdit.TextChanged += new EventHandler(this.usernameEdit_TextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(10, 27);
			this.label2.Name = "label2";
			this.label2.Size = new Size(58, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Username:";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox1.Controls.Add(this.connectionNameEdit);
			this.groupBox1.Controls.Add(this.connectionNameLabel);
			this.groupBox1.Location = new Point(19, 17);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(508, 87);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Connection Settings";
			// 
			// connectionNameEdit
			// 
			this.connectionNameEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.connectionNameEdit.Location = new Point(14, 41);
			this.connectionNameEdit.Name = "connectionNameEdit";
			this.connectionNameEdit.Size = new Size(482, 20);
			this.connectionNameEdit.TabIndex = 2;
			this.connectionNameEdit.TextChanged += new EventHandler(this.connectionNameEdit_TextChanged);
			this.connectionNameEdit.KeyPress += new KeyPressEventHandler(this.connectionNameEdit_KeyPress);
			// 
			// connectionNameLabel
			// 
			this.connectionNameLabel.AutoSize = true;
			this.connectionNameLabel.Location = new Point(11, 24);
			this.connectionNameLabel.Name = "connectionNameLabel";
			this.connectionNameLabel.Size = new Size(95, 13);
			this.connectionNameLabel.TabIndex = 5;
			this.connectionNameLabel.Text = "Connection Name:";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageConnection);
			this.tabControl1.Controls.Add(this.tabPageServerAC);
			this.tabControl1.Controls.Add(this.tabPageServerRB);
			this.tabControl1.Controls.Add(this.tabPageOptions);
			this.tabControl1.Location = new Point(17, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(550, 421);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPageServerAC
			// 
			this.tabPageServerAC.Controls.Add(this.serverACSettingsGroupBox);
			this.tabPageServerAC.Location = new Point(4, 22);
			this.tabPageServerAC.Name = "tabPageServerAC";
			this.tabPageServerAC.Padding = new Padding(3);
			this.tabPageServerAC.Size = new Size(542, 395);
			this.tabPageServerAC.TabIndex = 4;
			this.tabPageServerAC.Text = "Server";
			this.tabPageServerAC.UseVisualStyleBackColor = true;
			// 
			// serverACSettingsGroupBox
			// 
			this.serverACSettingsGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.serverACSettingsGroupBox.Controls.Add(this.timeOutLabel);
			this.serverACSettingsGroupBox.Controls.Add(this.timeOutNumericUpDown);
			this.serverACSettingsGroupBox.Controls.Add(this.timeOutCheckBox);
			this.serverACSettingsGroupBox.Controls.Add(this.serverACComboBox);
			this.serverACSettingsGroupBox.Controls.Add(this.serverACLabel);
			this.serverACSettingsGroupBox.Location = new Point(19, 17);
			this.serverACSettingsGroupBox.Name = "serverACSettingsGroupBox";
			this.serverACSettingsGroupBox.Size = new Size(508, 108);
			this.serverACSettingsGroupBox.TabIndex = 2;
			this.serverACSettingsGroupBox.TabStop = false;
			this.serverACSettingsGroupBox.Text = "Server Settings";
			// 
			// timeOutLabel
			// 
			this.timeOutLabel.AutoSize = true;
			this.timeOutLabel.Location = new Point(173, 79);
			this.timeOutLabel.Name = "timeOutLabel";
			this.timeOutLabel.Size = new Size(23, 13);
			this.timeOutLabel.TabIndex = 9;
			this.timeOutLabel.Text = "min";
			// 
			// timeOutNumericUpDown
			// 
			this.timeOutNumericUpDown.Enabled = false;
			this.timeOutNumericUpDown.Location = new Point(121, 75);
			this.timeOutNumericUpDown.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
			this.timeOutNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.timeOutNumericUpDown.Name = "timeOutNumericUpDown";
			this.timeOutNumericUpDown.Size = new Size(46, 20);
			this.timeOutNumericUpDown.TabIndex = 8;
			this.timeOutNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// timeOutCheckBox
			// 
			this.timeOutCheckBox.AutoSize = true;
			this.timeOutCheckBox.Location = new Point(14, 78);
			this.timeOutCheckBox.Name = "timeOutCheckBox";
			this.timeOutCheckBox.Size = new Size(101, 17);
			this.timeOutCheckBox.TabIndex = 7;
			this.timeOutCheckBox.Text = "Custom time out";
			this.timeOutCheckBox.UseVisualStyleBackColor = true;
			this.timeOutCheckBox.CheckedChanged += new EventHandler(this.timeOutCheckBox_CheckedChanged);
			// 
			// serverACComboBox
			// 
			this.serverACComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.serverACComboBox.FormattingEnabled = true;
			this.serverACComboBox.Location = new Point(14, 41);
			this.serverACComboBox.Name = "serverACComboBox";
			this.serverACComboBox.Size = new Size(479, 21);
			this.serverACComboBox.TabIndex = 6;
			// 
			// serverACLabel
			// 
			this.serverACLabel.AutoSize = true;
			this.serverACLabel.Location = new Point(11, 24);
			this.serverACLabel.Name = "serverACLabel";
			this.serverACLabel.Size = new Size(41, 13);
			this.serverACLabel.TabIndex = 5;
			this.serverACLabel.Text = "Server:";
			// 
			// tabPageServerRB
			// 
			this.tabPageServerRB.Controls.Add(this.advancedSettingsServerRBButton);
			this.tabPageServerRB.Controls.Add(this.serverRBSettingsGroupBox);
			this.tabPageServerRB.Location = new Point(4, 22);
			this.tabPageServerRB.Name = "tabPageServerRB";
			this.tabPageServerRB.Padding = new Padding(3);
			this.tabPageServerRB.Size = new Size(542, 395);
			this.tabPageServerRB.TabIndex = 5;
			this.tabPageServerRB.Text = "Server";
			this.tabPageServerRB.UseVisualStyleBackColor = true;
			// 
			// advancedSettingsServerRBButton
			// 
			this.advancedSettingsServerRBButton.Location = new Point(432, 125);
			this.advancedSettingsServerRBButton.Name = "advancedSettingsServerRBButton";
			this.advancedSettingsServerRBButton.Size = new Size(93, 23);
			this.advancedSettingsServerRBButton.TabIndex = 8;
			this.advancedSettingsServerRBButton.Text = "Advanced";
			this.advancedSettingsServerRBButton.UseVisualStyleBackColor = true;
			this.advancedSettingsServerRBButton.Click += new EventHandler(this.advancedSettingsServerRBButton_Click);
			// 
			// serverRBSettingsGroupBox
			// 
			this.serverRBSettingsGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.serverRBSettingsGroupBox.Controls.Add(this.serverRBfullAddressLabel);
			this.serverRBSettingsGroupBox.Controls.Add(this.serverRBTextBox);
			this.serverRBSettingsGroupBox.Controls.Add(this.serverRBLabel);
			this.serverRBSettingsGroupBox.Location = new Point(17, 20);
			this.serverRBSettingsGroupBox.Name = "serverRBSettingsGroupBox";
			this.serverRBSettingsGroupBox.Size = new Size(508, 99);
			this.serverRBSettingsGroupBox.TabIndex = 3;
			this.serverRBSettingsGroupBox.TabStop = false;
			this.serverRBSettingsGroupBox.Text = "Server Settings";
			// 
			// serverRBfullAddressLabel
			// 
			this.serverRBfullAddressLabel.AutoSize = true;
			this.serverRBfullAddressLabel.Location = new Point(21, 72);
			this.serverRBfullAddressLabel.Name = "serverRBfullAddressLabel";
			this.serverRBfullAddressLabel.Size = new Size(38, 13);
			this.serverRBfullAddressLabel.TabIndex = 26;
			this.serverRBfullAddressLabel.Text = "http://";
			// 
			// serverRBTextBox
			// 
			this.serverRBTextBox.Location = new Point(14, 40);
			this.serverRBTextBox.MaxLength = 255;
			this.serverRBTextBox.Name = "serverRBTextBox";
			this.serverRBTextBox.Size = new Size(478, 20);
			this.serverRBTextBox.TabIndex = 6;
			this.serverRBTextBox.WordWrap = false;
			this.serverRBTextBox.TextChanged += new EventHandler(this.serverRBTextBox_TextChanged);
			// 
			// serverRBLabel
			// 
			this.serverRBLabel.AutoSize = true;
			this.serverRBLabel.Location = new Point(11, 24);
			this.serverRBLabel.Name = "serverRBLabel";
			this.serverRBLabel.Size = new Size(82, 13);
			this.serverRBLabel.TabIndex = 5;
			this.serverRBLabel.Text = "Server Address:";
			// 
			// testConnectionButton
			// 
			this.testConnectionButton.Location = new Point(17, 439);
			this.testConnectionButton.Name = "testConnectionButton";
			this.testConnectionButton.Size = new Size(108, 23);
			this.testConnectionButton.TabIndex = 10;
			this.testConnectionButton.Text = "Test Connection";
			this.testConnectionButton.UseVisualStyleBackColor = true;
			this.testConnectionButton.Click += new EventHandler(this.testConnectionButton_Click);
			// 
			// GlobalConnectionForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(584, 500);
			this.Controls.Add(this.testConnectionButton);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.clearMetadataCache);
			this.Controls.Add(this.updateCheckBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.MaximumSize = new Size(600, 650);
			this.MinimumSize = new Size(398, 470);
			this.Name = "GlobalConnectionForm";
			this.Text = "Connection Configuration";
			this.HelpButtonClicked += new CancelEventHandler(this.GlobalConnectionForm_HelpButtonClicked);
			this.Load += new EventHandler(this.GlobalConnectionForm_Load);
			this.HelpRequested += new HelpEventHandler(this.GlobalConnectionForm_HelpRequested);
			this.tabPageOptions.ResumeLayout(false);
			this.tabPageConnection.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPageServerAC.ResumeLayout(false);
			this.serverACSettingsGroupBox.ResumeLayout(false);
			this.serverACSettingsGroupBox.PerformLayout();
			((ISupportInitialize)(this.timeOutNumericUpDown)).EndInit();
			this.tabPageServerRB.ResumeLayout(false);
			this.serverRBSettingsGroupBox.ResumeLayout(false);
			this.serverRBSettingsGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
