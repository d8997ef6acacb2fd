/*
 * Drives the editor dialog for one data-transformation step. The constructor ties a source-data
 * controller to the shared ConfigFormController data. Load then binds that controller, restores
 * the output tree from the step settings, and subscribes to source events last. Edits to the tree
 * are checked by the Validate* methods, and the results are kept in _treeValid and each node's
 * Checked flag. Whenever the mapping tab is shown or the form closes, the tree is turned into XSD
 * text in _xmlSchemaString and passed to the controller. SaveChanges writes the tree back to the
 * store entry. StepEntry must be assigned before Load for an existing step, and ToolUtilities
 * before the first source change or close.
 */
namespace Tool.StepConfiguration
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using Tool.Exceptions;
	using Tool.Shared;
	using Tool.Shared.Classes;
	using Tool.Shared.Enums;
	using Tool.Shared.Extensions;
	using Tool.Shared.Helpers;
	using Tool.Shared.Localization;
	using Tool.Shared.Nodes_and_Elements;
	using Tool.Shared.Nodes_and_Elements.NodeBuilders;
	using Tool.SourceDataControl;
	using System.Xml;
	using System.Xml.Schema;
	using Attribute = Tool.Shared.Nodes_and_Elements.Attribute;

	public partial class ConfigForm : Form
	{
		/// <summary>
		/// Read in Load: true starts from default source check boxes on the General tab, false
		/// restores everything from _stepSettings.
		/// </summary>
		public bool NewStep;
		/// <summary>
		/// Called on every source selection or checkbox change and when the form has closed, so it
		/// must be assigned before the form is shown.
		/// </summary>
		public ToolUtilitiesWrapper ToolUtilities;
		public RALVANO.StrongTypes.IMappableObjects MappableObjects;
		public RALVANO.StrongTypes.IToolMemoryConfig ToolMemoryConfig;
		/// <summary>
		/// Assigned through StepEntry; read in Load for an existing step and written by
		/// SaveMainTabChanges.
		/// </summary>
		private RALVANO.StrongTypes.IStoreEntry _stepSettings;
		private RALVANO.StrongTypes.IStoreEntry _globalSettings;
		private RALVANO.StrongTypes.IObjectMap _objectMap;
		/// <summary>
		/// Stays true until a save succeeds or the user declines to save; while true, FormClosing
		/// asks about unsaved changes.
		/// </summary>
		private bool _saveQuestion = true;
		/// <summary>
		/// Result of the latest whole-tree validation; SaveChanges only writes the tree while it is
		/// true.
		/// </summary>
		private bool _treeValid = false;
		private bool _validateItem = false;
		/// <summary>
		/// Set the first time FormClosing issues its own Close, so that extra call happens at most
		/// once per form.
		/// </summary>
		private bool _closing;
		private bool _okButtonClicked = false;
		/// <summary>
		/// XSD text built from the tree by GenerateXmlSchema, or loaded from settings; it is empty
		/// when the tree has no nodes, and it feeds the mapping tab, export and save.
		/// </summary>
		private string _xmlSchemaString = string.Empty;
		private ConfigFormController _controller;
		/// <summary>
		/// Set by CloseWithoutAsking; FormClosing then returns at once, skipping schema
		/// regeneration and the save prompt.
		/// </summary>
		private bool _closeWithoutAsking = false;
		/// <summary>
		/// Raised only around a programmatic change to the replicate box, so its CheckedChanged
		/// handler applies the change without asking first.
		/// </summary>
		private bool _disableSchemaReplicationWithoutAsking;
		/// <summary>
		/// Tab selected most recently, updated at the end of Load and on every index change;
		/// Selecting uses it to know whether the Main tab is being left.
		/// </summary>
		private int _currentTabIndex = -1;
		/// <summary>
		/// True until Load finishes, so the any-type check in configTabControl_Selecting does not
		/// fire while Load selects its starting tab.
		/// </summary>
		private bool _isLoading = true;
		/// <summary>
		/// Warnings raised while the form is built and not yet visible; Load shows each one once
		/// and then clears the list.
		/// </summary>
		private readonly List<WarningEventArgs> _warnings = new List<WarningEventArgs>();
		


		/// <summary>
		/// Gives the source-data controller the same data object as controller.ConfigFormData, so
		/// both sides edit one instance. The source control exists only after InitializeComponent,
		/// so wiring it and filling it must come after that call. _controller is bound to the UI
		/// later, in Load.
		/// </summary>
		public ConfigForm(ConfigFormController controller, RALVANO.StrongTypes.IStoreEntry stepConfig, RALVANO.StrongTypes.IStoreEntry globalConfig, RALVANO.StrongTypes.IMappableObjects mappableObjects, RALVANO.StrongTypes.IObjectMap objectMap)
		{
			SourceDataControlData sourceDataControlData = new SourceDataControlData();
			SourceDataControlController sourceDataControlController = new SourceDataControlController(sourceDataControlData, stepConfig, globalConfig, mappableObjects, objectMap);

			// Warnings are queued rather than shown because no window exists yet.
			sourceDataControlController.OnWarning += (sender, args) => {					
					_warnings.Add(args);
				};

			controller.ConfigFormData.SourceDataControlData = sourceDataControlData;

			// Creates sourceControl and dtlControl, which the following lines configure.
			InitializeComponent();

			sourceDataControlController.Control = sourceControl;

			dtlControl.SetConnectionsManager(controller.ConnectionManager);
			sourceControl.FillControl(sourceDataControlController);

			_controller = controller;
		}
		
		/// <summary>
		/// OK unchecks replication without a prompt, resets the source to none and, when changeTab
		/// is true, moves to the General tab at index 0. Cancel closes the form with no save
		/// prompt.
		/// </summary>
		private void HandleAnyTypesDetectedInSchema(bool changeTab = true)
		{
			var result = System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 64u, "<The selected input data source contains reference to a data type that cannot be resolved. Please amend the output schema structure, or use the Predefined or Custom Schema options to specify the expected structure at runtime.>"), this.Text, System.Windows.Forms.MessageBoxButtons.OKCancel);
			if (result == DialogResult.Cancel)
			{
				CloseWithoutAsking();
			}
			else if (result == DialogResult.OK)
			{
				// The flag is raised only for this one assignment; the replicate handler still
				// clears the tree and the mapping configuration.
				_disableSchemaReplicationWithoutAsking = true;
				this.chckBoxReplicate.Checked = false;
				_disableSchemaReplicationWithoutAsking = false;

				this.sourceControl.SetNoDataSource();
				// Callers that cancel a pending tab switch themselves pass false.
				if (changeTab)
				{
					this.configTabControl.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Close is queued through BeginInvoke, so it runs after the current handler returns, for
		/// example after Load or a tab-selecting event.
		/// </summary>
		private void CloseWithoutAsking()
		{
			this._closeWithoutAsking = true;
			BeginInvoke(new MethodInvoker(Close));
		}

		/// <summary>
		/// Fills the given map with the sources chosen in the source control.
		/// </summary>
		public void GetSelectedSources(RALVANO.StrongTypes.IObjectMap selectedSources)
		{
			sourceControl.Controller.GetSelectedSources(selectedSources);
		}

		/// <summary>
		/// Warnings are shown first, then the controller is bound and the text localized. The tree
		/// is emptied and then either left empty for a new step or restored. Source events are
		/// subscribed only after restoring, so restoring does not trigger their prompts.
		/// </summary>
		private void ConfigForm_Load(object sender, EventArgs e)
		{
			foreach (var warning in _warnings)
			{
				System.Windows.Forms.MessageBox.Show(warning.Message, warning.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			_warnings.Clear();

			// Replaces the designer's type placeholder with the live controller, so the name,
			// description and fail-option bindings read and write it.
			ConfigFormBindingSource.DataSource = _controller;
			UpdateUserInterfaceText();

			this.schemaTreeView1.RebuildTree();
			this.schemaTreeView1.Nodes.Clear();

			if (NewStep)
			{
				sourceControl.CheckDefaultCheckBoxes();

				// Select General tab if new step
				configTabControl.SelectedTab = generalTab;
			}
			else
			{
				configTabControl.SelectedTab = mainTab;
				// For an existing step this entry must be set; _stepSettings comes only from
				// StepEntry.
				this._xmlSchemaString = (String)_stepSettings.GetField("XMLSchema");

				// Restores the nodes and counters that SaveMainTabChanges stored.
				var nodes = (TreeNode[])_stepSettings.GetField("Nodes");
				schemaTreeView1.Nodes.AddRange(nodes);
				schemaTreeView1.ExpandAll();
				// Restored nodes carry no handlers from this form; without this step, renaming a
				// mapped node would not ask about mappings.
				AttachNameChangedHandler(schemaTreeView1.Nodes);
				schemaTreeView1.NodeCounterValue = (int)_stepSettings.GetField("NodeCounterValue");
				schemaTreeView1.ElementCounterValue = (int)_stepSettings.GetField("ElementCounterValue");
				schemaTreeView1.AttributeCounterValue = (int)_stepSettings.GetField("AttributeCounterValue");
				// A missing or unreadable SetMinOccurs field leaves the checkbox in its designer
				// state.
				try
				{
					var setMinOccurs = (bool)_stepSettings.GetField("SetMinOccurs");
					SetChckBoxMinOccursStatusWithoutEvent(setMinOccurs);
				}
				catch
				{
					// do nothing
				}
				// Loading False by Default for Existing Steps
				try
				{
					var rawXML = (bool)_stepSettings.GetField("OutputRawXML");
					var customHeader = (bool)_stepSettings.GetField("UseCustomOutputHeader");
					var customTagSet = (string)_stepSettings.GetField("CustomOutputHeader");
					// Each assignment fires its handler, which copies the value into
					// ConfigFormData. Checking raw XML enables the header box, and its
					// EnabledChanged event fires the header handler again, so
					// UseCustomOutputHeader ends as checked and enabled in either order.
					chckRawXml.Checked = rawXML;
					chckCustomHeader.Checked = customHeader;
					txtBoxCustomHeader.Text = customTagSet;
				}
				catch
				{
					chckRawXml.Checked = false;
					chckCustomHeader.Checked = false;
					txtBoxCustomHeader.Text = string.Empty;
				}


				// Replication needs a source to copy from, so the box is disabled when none is
				// selected.
				if (sourceControl.Controller.DataSourceType == DataSourceTypeValues.NoneSelected)
				{
					chckBoxReplicate.Enabled = false;
				}
				else
				{
					chckBoxReplicate.Enabled = true;
					// Detached while restoring, so the saved value does not rebuild the tree or
					// clear mappings. Import stays disabled while the structure is replicated.
					chckBoxReplicate.CheckedChanged -= chckBoxReplicate_CheckedChanged;
					chckBoxReplicate.Checked = (bool)_stepSettings.GetField("ReplicateStructure");
					chckBoxReplicate.CheckedChanged += chckBoxReplicate_CheckedChanged;
					this.schemaTreeView1.ChangeImportButtonState(!chckBoxReplicate.Checked);

					// A step-output source that is no longer in the available list is reset to the
					// defaults with no source, and the mapping control is cleared.
					if (sourceControl.Controller.DataSourceType == DataSourceTypeValues.TaskStepSource
						&& !this.sourceControl.Controller.AvailableStepOutputs.Contains(this.sourceControl.Controller.SelectedStepSource))
					{
						System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 70u, "<The referenced recordset or XML data source has not been found.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
						this.sourceControl.CheckDefaultCheckBoxes();
						this.sourceControl.Controller.NoSourceChecked = true;
						this.sourceControl.ResetBindings();
						this.dtlControl.Clear();
					}
				}

				// The first root is selected and AfterSelect is called directly, so the property
				// grid and that node's valid mark show at once.
				if (schemaTreeView1.Nodes.Count > 0)
				{
					schemaTreeView1.SelectedNode = schemaTreeView1.Nodes[0];
				}
				else
				{
					schemaTreeView1.SelectedNode = null;
				}
				schemaTreeView1.treeView_AfterSelect(sender, new TreeViewEventArgs(schemaTreeView1.SelectedNode));
			}
			_currentTabIndex = configTabControl.SelectedIndex;

			sourceControl.DataSourceChanged += new SourceDataControl.OnDataSourceChanged(SourceControl_DataSourceChanged);
			sourceControl.CustomSchemaChanged += new SourceDataControl.OnCustomSchemaChanged(SourceControl_CustomSchemaChanged);

			// The snapshot is taken after all restoring, so only later user edits count as changes
			// in FormClosing.
			_controller.SetOriginalConfiguration();
			_isLoading = false;
			// Runs after _isLoading is cleared, so the dialog's tab change is not blocked by the
			// any-type check.
			if (sourceControl.Controller.AnyTypesDetectedOnNewSchema)
			{
				HandleAnyTypesDetectedInSchema();
			}
		}


		/// <summary>
		/// Walks the tree depth first and subscribes BaseNode and Attribute rename events to
		/// schemaTreeView1_NameChanged; a null collection ends the walk.
		/// </summary>
		private void AttachNameChangedHandler(TreeNodeCollection nodes)
		{
			if (nodes == null)
			{
				return;
			}

			foreach (var node in nodes)
			{
				if (node is BaseNode)
				{
					((BaseNode)node).NameChanged += new BaseNode.OnNameChanged(schemaTreeView1_NameChanged);
				}

				if (node is Attribute)
				{
					((Attribute)node).NameChanged += new Attribute.OnNameChanged(schemaTreeView1_NameChanged);
				}

				AttachNameChangedHandler(((TreeNode)node).Nodes);
			}
		}

		/// <summary>
		/// The example XML is built only to see whether the schema has unresolved any types; other
		/// errors from it are ignored. The mapping configuration is then cleared and, when
		/// replicating, the output tree is rebuilt. A failure there is shown and cancels the schema
		/// change.
		/// </summary>
		private void SourceControl_CustomSchemaChanged(object sender, DataSourceChangedEventArgs args)
		{
			var schema = GetSourceSchema();
			if (!String.IsNullOrEmpty(schema))
			{
				SchemaUtils schemaUtils = new SchemaUtils();
				try
				{
					var testData = schemaUtils.CreateExampleXML(DtlHelper.GetSchemaFromString(schema));
				}
				catch (AnyTypeErrorException)
				{
					HandleAnyTypesDetectedInSchema();
				}
				catch (Exception)
				{
				}
			}
			
			try
			{
				_controller.DtlConfiguration.Clear();
				if (chckBoxReplicate.Checked)
				{
					BuildOutputSchemaFromDataSource();
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				args.Cancel = true;
			}
		}
		
		/// <summary>
		/// With mappings present, the user may decline and so cancel the source change; otherwise
		/// the mappings are cleared. When args.Ask is false they are cleared without asking. With
		/// no mappings but replication on, the question is asked only when the source state
		/// compares below the last state, which is the same negative-result test FormClosing uses
		/// for changes.
		/// </summary>
		private void SourceControl_DataSourceChanged(DataSourceChangedEventArgs args)
		{
			string message = DttLanguageProvider.GetString(38u, 68u, "<You are about to change mapping schemas. Would you like to clear configured mappings as well?>");
		    
			if (_controller.DtlConfiguration.Transformation.Mappings.Count != 0)
			{
				if (args.Ask && (System.Windows.Forms.MessageBox.Show(message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes))
				{
					args.Cancel = true;
					return;
				}

				_controller.DtlConfiguration.Clear();
			}
			else if (chckBoxReplicate.Checked)
			{
                message = DttLanguageProvider.GetString(38u, 52u, "<Amending your input data source will change your current output data structure and lose any mappings. Do you want to continue?>");

                if ((this.sourceControl._lastState.CompareTo(this.sourceControl.Controller.SourceControlData) < 0)
                    &&
				    (args.Ask && (System.Windows.Forms.MessageBox.Show(message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)))
				{
					args.Cancel = true;
				}
			}
		}

		/// <summary>
		/// The page checks compare SelectedIndex with each page's TabIndex. This works because the
		/// pages were added in the order General 0, Main 1, Mapping 2, Options 3, matching their
		/// TabIndex values.
		/// </summary>
		private void ConfigTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			_currentTabIndex = configTabControl.SelectedIndex;

			if (configTabControl.SelectedIndex == mainTab.TabIndex)
			{
				// Without a selected source, replication is switched off silently and disabled.
				// With one, Import is offered only while not replicating.
				if (sourceControl.Controller.SelectedSource == null)
				{
					chckBoxReplicate.Enabled = false;
					SetChckboxReplicateStatusWithoutEvent(false);
				}
				else
				{
					chckBoxReplicate.Enabled = true;
					schemaTreeView1.ChangeImportButtonState(!chckBoxReplicate.Checked);
				}
			}

			if (configTabControl.SelectedIndex == mappingTab.TabIndex)
			{
				try
				{
					// Schema errors are shown, and the Mapping tab still opens.
					UpdateDtlSchemas();
				}
				catch (Exception ex)
				{
                    System.Windows.Forms.MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Prepares the Dtl Tab with the necessary information to output the Mapping tab.
		/// </summary>
		void UpdateDtlSchemas()
		{
			// Regenerates _xmlSchemaString from the tree, so the mapping tab always gets the
			// current structure.
			GenerateXmlSchema();

			_controller.UpdateMappingTab(sourceControl.Controller.DataSourceType, sourceControl.Controller.SelectedSource, _xmlSchemaString);
		}

		/// <summary>
		/// While the source schema has unresolved types, every tab but General is refused after
		/// loading. Leaving the Main tab with an invalid tree is also refused, and the first
		/// validation failure is shown as a message.
		/// </summary>
		private void configTabControl_Selecting(object sender, TabControlCancelEventArgs e)
		{
			if (sourceControl.Controller.SchemaContainsAnyType 
				&& e.TabPageIndex != 0
				&& _isLoading == false)
			{
				HandleAnyTypesDetectedInSchema(false);
				e.Cancel = true;
				return;
			}
			if (_currentTabIndex == mainTab.TabIndex && !RevalidateNodes(schemaTreeView1.Nodes, false))
			{
				e.Cancel = true;
			}
		}

		private void ConfigForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Reports the final DialogResult, OK after a successful save.
			ToolUtilities.NotifyStepEditorClosed(this.DialogResult);
		}

		/// <summary>
		/// Schema regeneration runs before the comparison so the mapping data is current. Yes saves
		/// and closes again from inside this handler; that nested close skips the prompt because a
		/// successful save clears _saveQuestion. A failed save or Cancel keeps the form open. No
		/// clears _saveQuestion and sets the result to Cancel.
		/// </summary>
		private void ConfigForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_closeWithoutAsking == true)
				return;

			UpdateDtlSchemas();

			if (_saveQuestion && (_controller.ConfigFormData.CompareTo(_controller.OriginalConfigFormData) < 0))
			{
				DialogResult decision = System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 48u, "<The step has changed. Do you want to save the changes?>"), this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (decision == DialogResult.Yes)
				{
					if (SaveChanges())
					{
						DialogResult = DialogResult.OK;
						Close();
					}
					else
					{
						e.Cancel = true;
						return;
					}
				}
				else if (decision == DialogResult.Cancel)
				{
					e.Cancel = true;
					return;
				}
				else
				{
					_saveQuestion = false;
					DialogResult = DialogResult.Cancel;
				}
			}

			// Calls Close once more while the tree is invalid; _closing limits this to a single
			// extra call.
			if (!_treeValid && !_closing)
			{
				_closing = true;
				Close();
			}
		}

		/// <summary>
		/// Closing after a successful save reaches FormClosing with _saveQuestion already false, so
		/// no second question is asked.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if (SaveChanges())
			{
				this.Close();
			}
		}

		/// <summary>
		/// TrySaveMainTab refreshes _treeValid and _xmlSchemaString before the mapping tab is
		/// updated. In the condition, the controller save runs first, then the source save, then
		/// the tree check, each only if the previous one succeeded. The step-settings fields are
		/// written only when all three pass. Any exception is shown and gives false.
		/// </summary>
		private bool SaveChanges()
		{
			var result = false;
			try
			{
				this.TrySaveMainTab();
				_controller.UpdateMappingTab(sourceControl.Controller.DataSourceType, sourceControl.Controller.SelectedSource, _xmlSchemaString);

				if (_controller.Save() && this.sourceControl.Controller.Save() && _treeValid)
				{
					_okButtonClicked = true;

					this.SaveMainTabChanges();
					_saveQuestion = false;
					_okButtonClicked = true;
					result = true;
				}
			}
			catch (Exception exception)
			{
				System.Windows.Forms.MessageBox.Show(exception.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Writes the fields that Load reads back. The raw-XML and custom-header values reach the
		/// controller data through their checkbox handlers rather than here.
		/// </summary>
		private void SaveMainTabChanges()
		{
			_stepSettings.SetField("NodeCounterValue", this.schemaTreeView1.NodeCounterValue);
			_stepSettings.SetField("ElementCounterValue", this.schemaTreeView1.ElementCounterValue);
			_stepSettings.SetField("AttributeCounterValue", this.schemaTreeView1.AttributeCounterValue);
			_stepSettings.SetField("XMLSchema", this._xmlSchemaString);
			_stepSettings.SetField("ReplicateStructure", Convert.ToBoolean(this.chckBoxReplicate.Checked));
			_stepSettings.SetField("SetMinOccurs", Convert.ToBoolean(this.chckBoxMinOccurs.Checked));

			_stepSettings.SetField("Nodes", this.schemaTreeView1.NodesArray);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Checking sets minOccurs "0" on every node. Unchecking asks first; Yes sets "1"
		/// everywhere, No puts the tick back without re-entering this handler. The grid is
		/// refreshed so the selected node shows its new value.
		/// </summary>
		private void chckBoxMinOccurs_CheckedChanged(object sender, EventArgs e)
		{
			if (chckBoxMinOccurs.Checked)
			{
				this.schemaTreeView1.SetMinOccurAttributeFarAllNodes(this.schemaTreeView1.Nodes, "0");
			}
			else if (System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 77u, "<De-selecting this option will set minOccurs to 1 for all nodes and elements. Do you want to continue?>"), this.Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				this.schemaTreeView1.SetMinOccurAttributeFarAllNodes(this.schemaTreeView1.Nodes, "1");
			}
			else
			{
				SetChckBoxMinOccursStatusWithoutEvent(true);
			}
			this.dynamicPropertyGrid1.Refresh();
		}

		/// <summary>
		/// Unchecking asks, unless the silent flag is raised, and on Yes empties the tree,
		/// re-enables Import and clears the mapping configuration; No restores the tick. Checking
		/// with a source asks only if a tree already exists, then builds the tree from the source;
		/// a build failure is shown and the box is unticked again. Checking with no source disables
		/// the box.
		/// </summary>
		private void chckBoxReplicate_CheckedChanged(object sender, EventArgs e)
		{
			if (!chckBoxReplicate.Checked)
			{
                string message = DttLanguageProvider.GetString(38u, 50u, "<Deselecting this option will clear your current output data structure. Do you want to continue?>");
				DialogResult answer = DialogResult.Yes;

				if (!_disableSchemaReplicationWithoutAsking)
				{
					answer = System.Windows.Forms.MessageBox.Show(message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				}

				if (answer == DialogResult.Yes)
				{
					this.schemaTreeView1.RebuildTree();
					this.schemaTreeView1.Nodes.Clear();
					this.fieldChanges(sender, e);

					this.schemaTreeView1.ChangeImportButtonState(true);
					this.schemaTreeView1.SelectedNode = null;
					this.schemaTreeView1.treeView_AfterSelect(sender, new TreeViewEventArgs(null));

					//Clear Configuration
					_controller.DtlConfiguration.Clear();
				}					
				else
				{
					SetChckboxReplicateStatusWithoutEvent(true);
				}
			}
			else
			{
				if (sourceControl.Controller.SelectedSource != null)
				{
					if (this.schemaTreeView1.Nodes.Count > 0)
					{
						string message = DttLanguageProvider.GetString(38u, 71u, "<You are about to change your current schema. Do you want to continue?>");
						DialogResult answer = DialogResult.Yes;

						if (!_disableSchemaReplicationWithoutAsking)
						{
							answer = System.Windows.Forms.MessageBox.Show(message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						}

						if (answer == DialogResult.No)
						{
							SetChckboxReplicateStatusWithoutEvent(false);
							return;
						}
					}

					try
					{
						this.BuildOutputSchemaFromDataSource();
						this.fieldChanges(sender, e);

						//Clear Configuration
						_controller.DtlConfiguration.Clear();
					}
					catch (Exception ex)
					{
						System.Windows.Forms.MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
						SetChckboxReplicateStatusWithoutEvent(false);
					}
				}
				else
				{
					chckBoxReplicate.Enabled = false;
				}
			}
		}

		/// <summary>
		/// A schema-config source gives its formatted schema text, and a parameter with
		/// configuration and custom information gives its parameter schema. Recordsets and any
		/// other source give an empty string.
		/// </summary>
		public string GetSourceSchema()
		{
			if (sourceControl.Controller.SelectedSource is SchemaConfig)
			{
				var schemaGenerator = new SchemaFormatter((SchemaConfig)sourceControl.Controller.SelectedSource);
				return schemaGenerator.GetFormattedSchemaString();
			}
			else if (sourceControl.Controller.SelectedSource is RALVANO.StrongTypes.IMappableObject)
			{
				var selectedObject = (RALVANO.StrongTypes.IMappableObject)sourceControl.Controller.SelectedSource;
				if (selectedObject.Type == RALVANO.StrongTypes.ObjectType.Recordset)
				{
					return string.Empty;
				}
				else if (selectedObject.Type == RALVANO.StrongTypes.ObjectType.Parameter && selectedObject.ObjectConfig != null)
				{
					var parameterInfo = ((RALVANO.StrongTypes.IObjectInformationAccessor)selectedObject).CustomObjectInformation;
					if (parameterInfo != null)
					{
						return SchemaUtils.GetParameterSchema(parameterInfo, selectedObject.ParameterName);
					}
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// The tree is emptied first. Schema-config sources add nothing here, leaving the tree
		/// empty. A recordset becomes one root "Row" node (minOccurs 0, maxOccurs unbounded) with
		/// one element per column. A parameter is built from its generated schema. The first root
		/// is then selected, the tree is revalidated without messages, and Import is disabled.
		/// </summary>
		public void BuildOutputSchemaFromDataSource()
		{
			this.schemaTreeView1.RebuildTree();
			this.schemaTreeView1.Nodes.Clear();

			if (!(sourceControl.Controller.SelectedSource is SchemaConfig) && sourceControl.Controller.SelectedSource is RALVANO.StrongTypes.IMappableObject)
			{
				var selectedObject = (RALVANO.StrongTypes.IMappableObject)sourceControl.Controller.SelectedSource;

				if (selectedObject.Type == RALVANO.StrongTypes.ObjectType.Recordset)
				{
					var recordSetInt = selectedObject.ObjectConfig;
					if (recordSetInt != null)
					{
						Node rowNode = new Node("Row", "0", "unbounded");
						this.schemaTreeView1.Nodes.Add(rowNode);
						foreach (var i in ((RALVANO.StrongTypes.IRecordsetInformation)recordSetInt).ColumnSchema)
						{
							RALVANO.StrongTypes.ColumnDescriptor column = i;
							// The element type is the column DataType's text in lower case, so a
							// column whose type prints as String gets type "string". Each element
							// also gets minOccurs "0" and maxOccurs "unbounded".
							rowNode.Nodes.Add(new Element(column.ColumnName, column.DataType.ToString().ToLower(), "0", "unbounded"));
						}
					}
				}
				else if (selectedObject.Type == RALVANO.StrongTypes.ObjectType.Parameter && selectedObject.ObjectConfig != null)
				{
					var parameterInfo = ((RALVANO.StrongTypes.IObjectInformationAccessor)selectedObject).CustomObjectInformation;
					if (parameterInfo != null)
					{
						var parameterSchema = SchemaUtils.GetParameterSchema(parameterInfo, selectedObject.ParameterName);
						CreateTreeFromSchema(parameterSchema);
					}
				}

				this.schemaTreeView1.ExpandAll();
			}

			if (schemaTreeView1.Nodes.Count > 0)
			{
				schemaTreeView1.SelectedNode = schemaTreeView1.Nodes[0];
			}
			else
			{
				schemaTreeView1.SelectedNode = null;
			}

			schemaTreeView1.treeView_AfterSelect(this, new TreeViewEventArgs(schemaTreeView1.SelectedNode));
			RevalidateNodes(schemaTreeView1.Nodes, false);

			this.schemaTreeView1.ChangeImportButtonState(false);
		}

		private void sourceControl_SelectionChanged(object sender, EventArgs e)
		{
			this.ToolUtilities.NotifySourceChange();
		}

		private void sourceControl_CheckboxClicked(object sender, EventArgs e)
		{
			this.ToolUtilities.NotifySourceChange();
		}

		/// <summary>
		/// The edited object is validated silently first. _treeValid finally takes the result of a
		/// silent check of the whole tree.
		/// </summary>
		private void dynamicPropertyGrid1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			_validateItem = true;
			fieldChanges(sender, e);
			if (this.dynamicPropertyGrid1.SelectedObject is Element)
			{
				if (!ValidateElement((Element)dynamicPropertyGrid1.SelectedObject, false))
				{
					_treeValid = false;
				}
			}
			else if (this.dynamicPropertyGrid1.SelectedObject is Node)
			{
				if (!ValidateNode((Node)dynamicPropertyGrid1.SelectedObject, false))
				{
					_treeValid = false;
				}
			}
			else if (this.dynamicPropertyGrid1.SelectedObject is Attribute)
			{
				if (!ValidateAttribute((Attribute)dynamicPropertyGrid1.SelectedObject, false))
				{
					_treeValid = false;
				}
			}
			_treeValid = RevalidateNodes(this.schemaTreeView1.Nodes, true);
		}

		/// <summary>
		/// Moves focus to the first item in the selected grid item's parent group, so the new
		/// node's first property is ready to edit.
		/// </summary>
		private void schemaTreeView1_AfterAddNode(object sender, TreeViewEventArgs e)
		{
			_validateItem = true;
			this.dynamicPropertyGrid1.Select();
			if (this.dynamicPropertyGrid1.SelectedGridItem != null)
				if (this.dynamicPropertyGrid1.SelectedGridItem.Parent != null)
					if (this.dynamicPropertyGrid1.SelectedGridItem.Parent.GridItems[0] != null)
						this.dynamicPropertyGrid1.SelectedGridItem.Parent.GridItems[0].Select();
			fieldChanges(sender, e);
		}

		private void schemaTreeView1_AfterDeleteNode(object sender, TreeViewEventArgs e)
		{
			// Deleting can remove a duplicate name or an invalid node, so the whole tree is
			// checked again silently.
			_treeValid = RevalidateNodes(this.schemaTreeView1.Nodes, false);
			fieldChanges(sender, e);
		}

		/// <summary>
		/// Shows the node selected before the change in the grid and sets its check mark to its
		/// silent validation result. Any node that is neither Node nor Element is treated as an
		/// Attribute.
		/// </summary>
		private void schemaTreeView1_BeforeSelectNode(object sender, TreeViewCancelEventArgs e)
		{
			if (this.schemaTreeView1.SelectedNode == null)
			{
				this.dynamicPropertyGrid1.SelectedObject = null;
				return;
			}
			this.dynamicPropertyGrid1.SelectedObject = this.schemaTreeView1.SelectedNode;

			if (this.schemaTreeView1.SelectedNode is Node)
			{
				this.schemaTreeView1.SelectedNode.Checked = ValidateNode(this.schemaTreeView1.SelectedNode as Node, true);
			}
			else if (this.schemaTreeView1.SelectedNode is Element)
			{
				this.schemaTreeView1.SelectedNode.Checked = ValidateElement(this.schemaTreeView1.SelectedNode as Element, true);
			}
			else
			{
				this.schemaTreeView1.SelectedNode.Checked = ValidateAttribute(this.schemaTreeView1.SelectedNode as Attribute, true);
			}
		}

		/// <summary>
		/// Same as the before-select handler, applied to the newly selected node, or clears the
		/// grid when there is none.
		/// </summary>
		private void schemaTreeView1_AfterSelectNode(object sender, TreeViewEventArgs e)
		{
			if (e.Node == null)
			{
				this.dynamicPropertyGrid1.SelectedObject = null;
				return;
			}
			this.dynamicPropertyGrid1.SelectedObject = e.Node;

			if (e.Node is Node)
			{
				e.Node.Checked = ValidateNode(e.Node as Node, true);
			}
			else if (e.Node is Element)
			{
				e.Node.Checked = ValidateElement(e.Node as Element, true);
			}
			else
			{
				e.Node.Checked = ValidateAttribute(e.Node as Attribute, true);
			}
		}

		private void schemaTreeView1_ExportSchemaEvent(object sender, TreeViewEventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "XSD files (*.xsd)|*.xsd";
			saveFileDialog.DefaultExt = "xsd";
			// The schema is regenerated only after a file is chosen; WriteLine adds a line break
			// after the XSD text.
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.GenerateXmlSchema();

				using (StreamWriter writer = new StreamWriter(saveFileDialog.FileName))
				{
					writer.WriteLine(this._xmlSchemaString);
				}
			}
		}

		/// <summary>
		/// Overwriting an existing tree needs a Yes. An .xml file (extension compared in lower
		/// case) has an XSD inferred from it, while any other file is parsed as XSD. The tree is
		/// then rebuilt, the first root selected, and the mapping configuration cleared.
		/// Unresolved-type errors show their own text; other failures show a generic invalid-file
		/// message.
		/// </summary>
		private void schemaTreeView1_ImportSchema(object sender, TreeViewEventArgs e)
		{
            if (this.schemaTreeView1.Nodes.Count > 0
					&& (System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 56u, "<An XML structure already exists. Importing will overwrite the current structure. Do you want to continue?>"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No))
				{
					return;
				}

			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "XSD files (*.xsd)|*.xsd|XML files (*.xml)|*.xml";
			openFileDialog.Multiselect = false;

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				bool isXml = (System.IO.Path.GetExtension(openFileDialog.FileName).ToLower() == ".xml");

				try
				{
					// load the document
					XmlDocument xmlDoc = new XmlDocument();
					using (StreamReader fs = new System.IO.StreamReader(File.OpenRead(openFileDialog.FileName)))
					{
						xmlDoc.Load(fs);
					}

					string schema = string.Empty;
					if (isXml)
					{
						//infer an Xsd from the xml file
						XmlSchemaSet compSchema = new XmlSchemaSet();
						XmlSchemaInference xsinfer = new XmlSchemaInference();

						using (StringReader sr = new StringReader(xmlDoc.OuterXml))
						{
							XmlReader r = XmlReader.Create(sr);
							compSchema = xsinfer.InferSchema(r);

							r.Close();
						}

						//we do not currently support multiple namespaces in a schema
						if (compSchema.Count > 1)
						{
							System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 73u, "<Mutiple namespaces are not supported. Please amend the input schema to remove references to additional namespaces>"), this.Text);
							return;
						}
						//create the xsd in memory
						foreach (XmlSchema s in compSchema.Schemas())
						{
							using (StringWriter sw = new StringWriter())
							{
								using (XmlWriter xwFromStream = XmlWriter.Create(sw))
								{
									s.Write(xwFromStream);
								}
								schema = sw.ToString();
							}
						}
					}//end if (Xml)


					this.schemaTreeView1.RebuildTree();
					this.schemaTreeView1.Nodes.Clear();

					if (isXml)
						this.CreateTreeFromSchema(schema);
					else
						this.CreateTreeFromSchema(xmlDoc.OuterXml);
					this.schemaTreeView1.ExpandAll();

					if (schemaTreeView1.Nodes.Count > 0)
					{
						schemaTreeView1.SelectedNode = schemaTreeView1.Nodes[0];
					}
					else
					{
						schemaTreeView1.SelectedNode = null;
					}

					schemaTreeView1.treeView_AfterSelect(sender, new TreeViewEventArgs(schemaTreeView1.SelectedNode));
					RevalidateNodes(schemaTreeView1.Nodes, false);

					//Clear Configuration
					_controller.DtlConfiguration.Clear();
				}
				catch (AnyTypeErrorException ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception)
				{
					System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 51u, "<The selected file does not contain a valid XML or XSD structure. Please import a correctly formatted file to continue.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Deleting a node changes the output schema, so existing mappings may be cleared or the
		/// delete cancelled.
		/// </summary>
		private void schemaTreeView1_BeforeDeleteNode(object sender, DeleteNodeEventArgs args)
		{
            this.HandleMappingsChange(args);
		}

		void schemaTreeView1_NameChanged(object sender, CancelEventArgs args)
		{
            var editedNode = sender as TreeNode;
            var dtlTransformation = _controller.DtlConfiguration.Transformation;

            // The mappings question is asked only when the renamed node takes part in a mapping.
            if(editedNode.IsNodeMapped(dtlTransformation))
            {
                this.HandleMappingsChange(args);
            }
        }

        /// <summary>
        /// Acts only when mappings exist. Cancel cancels the pending rename or delete, Yes clears
        /// the mapping list, and No keeps the mappings and lets the edit proceed.
        /// </summary>
        private void HandleMappingsChange(CancelEventArgs args)
        {
            if (_controller.DtlConfiguration.Transformation.Mappings.Count != 0)
            {
                var result =
                    System.Windows.Forms.MessageBox.Show(
                        DttLanguageProvider.GetString(38u, 68u, "<You are about to change mapping schemas. Would you like to clear configured mappings as well?>"),
                        this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                args.Cancel = result == DialogResult.Cancel;

                if (result == DialogResult.Yes)
                {
                    this.dtlControl.Transformation.Mappings.Clear();
                }
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder captions with strings from the language provider.
        /// </summary>
        private void UpdateUserInterfaceText()
		{
            Text = DttLanguageProvider.GetString(38u, 53u, "<Transform Data>");
			dtlControl.Tip = DttLanguageProvider.GetString(38u, 18u, "<Drag elements from the left panel to the right panel and use the Functions Window to select Transformation Function>");
            dtlControl.SourcePaneTitle = DttLanguageProvider.GetString(38u, 19u, "<Input Data>");
            dtlControl.DestinationPaneTitle = DttLanguageProvider.GetString(38u, 16u, "<Output Data>");

			lblStructure.Text = DttLanguageProvider.GetString(38u, 55u, "<Structure:>");

			this.mainTabTipControl.TipTitle = DttLanguageProvider.GetString(38u, 54u, "<Tip:>");
			this.mainTabTipControl.TipText = DttLanguageProvider.GetString(38u, 20u, "<The output XML data structure is defined here. This can be manually defined in the design area below or imported from a saved XML or XSD file. It is also possible to replicate the structure from the step's input source; this can then be edited  if required.>");
            
			groupBoxOutputDataStructure.Text = DttLanguageProvider.GetString(38u, 21u, "<Output Data Structure>");
			chckBoxReplicate.Text = DttLanguageProvider.GetString(38u, 22u, "<Replicate structure from input data source>");

			this.grpMinOccurs.Text = DttLanguageProvider.GetString(38u, 78u, "<Output Data Structure settings>");
			this.chckBoxMinOccurs.Text = DttLanguageProvider.GetString(38u, 79u, "<Set minOccurs to 0 for all nodes and elements>");
			this.chckRawXml.Text = DttLanguageProvider.GetString(38u, 80u, "<Output raw XML>");
			this.chckCustomHeader.Text = DttLanguageProvider.GetString(38u, 81u, "<Set custom header node>");
		}

		/// <summary>
		/// The example XML is validated against the compiled schema because validation attaches
		/// schema information to each attribute, which SetupSchemaTreeView reads for data types. A
		/// validation failure is swallowed, so the tree is built from whatever information was
		/// attached. Unresolved-type errors from the example builder reach the caller.
		/// </summary>
		private void CreateTreeFromSchema(string schemaString)
		{
			XmlSchema schema = new XmlSchema();
			schema = XmlSchema.Read(new StringReader(schemaString), null);

			// the generated "Example XML" has no values for the new child nodes. This means they can only be of type string. 
			// if validated against the schema it will fail with "the element cannot be empty" 
			SchemaUtils schemaUtils = new SchemaUtils();
			string testData = schemaUtils.CreateExampleXML(schema);

			XmlDocument doc = new XmlDocument();
			doc.Schemas = DtlHelper.GetSetFromSchemaCompiled(schema);
			doc.LoadXml(testData);

			try
			{
				doc.Validate(null);
			}
			catch (XmlSchemaValidationException)
			{
				//Just in case
			}
			
			SetupSchemaTreeView(doc.SelectNodes("./*"), null, true);
			// Expand after creation
			this.schemaTreeView1.ExpandAll();
		}

		/// <summary>
		/// Each XML element with child elements becomes a Node, and each without becomes an
		/// Element. Attributes become Attribute children, added before child elements so they come
		/// first. A NodeConfig in Tag records the opening tag: an element Item with code="A" gives
		/// &lt;Item code="A"&gt;. The node type is Ignore unless autoAlterDef is set; then roots
		/// get Object, children Field, and any element with child elements Object.
		/// </summary>
		private void SetupSchemaTreeView(XmlNodeList SchemaNodes, TreeNode parentNode, bool autoAlterDef)
		{
			if (parentNode == null)
			{
				// Only the top-level call, with no parent, empties the tree's root collection.
				this.schemaTreeView1.Nodes.Clear();
			}

			TreeNodeFactory treeNodeFactory = new TreeNodeFactory();

			foreach (XmlNode child in SchemaNodes)
			{
				var node = new NodeConfig();
				node.NodeXML = $"<{child.Name}";
				node.NodeName = child.Name;

				TreeNode currNode = null;
				
				// Add attributes to list of collected nodes
				var attribs = new List<TreeNode>();

				if (child.SelectNodes("./*").Count > 0)
				{
					currNode = treeNodeFactory.Build<Node>(child);
					(currNode as BaseNode).NameChanged += new BaseNode.OnNameChanged(schemaTreeView1_NameChanged);

					foreach (XmlAttribute attrib in child.Attributes)
					{
						// Skips prefixed names such as xsi:type or xmlns:xs, and the bare xmlns
						// declaration.
						if (!attrib.Name.Contains(":") && !IsTargetNamespaceAttribute(attrib))
						{
							var dataType = XmlTypeCode.None;
							if (attrib.SchemaInfo != null && attrib.SchemaInfo.SchemaAttribute != null)
							{
								dataType = attrib.SchemaInfo.SchemaAttribute.AttributeSchemaType.TypeCode;
							}

							var currAttribNode = new Attribute(attrib.Name, dataType);
							currAttribNode.NameChanged += new Attribute.OnNameChanged(schemaTreeView1_NameChanged);
							attribs.Add(currAttribNode);

							node.NodeXML += " " + attrib.Name + "=\"" + attrib.Value + "\"";
						}
					}
				}
				else
				{
					currNode = treeNodeFactory.Build<Element>(child);
					(currNode as BaseNode).NameChanged += new BaseNode.OnNameChanged(schemaTreeView1_NameChanged);

					foreach (XmlAttribute attrib in child.Attributes)
					{
						if (!attrib.Name.Contains(":") && !IsTargetNamespaceAttribute(attrib))
						{
							string dataTypeName = string.Empty;
							var dataTypeCode = XmlTypeCode.None;
							if (attrib.SchemaInfo != null && attrib.SchemaInfo.SchemaAttribute != null)
							{
								dataTypeName = attrib.SchemaInfo.SchemaAttribute.SchemaTypeName.Name;
								dataTypeCode = attrib.SchemaInfo.SchemaAttribute.AttributeSchemaType.TypeCode;
							}

							var currAttribNode = new Attribute(attrib.Name, dataTypeCode);
							// Element attributes also take their Type from the schema type name,
							// which is empty when no schema information was attached.
							currAttribNode.Type = XmlDataTypeUtils.StringToXmlDataType(dataTypeName);
							currAttribNode.NameChanged += new Attribute.OnNameChanged(schemaTreeView1_NameChanged);
							attribs.Add(currAttribNode);

							node.NodeXML += " " + attrib.Name + "=\"" + attrib.Value + "\"";
						}
					}
				}

				node.NodeXML += ">";
								
				if (autoAlterDef)
				{
					if (parentNode != null)
					{
						node.NodeType = NodeConfig.NodeTypeValues.Field;
					}
					else
					{
						node.NodeType = NodeConfig.NodeTypeValues.Object;
					}
				}
				else
				{
					node.NodeType = NodeConfig.NodeTypeValues.Ignore;
				}

				currNode.Nodes.AddRange(attribs.ToArray());

				if (parentNode == null)
				{
					this.schemaTreeView1.Nodes.Add(currNode);
				}
				else
				{
					parentNode.Nodes.Add(currNode);
					node.ParentNodePath = parentNode.FullPath;
				}

				// Level and FullPath depend on the node's place in the tree, so they are read only
				// after it has been inserted.
				node.NodeLevel = currNode.Level;
				node.NodePath = currNode.FullPath;
				currNode.Tag = node;

				if (child.SelectNodes("./*").Count > 0)
				{
					if (autoAlterDef)
					{
						node.NodeType = NodeConfig.NodeTypeValues.Object;
					}
					SetupSchemaTreeView(child.SelectNodes("./*"), currNode, autoAlterDef);
				}
			}

		}

		/// <summary>
		/// Compares the whole name without regard to case, so only the default declaration matches;
		/// prefixed declarations are dropped by the colon test instead.
		/// </summary>
		private static bool IsTargetNamespaceAttribute(XmlAttribute attrib)
		{
			// only removes the xmlns namespace attribute. Others will be treated as normal attributes
			return attrib.Name.ToLowerInvariant() == "xmlns";
		}

		/// <summary>
		/// Attributes are unqualified and elements qualified, and no target namespace is set.
		/// Because the text is written through a StringWriter, the XML declaration names UTF-16.
		/// </summary>
		private string CreateXsdFromTree()
		{
			XmlSchema schema = new XmlSchema();

			schema.AttributeFormDefault = XmlSchemaForm.Unqualified;
			schema.ElementFormDefault = XmlSchemaForm.Qualified;

            CreateXsdRec(this.schemaTreeView1.Nodes, schema);
            StringBuilder sb = new StringBuilder();
            schema.Write(new StringWriter(sb));
            return sb.ToString();
        }

		/// <summary>
		/// A Node becomes an element with a complex type and a sequence. Roots go straight into the
		/// schema without occurrence limits; children carry minOccurs and maxOccurs and join the
		/// parent sequence. An Element with attribute children gets simple content extending its
		/// data type; otherwise it just names that type. Attributes are added as optional. The
		/// top-level call passes no sequence, so an Element at root level throws; callers catch
		/// this.
		/// </summary>
		private void CreateXsdRec(TreeNodeCollection nodes, XmlSchema schema, XmlSchemaElement parent = null, XmlSchemaObjectCollection parentAttributes = null, XmlSchemaSequence parentSequence = null)
		{
			foreach (TreeNode node in nodes)
			{
				if (node is Element)
				{
					var iEle = node as Element;

					XmlSchemaElement e = new XmlSchemaElement();
					e.Name = iEle.Name;
					e.MinOccursString = iEle.MinOccurs;
					e.MaxOccursString = iEle.MaxOccurs;

					parentSequence.Items.Add(e);

					if (node.Nodes.Count > 0)
					{
						XmlSchemaComplexType ct = new XmlSchemaComplexType();
						e.SchemaType = ct;

						XmlSchemaSimpleContent sc = new XmlSchemaSimpleContent();
						ct.ContentModel = sc;

						XmlSchemaSimpleContentExtension sce = new XmlSchemaSimpleContentExtension();
						sc.Content = sce;

						//Data type
						sce.BaseTypeName = new XmlQualifiedName(XmlDataTypeUtils.XmlDataTypeToString(iEle.Type), "http://www.w3.org/2001/XMLSchema");

						CreateXsdRec(node.Nodes, schema, e, sce.Attributes);
					}
					else
					{
						e.SchemaTypeName = new XmlQualifiedName(XmlDataTypeUtils.XmlDataTypeToString(iEle.Type), "http://www.w3.org/2001/XMLSchema");
					}

					continue;
				}

				if (node is Node)
				{
					var nodes2 = node as Node;

					XmlSchemaElement e = new XmlSchemaElement();
					e.Name = nodes2.Name;

					XmlSchemaComplexType ct = new XmlSchemaComplexType();
					e.SchemaType = ct;
					XmlSchemaSequence innerSeq = new XmlSchemaSequence();
					ct.Particle = innerSeq;

					// Top level element creation
					if (parent == null)
					{
						schema.Items.Add(e);
					}
					else //Child element creation
					{
						e.MinOccursString = nodes2.MinOccurs;
						e.MaxOccursString = nodes2.MaxOccurs;
						parentSequence.Items.Add(e);
					}

					CreateXsdRec(node.Nodes, schema, e, ct.Attributes, innerSeq);

					continue;
				}

				if (node is Attribute)
				{
					var iAttrib = node as Attribute;
					XmlSchemaAttribute innerAttrib = new XmlSchemaAttribute();
					innerAttrib.Name = iAttrib.Name;
					innerAttrib.SchemaTypeName = new XmlQualifiedName(XmlDataTypeUtils.XmlDataTypeToString(iAttrib.Type), "http://www.w3.org/2001/XMLSchema");
					innerAttrib.Use = XmlSchemaUse.Optional;
					parentAttributes.Add(innerAttrib);

					continue;
				}
			}
		}

		private static void SetAttributeValue(XmlNode node, string attributeName, string value)
		{
			if (node.Attributes.GetNamedItem(attributeName) == null)
			{
				node.Attributes.Append(node.OwnerDocument.CreateAttribute(attributeName));
			}
			node.Attributes[attributeName].Value = value;
		}

		private static string GetXPath(List<string> parts)
		{
			StringBuilder sb = new StringBuilder();

			foreach (var part in parts)
				sb.Append(part);

			return sb.ToString();
		}

		/// <summary>
		/// An empty tree gives an empty schema string rather than an XSD with no elements.
		/// </summary>
		private void GenerateXmlSchema()
		{
			if (this.schemaTreeView1.Nodes.Count > 0)
			{
				_xmlSchemaString = CreateXsdFromTree();
			}
			else
			{
				_xmlSchemaString = string.Empty;
			}
		}

		/// <summary>
		/// Validation shows its first failure as a message. An invalid tree returns false without
		/// regenerating the schema, and an exception while building the XSD is reported as a schema
		/// error.
		/// </summary>
		private bool TrySaveMainTab()
		{
			try
			{
				_treeValid = RevalidateNodes(schemaTreeView1.Nodes, false);
				if (!_treeValid)
				{
					return false;
				}

				GenerateXmlSchema();
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 49u, "<Cannot create a XML Schema for the defined tree.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			return true;
		}

		private void fieldChanges(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The handler is detached around the assignment, so a programmatic change skips the
		/// prompts and the tree rebuild.
		/// </summary>
		private void SetChckboxReplicateStatusWithoutEvent(bool checkedStatus)
		{
			chckBoxReplicate.CheckedChanged -= chckBoxReplicate_CheckedChanged;
			chckBoxReplicate.Checked = checkedStatus;
			chckBoxReplicate.CheckedChanged += chckBoxReplicate_CheckedChanged;
		}

		/// <summary>
		/// Same detach-and-reattach pattern for the minOccurs box, so restoring or reverting it
		/// does not rewrite every node.
		/// </summary>
		private void SetChckBoxMinOccursStatusWithoutEvent(bool checkedStatus)
		{
			chckBoxMinOccurs.CheckedChanged -= chckBoxMinOccurs_CheckedChanged;
			chckBoxMinOccurs.Checked = checkedStatus;
			chckBoxMinOccurs.CheckedChanged += chckBoxMinOccurs_CheckedChanged;
		}
				
		/// <summary>
		/// Must be set before Load when NewStep is false.
		/// </summary>
		public RALVANO.StrongTypes.IStoreEntry StepEntry
		{
			get { return this._stepSettings; }
			set { this._stepSettings = value; }
		}
		
		public RALVANO.StrongTypes.IObjectMap ObjectMap
		{
			get { return this._objectMap; }
			set { this._objectMap = value; }
		}

		public RALVANO.StrongTypes.IStoreEntry GlobalSettings
		{
			get { return this._globalSettings; }
			set { this._globalSettings = value; }
		}

		/// <summary>
		/// Depth first over Nodes, Elements and Attributes, setting each Checked mark to its own
		/// validity; any other item only has its children walked. When messages are not suppressed,
		/// only the first failure shows one, because later calls pass !result. With two invalid
		/// siblings, only the first gets a message box.
		/// </summary>
		private bool RevalidateNodes(TreeNodeCollection nodes, bool suppressMessage)
		{
			bool result = true;
			foreach (var node in nodes)
			{
				if (node is Node)
				{
					if (ValidateNode(node as Node, suppressMessage ? suppressMessage : !result))
					{
						(node as Node).Checked = true;
					}
					else
					{
						(node as Node).Checked = false;
						result = false;
					}

					if (!RevalidateNodes((node as TreeNode).Nodes, suppressMessage ? suppressMessage : !result))
					{
						result = false;
					}
				}
				else if (node is Element)
				{
					if (ValidateElement(node as Element, suppressMessage ? suppressMessage : !result))
					{
						(node as Element).Checked = true;
					}
					else
					{
						(node as Element).Checked = false;
						result = false;
					}

					if (!RevalidateNodes((node as TreeNode).Nodes, suppressMessage ? suppressMessage : !result))
					{
						result = false;
					}
				}
				else if (node is Attribute)
				{
					if (ValidateAttribute(node as Attribute, suppressMessage ? suppressMessage : !result))
					{
						(node as Attribute).Checked = true;
					}
					else
					{
						(node as Attribute).Checked = false;
						result = false;
					}
				}
				else
				{
					if (!RevalidateNodes((node as TreeNode).Nodes, suppressMessage ? suppressMessage : !result))
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A name that is empty, or longer than 128 characters after trimming, fails. Sibling names
		/// are compared exactly and case-sensitively, counting the node itself, so a second match
		/// means a duplicate; roots have no parent and skip this check. Finally the name must be a
		/// valid XML name, and the message wording depends on the node kind.
		/// </summary>
		private bool ValidateName(TreeNode node, bool suppressMessage)
		{
			if (String.IsNullOrEmpty(node.Name.Trim()))
			{
				if (!suppressMessage)
				{
					System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 32u, "<Name field cannot be empty>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				return false;
			}
			else if (node.Name.Trim().Length > 128)
			{
				if (!suppressMessage)
				{
					System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 72u, "<Name field is limited to 127 characters.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				return false;
			}
			else
			{
				// Check if a node with the same name exists in the parent node's child nodes except for node itself
				TreeNode parent = node.Parent;
				int numNodes = 0;
				// Check if parent is null, the node could be the root one
				if (parent != null)
				{
					foreach (var sibling in parent.Nodes)
					{
						if (((TreeNode)sibling).Name == node.Name)
						{
							if (numNodes == 0)
							{
								numNodes++;
							}
							else
							{
								if (!suppressMessage)
								{
									System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 33u, "<Name field must be unique>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
								}
								return false;
							}
						}
					}
				}
			}

			if (!ValidXmlNodeName(node.Name))
			{
				if (!suppressMessage)
				{
					var IDS_MESSAGE_NAME = string.Empty;
					if (node is Node)
					{
						IDS_MESSAGE_NAME = DttLanguageProvider.GetString(38u, 34u, "<Node name must follow XML naming rules’>");
					}
					else if (node is Element)
					{
						IDS_MESSAGE_NAME = DttLanguageProvider.GetString(38u, 35u, "<Element name must follow XML naming rules’>");
					}
					else
					{
                        IDS_MESSAGE_NAME = DttLanguageProvider.GetString(38u, 36u, "<Attribute name must follow XML naming rules’>");
                    }

                    System.Windows.Forms.MessageBox.Show(IDS_MESSAGE_NAME, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// After the occurrence checks, a numeric maxOccurs above 10001 is rewritten to
		/// "unbounded": "20000" becomes unbounded, while "10001" stays.
		/// </summary>
		private bool ValidateNode(Node node, bool suppressMessage)
		{
			if (!ValidateName(node, suppressMessage))
			{
				return false;
			}

			if (!ValidateMinOccurs(node.MinOccurs, suppressMessage))
			{
				return false;
			}

			int maxOccurs = -1;
			if (!ValidateMaxOccurs(node.MaxOccurs, suppressMessage))
			{
				return false;
			}
			else
			{
				if (int.TryParse(node.MaxOccurs, out maxOccurs))
				{
					if (maxOccurs > 10001)
					{
						node.MaxOccurs = "unbounded";
					}
				}
			}

			if (!AreValidMinMax(node.MinOccurs, node.MaxOccurs, suppressMessage))
			{
				return false;
			}

			return true;
		}

		private bool ValidateElement(Element element, bool suppressMessage)
		{
			if (!ValidateName(element, suppressMessage))
			{
				return false;
			}

			if (!ValidateMinOccurs(element.MinOccurs, suppressMessage))
			{
				return false;
			}

			// For element types that schemaTreeView1 reports as time types, maxOccurs is neither
			// checked nor rewritten; the min-max comparison below still runs.
			if (!schemaTreeView1.IsTimeType(element.Type))
			{
				int maxOccurs = -1;
				if (!ValidateMaxOccurs(element.MaxOccurs, suppressMessage))
				{
					return false;
				}
				else
				{
					if (int.TryParse(element.MaxOccurs, out maxOccurs))
					{
						if (maxOccurs > 10001)
						{
							element.MaxOccurs = "unbounded";
						}
					}
				}
			}

			if (!AreValidMinMax(element.MinOccurs, element.MaxOccurs, suppressMessage))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Empty values, text Convert.ToInt32 cannot parse (including values outside the int
		/// range), and negative numbers fail.
		/// </summary>
		private bool ValidateMinOccurs(string minOccurs, bool suppressMessage)
		{
			if (String.IsNullOrEmpty(minOccurs))
			{
				if (!suppressMessage)
				{
					System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 74u, "<The minOccurs setting cannot be empty. Please select or enter a minOccurs value.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				return false;
			}
			else
			{
				int outVal = -1;
				try
				{
					outVal = Convert.ToInt32(minOccurs);
				}
				catch (Exception)
				{
					if (!suppressMessage)
					{
						System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 67u, "<The minOccurs field expects an integer value.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					return false;
				}

				if (outVal < 0)
				{
					if (!suppressMessage)
					{
						System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 65u, "<The minOccurs value must be greater than or equal 0.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The comparison is made only when both values parse as integers, so "unbounded" always
		/// passes. minOccurs 3 with maxOccurs 2 fails.
		/// </summary>
		private bool AreValidMinMax(string minOccurs, string maxOccurs, bool suppressMessage)
		{
			int maxNum = -1;
			int minNum = -1;

			if (Int32.TryParse(minOccurs, out minNum) && Int32.TryParse(maxOccurs, out maxNum))
			{
				if (minNum > maxNum)
				{
					if (!suppressMessage)
					{
						System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 63u, "<The minOccurs value must be less than or equal to the maxOccurs value.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					return false;
				}
			}
			return true;
		}

		private bool ValidateAttribute(Attribute attribute, bool suppressMessage)
		{
			if (!ValidateName(attribute, suppressMessage))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// "unbounded" in any letter case passes. Integers below 1 fail, and any other text fails
		/// as not an integer.
		/// </summary>
		private bool ValidateMaxOccurs(string maxOccurs, bool suppressMessage)
		{
			if (String.IsNullOrEmpty(maxOccurs))
			{
				if (!suppressMessage)
				{
					System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 46u, "<The maxOccurs setting cannot be empty. Please select or enter a maxOccurs value.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				return false;
			}
			else
			{
				int outVal = -1;
				if (maxOccurs.ToLower() == "unbounded")
				{
					return true;
				}
				else if (int.TryParse(maxOccurs, out outVal))
				{
					if (outVal < 1)
					{
						if (!suppressMessage)
						{
							System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 47u, "<The maxOccurs setting must be greater than zero.>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						return false;
					}
					else
					{
						maxOccurs = outVal.ToString();
					}
				}
				else
				{
					if (!suppressMessage)
					{
						System.Windows.Forms.MessageBox.Show(DttLanguageProvider.GetString(38u, 62u, "<The maxOccurs field expects an integer value>"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// After XmlConvert.VerifyName accepts the name, it still fails if it contains a colon or
		/// starts with "xml" in any case, so "XmlData" is rejected.
		/// </summary>
		private bool ValidXmlNodeName(string name)
		{
			try
			{
				XmlConvert.VerifyName(name);

				if (name.Contains(":"))
					return false;

				if (name.ToLower().StartsWith("xml"))
					return false;

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void configTabControl_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// Every help request on the form opens the same general help address.
			HelpUtilities.OpenHelp(General.HelpURL);
		}

		private void chckRawXml_CheckedChanged(object sender, EventArgs e)
		{
			// Enabling or disabling the header box fires chckCustomHeader_CheckedChanged through
			// EnabledChanged, so the header settings follow this box.
			chckCustomHeader.Enabled = chckRawXml.Checked;
			_controller.ConfigFormData.OutputRawXML = chckRawXml.Checked;
		}

		private void chckCustomHeader_CheckedChanged(object sender, EventArgs e)
		{
			// Bound to both CheckedChanged and EnabledChanged. Unticking raw XML disables this
			// box, and the custom header then switches off while the box keeps its tick.
			txtBoxCustomHeader.Enabled = chckCustomHeader.Checked && chckCustomHeader.Enabled;
			_controller.ConfigFormData.UseCustomOutputHeader = chckCustomHeader.Checked && chckCustomHeader.Enabled;
		}

		private void txtBoxCustomHeader_TextChanged(object sender, EventArgs e)
		{
			// The header text is kept even while the custom header is switched off.
			_controller.ConfigFormData.CustomOutputHeader = txtBoxCustomHeader.Text;
		}
	}
}
