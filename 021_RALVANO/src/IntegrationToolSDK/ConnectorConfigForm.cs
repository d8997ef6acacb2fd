/*
 * Windows Forms dialog that edits one connector step: LoadData copies the saved step fields into
 * the controls when the form loads, and SaveData checks the input and writes the fields back when
 * OK is pressed. The connection chosen on the Connection tab fills the object list. The chosen
 * object fills the operation list, and each selection runs SetupMapper, which fetches or reuses
 * the destination schema and turns it into the right-hand tree of the XML mapper. The selected
 * input source gives the left-hand tree through ConfigureInputSource and SetupSourceXMLTree. These
 * handlers share flags such as bLoading, isWithinSetupMapper and bVariableSourceChanged, which
 * stop re-entry and make SetupMapper reuse the stored schema instead of fetching a new one. The
 * static helpers near the end splice an object schema into the response, error and data output
 * schema texts and prune it to the mapped columns under an INPUTDATA element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RALVANO.StrongTypes;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Reflection;
using DynamicDataTypes = RALVANO.IntegrationToolSDK.Utilities.DynamicDataType;

namespace RALVANO.IntegrationToolSDK
{
#pragma warning disable IDE0060 // Remove unused parameter
  public partial class ConnectorConfigForm : Form
  {
    /// <summary>
    /// Store entry of the step being edited. LoadData reads every saved field from it and SaveData
    /// writes them back, so it must be set before the form loads.
    /// </summary>
    private IStoreEntry _stepSettings;
    /// <summary>
    /// Settings shared across the tool. LoadData only reads its encrypted Connections field from
    /// it, and a null value makes the form report the missing setup and close itself.
    /// </summary>
    private IStoreEntry _globalSettings;
    /// <summary>
    /// Object map of the step. Its "InputData" entry holds the selected task-step source and is
    /// refilled by GetSelectedSources and by SaveData.
    /// </summary>
    private IObjectMap _objectMap;
    /// <summary>
    /// Mapping links as loaded from TreeMappings and, at save time, as taken back from the mapper.
    /// It stays an empty list when the step has none stored.
    /// </summary>
    private List<MappingLink> _xmlMapperLinks;
    private List<DynamicData> _dynamicData;
    /// <summary>
    /// Example instance trees built from the source and destination schemas. The mapper displays
    /// them, and SaveData stores their XML as SourceTreeXML and DestinationTreeXML.
    /// </summary>
    private XmlDocument sourceTreeXmlDocument = null;
    private XmlDocument destinationTreeXmlDocument = null;
    /// <summary>
    /// True while LoadData runs. It makes the data source handler return early and makes
    /// SetupMapper reuse destinationSchema instead of fetching a schema for the selection.
    /// </summary>
    private bool bLoading = false;
    /// <summary>
    /// Set while cmbOperation_SelectedIndexChanged runs SetupMapper, so an operation change raised
    /// from inside that call does not run it a second time.
    /// </summary>
    private bool bOperationChanged = false;
    /// <summary>
    /// Set by ConfigureDataSource around its SetupMapper call, so that a change of input source
    /// keeps the current destination schema.
    /// </summary>
    private bool bVariableSourceChanged = false;
    /// <summary>
    /// Schema of the destination object's input. SaveData refuses to save without it and derives
    /// InputDataNodeSchema from it.
    /// </summary>
    private System.Xml.Schema.XmlSchema destinationSchema = null;
    private System.Xml.Schema.XmlSchema sourceSchema = null;
    /// <summary>
    /// Schema of the operation's result. When no separate one is available it is the same object as
    /// destinationSchema.
    /// </summary>
    private System.Xml.Schema.XmlSchema outputSchema = null;
    private System.Xml.Schema.XmlSchema inputdataNodeSchema = null;
    /// <summary>
    /// Becomes true when the object drop-down closes and false when it opens, so
    /// cmbObjects_DrawItem shows no tooltip while the list is closed.
    /// </summary>
    private bool bHiding = false;
    /// <summary>
    /// Connection chosen at design time for a dynamic expression typed or dropped into
    /// cmbConnections. GetSelectedConnection returns it when no list item is selected.
    /// </summary>
    public ConnectionProperties configConnectionConfig;
    /// <summary>
    /// Re-entry guard for SetupMapper, which repopulates cmbOperations itself and so raises
    /// handlers that would call it again.
    /// </summary>
    private bool isWithinSetupMapper = false;
    /// <summary>
    /// Set during OnDragDropText so that the SelectedIndexChanged raised by clearing the selection
    /// does not rebuild the object list from a null connection.
    /// </summary>
    private bool isWithinVariableConnectionDrop = false;
    /// <summary>
    /// Key passed to GetEncryptedField when the Connections field is read from the global settings.
    /// </summary>
    private string _encryptionKey;
    /// <summary>
    /// Chooses the opening tab, and whether LoadData rebuilds the operation list for the saved
    /// object.
    /// </summary>
    private bool _IsNewStep = false;
    private IToolUtilities _ToolUtilities;
    private IMappableObjects _MappableObjects;
    private IToolMemoryConfig _ToolMemoryConfig;


    public IToolMemoryConfig ToolMemoryConfig
    {
      set { _ToolMemoryConfig = value; }
      get { return _ToolMemoryConfig; }
    }

    /// <summary>
    /// Shows or hides the Memory button on the Options tab; the designer starts it hidden.
    /// </summary>
    public bool MemoryButtonVisible
    {
      get
      {
        return btnMemoryConfig.Visible;
      }
      set
      {
        btnMemoryConfig.Visible = value;
      }
    }

    /// <summary>
    /// Passes straight through to the mapper's refresh-schema control, which the designer starts
    /// hidden.
    /// </summary>
    public bool RefreshSchemaButtonVisible
    {
      get
      {
        return xmlMapper.RefreshSchemaVisible;
      }
      set
      {
        xmlMapper.RefreshSchemaVisible = value;
      }
    }

    public bool IsNewStep
    {
      get
      {
        return _IsNewStep;
      }
      set
      {
        _IsNewStep = value;
      }
    }

    #region Public Instance members

    /// <summary>
    /// The list item chosen in cmbConnections, or null when the box holds only a typed or dropped
    /// dynamic expression.
    /// </summary>
    public ConnectionProperties SelectedConnection
    {
      get
      {
        return (ConnectionProperties)cmbConnections.SelectedItem;
      }
    }

    /// <summary>
    /// Casts the selected object item; with nothing selected the cast yields null and reading
    /// ObjectName throws.
    /// </summary>
    public string SelectedObject
    {
      get
      {
        return ((ConnectorConfigForm.ConnectorComboItem)cmbObjects.SelectedItem).ObjectName;
      }
    }

    /// <summary>
    /// Casts the selected operation item; with nothing selected the cast yields null and reading
    /// OperationName throws.
    /// </summary>
    public string SelectedOperation
    {
      get
      {
        return ((ConnectorConfigForm.OperationComboItem)cmbOperations.SelectedItem).OperationName;
      }
    }

    public IToolUtilities ToolUtilities
    {
      get { return _ToolUtilities; }
      set { _ToolUtilities = value; }
    }

    /// <summary>
    /// Must implement ICustomMappableObjects, because LoadData casts it to that interface to fetch
    /// the selectable sources.
    /// </summary>
    public IMappableObjects MappableObjects
    {
      set { _MappableObjects = value; }
      get { return _MappableObjects; }
    }

    #endregion

    public IStoreEntry StepSettings
    {
      get { return _stepSettings; }
      set { _stepSettings = value; }
    }

    public IObjectMap ObjectMap
    {
      get { return _objectMap; }
      set { _objectMap = value; }
    }

    public IStoreEntry GlobalSettings
    {
      get { return _globalSettings; }
      set { _globalSettings = value; }
    }

    public string EncryptionKey
    {
      get { return _encryptionKey; }
      set { _encryptionKey = value; }
    }

    /// <summary>
    /// Tooltip used by cmbObjects_DrawItem to show the full text of object names wider than the
    /// combo box. ConfigForm_Load replaces it with a new instance after loading.
    /// </summary>
    private ToolTip toolTip = new ToolTip();

    #region Public Methods

    /// <summary>
    /// Controls are created and events wired here. Settings are read later, in ConfigForm_Load, so
    /// the settings properties must be assigned between construction and showing.
    /// </summary>
    public ConnectorConfigForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Refills the given map with the task-step source under the key "InputData". The map is
    /// cleared first, so any other data source type, or no selection, leaves it empty.
    /// </summary>
    public void GetSelectedSources(IObjectMap selectedSources)
    {
      selectedSources.Clear();
      if (stepDataSource.DataSourceType == DataSourceTypeValues.TaskStepSource && stepDataSource.SelectedSource != null)
      {
        selectedSources.Add("InputData", (IMappableObject)stepDataSource.SelectedSource);
      }
    }
    #endregion


    #region Event Handlers
    /// <summary>
    /// Reports the dialog result to the host. This also happens when the form closes itself through
    /// timer1.
    /// </summary>
    private void ConfigForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      _ToolUtilities.NotifyStepEditorClosed(this.DialogResult);
    }

    /// <summary>
    /// LoadData runs before the form is first shown. When it finds no usable configuration, it
    /// enables timer1 instead of closing the form at once.
    /// </summary>
    private void ConfigForm_Load(object sender, EventArgs e)
    {
      LoadData();
      toolTip = new ToolTip();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      // The form closes only when SaveData accepts every field. On a false return, SaveData has
      // already moved focus to the tab and control that needs input.
      if (SaveData())
      {
        Close();
      }
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
      // the form could not be set up; close it once it has been shown
      timer1.Enabled = false;
      // Disabling the timer first keeps it from ticking again while the form closes.
      Close();
    }

    /// <summary>
    /// Ignored while LoadData fills the form. Afterwards a new source updates the object map,
    /// rebuilds the source tree and the mapper, and tells the host that the source changed.
    /// </summary>
    private void stepDataSource_SelectedSourceChanged(object sender, EventArgs e)
    {
      if (bLoading)
      {
        return;
      }
      GetSelectedSources(_objectMap);
      ConfigureInputSource();
      _ToolUtilities.NotifySourceChange();
    }

    /// <summary>
    /// After the mapper asks for a schema refresh, SetupMapper rebuilds the destination tree. Any
    /// failure to regenerate the XSLT is ignored, so the refreshed tree is kept.
    /// </summary>
    private void xmlMapper_SchemaRefreshed(object sender, EventArgs e)
    {
      SetupMapper();
      try
      {
        xmlMapper.RefreshXSLT();
      }
      catch
      {
      }
    }

    private void btnMemoryConfig_Click(object sender, EventArgs e)
    {
      // Opens the memory manager of the supplied configuration with this form as owner.
      // ToolMemoryConfig must be set before the button is used.
      _ToolMemoryConfig.ShowMemoryManager(this);
    }

    /// <summary>
    /// Rebuilds the object list for the newly selected connection, except during a drop, where
    /// OnDragDropText configures the connection itself. Listeners are notified in both cases.
    /// </summary>
    private void cmbConnections_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!isWithinVariableConnectionDrop)
      {
        ConfigureConnection((ConnectionProperties)cmbConnections.SelectedItem);
      }
      if (SelectedConnectionChanged != null)
      {
        this.SelectedConnectionChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Only text drops are accepted, and the text is taken as a dynamic connection expression.
    /// </summary>
    private void cmbConnections_DragDrop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.Text))
      {
        string dragDataTextAsString = e.Data.GetData(DataFormats.Text).ToString();
        // let the drop finish before the connection prompt is shown
        this.BeginInvoke(new Action(() => OnDragDropText(dragDataTextAsString)));
      }
    }

    /// <summary>
    /// Without a Copy effect set here, the drop is refused and DragDrop is not raised.
    /// </summary>
    private void cmbConnections_DragOver(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.Text))
      {
        e.Effect = DragDropEffects.Copy;
      }
    }

    /// <summary>
    /// While the mapper is in free-type XSLT mode, the object and operation selectors and their
    /// labels are disabled; leaving that mode enables them again.
    /// </summary>
    private void xmlMapper_FreeTypeChanged(object sender, EventArgs e)
    {
      bool enableSelection = !xmlMapper.FreeTypeXSLT;
      cmbObjects.Enabled = enableSelection;
      cmbOperations.Enabled = enableSelection;
      lblDestObject.Enabled = enableSelection;
      lblOperation.Enabled = enableSelection;
    }

    private void xmlMapper_TabChanged(object sender, EventArgs e)
    {
      // object and operation can only be changed on the mapping page of the mapper
      bool enableSelection = (xmlMapper.TabControl1.SelectedIndex == 0);
      cmbObjects.Enabled = enableSelection;
      cmbOperations.Enabled = enableSelection;
      lblDestObject.Enabled = enableSelection;
      lblOperation.Enabled = enableSelection;
    }

    /// <summary>
    /// Owner-drawn painting for cmbObjects items. An index of -1 means there is no item to draw, so
    /// nothing is painted.
    /// </summary>
    private void cmbObjects_DrawItem(object sender, DrawItemEventArgs e)
    {
      if (e.Index == -1)
      {
        return;
      }

      string itemText = cmbObjects.Items[e.Index].ToString();

      if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
      {
        // show the full text of items that are wider than the combo box
        SizeF textSize = new SizeF();
        // The text is measured with the Graphics of a throwaway 16 by 16 bitmap. An empty name
        // leaves the size at zero, so it never gets a tooltip.
        using (Bitmap bmp = new Bitmap(16, 16))
        {
          using (Graphics g = Graphics.FromImage(bmp))
          {
            if (!String.IsNullOrEmpty(itemText))
            {
              textSize = g.MeasureString(itemText, cmbObjects.Font);
            }
          }
        }

        // Visible drop-down height in pixels. With ItemHeight 13 and MaxDropDownItems 20, five
        // items give 65; thirty items give 260, because only 20 rows are visible.
        int dropDownHeight;
        if (cmbObjects.MaxDropDownItems > cmbObjects.Items.Count)
        {
          dropDownHeight = cmbObjects.ItemHeight * cmbObjects.Items.Count;
        }
        else
        {
          dropDownHeight = cmbObjects.ItemHeight * cmbObjects.MaxDropDownItems;
        }

        // A tooltip is shown when the measured text plus a 5 pixel margin reaches the box width
        // and the item lies inside the visible drop-down area. For example, a 200 pixel name in
        // the 202 pixel wide box qualifies, since 205 is at least 202.
        if (textSize.Width + 5f >= cmbObjects.Width && e.Bounds.Y >= 0 && e.Bounds.Y < dropDownHeight)
        {
          if (!bHiding && cmbObjects.DroppedDown)
          {
            // The tooltip is hidden and shown again at the drawn item's row, so it follows the
            // highlight. Its hover text is set to the currently selected item.
            toolTip.Hide(cmbObjects);
            if (cmbObjects.SelectedItem != null)
            {
              toolTip.SetToolTip(cmbObjects, cmbObjects.SelectedItem.ToString());
            }
            toolTip.Show(itemText, cmbObjects, new Point(1, e.Bounds.Y + cmbObjects.Top - 8));
          }
        }
        else
        {
          toolTip.Hide(cmbObjects);
        }
      }

      // Every item, highlighted or not, is drawn with the background and foreground colours of its
      // state.
      e.DrawBackground();
      using (SolidBrush brush = new SolidBrush(e.ForeColor))
      {
        e.Graphics.DrawString(itemText, e.Font, brush, new Point(e.Bounds.X, e.Bounds.Y));
      }
    }

    /// <summary>
    /// Opening the list allows tooltips again.
    /// </summary>
    private void cmbObjects_DropDown(object sender, EventArgs e)
    {
      bHiding = false;
    }

    private void cmbObjects_DropDownClosed(object sender, EventArgs e)
    {
      // Closing suppresses tooltips for draw calls that arrive after the list closes, and removes
      // any tooltip still shown.
      bHiding = true;
      toolTip.Hide(cmbObjects);
    }
    #endregion

    private System.ComponentModel.IContainer components;
    private Button okButton;
    private Button cancelButton;
    protected System.Windows.Forms.TabControl configTabControl;
    protected System.Windows.Forms.TabPage generalTab;
    protected System.Windows.Forms.TabPage optionsTab;
    protected System.Windows.Forms.TabPage connectionTab;
    protected System.Windows.Forms.TabPage mappingTab;
    private RALVANO.VSControls.DescriptionControl descriptionControl;
    private RALVANO.VSControls.NameControl nameControl;
    private RALVANO.VSControls.TaskFail taskFailOptions;
    private RALVANO.VSControls.StepFail stepFailOptions;
    /// <summary>
    /// Mapping control showing the source and destination trees. Its MappingLinks, DynamicDataList,
    /// XSLTDocument and FreeTypeXSLT are what SaveData stores.
    /// </summary>
    private XMLtoXMLMapperControl xmlMapper;
    private System.Windows.Forms.Label lblDestObject;
    private System.Windows.Forms.Label lblOperation;
    private System.Windows.Forms.Button btnMemoryConfig;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// Input source selector on the General tab; its type and selection decide the source schema.
    /// </summary>
    protected StepDataSourceControl stepDataSource;
    public System.Windows.Forms.ComboBox cmbObjects;
    public System.Windows.Forms.ComboBox cmbOperations;
    public System.Windows.Forms.ComboBox cmbConnections;
    private System.Windows.Forms.GroupBox nullProcessingOptionsGroup;
    /// <summary>
    /// Only one of these three radio buttons can be checked at a time. SaveData encodes the choice
    /// as 0, 1 or 2, and passNullsRadio starts disabled and hidden.
    /// </summary>
    private System.Windows.Forms.RadioButton passNullsAsEmptyRadio;
    private System.Windows.Forms.RadioButton passNullsRadio;
    private System.Windows.Forms.RadioButton ignoreNullsRadio;
    #region Protected Members

    /// <summary>
    /// This method is responsible for assigning all form controls with the proper values taken from the
    /// stepSettings data store.
    /// </summary>
    protected virtual void LoadData()
    {
      // The dialog is centred on its owner before any control is filled.
      this.CenterToParent();

      // In design mode no settings are read, and the controls keep their designer values.
      if (!this.DesignMode)
      {
        try
        {
          // Set for the whole load and cleared in the finally block, including on every early
          // return below.
          bLoading = true;

          nameControl.Text = _stepSettings.Name;
          descriptionControl.Text = _stepSettings.Description;

          // Without global settings no connections can be listed. The form shows a message and
          // closes itself on the next timer tick.
          if (_globalSettings == null)
          {
            MessageBox.Show(iwitsdkn.GlobalConfigurationHasNotBeenSetUp, this.Text);
            timer1.Enabled = true;
            return;
          }

          //get conections
          string conXml;
          try
          {
            // Connections are stored encrypted in the global settings and decrypted with
            // _encryptionKey. A missing field is handled the same way as an empty one.
            conXml = (string)_globalSettings.GetEncryptedField("Connections", _encryptionKey);
          }
          catch (FieldNotFoundException)
          {
            conXml = null;
          }

          if (conXml != null)
          {
            XmlDocument docConnections = new XmlDocument();
            docConnections.LoadXml(conXml);
            // Each ToolConnection element anywhere in the document becomes one
            // ConnectionProperties item in the list, in document order.
            XmlNodeList connectionItems = docConnections.SelectNodes("//ToolConnection");

            // A connections document with no ToolConnection elements is handled like a missing
            // field: a message, then the timer closes the form.
            if (connectionItems.Count == 0)
            {
              HandleNoConnectionsDefined();
              return;
            }
            else
            {
              foreach (XmlNode connectionItem in connectionItems)
              {
                cmbConnections.Items.Add(new ConnectionProperties(connectionItem));
              }
            }
          }
          else
          {
            HandleNoConnectionsDefined();
            return;
          }


          // These four reads share one try block, so a missing field stops the remaining reads and
          // leaves their strings empty. A new step without a Connection field therefore skips the
          // connection setup below.
          bool UseMultipleTransactions;
          string connection = "";
          string dynamicConnection = "";
          string connectionId = "";
          try
          {
            UseMultipleTransactions = (bool)_stepSettings.GetField("UseMultipleTransactions");
            connection = _stepSettings.GetField("Connection").ToString();
            dynamicConnection = _stepSettings.GetField("ConfigConnection").ToString();
            connectionId = _stepSettings.GetField("ConnectionID").ToString();
          }
          catch (FieldNotFoundException)
          {
          }

          // A saved connection is matched first by ID, then by display name; a dynamic expression
          // is restored as text, and anything else asks the user to pick a replacement. Setting
          // SelectedIndex raises cmbConnections_SelectedIndexChanged, which fills the object list.
          if (connection.Length > 0)
          {
            // saved step; configure the connection/database combo boxes appropriately
            if (cmbConnections.Items.IndexOf(connectionId) > -1)
            {
              cmbConnections.SelectedIndex = cmbConnections.Items.IndexOf(connectionId);
            }
            else if (cmbConnections.Items.IndexOf(connection) > -1)
            {
              cmbConnections.SelectedIndex = cmbConnections.Items.IndexOf(connection);
            }
            else if (Utilities.GetDynamicDataType(connection) != DynamicDataTypes.None)
            {
              // A dynamic expression is restored as free text. If the connection saved with it is
              // still listed, that connection configures the object list directly.
              cmbConnections.Text = connection;
              if (cmbConnections.Items.IndexOf(dynamicConnection) > -1)
              {
                configConnectionConfig = (ConnectionProperties)cmbConnections.Items[cmbConnections.Items.IndexOf(dynamicConnection)];
                ConfigureConnection((ConnectionProperties)configConnectionConfig);
              }
              else
              {
                // bring up configuration in prompt form 
                ConnectionPromptForm promptForm = new ConnectionPromptForm(true, dynamicConnection);
                // The prompt lists every configured connection and is opened with the saved design
                // connection name. Cancelling it aborts the load and closes the form through the
                // timer.
                foreach (ConnectionProperties connectionProps in cmbConnections.Items)
                {
                  promptForm.connectionsList.Items.Add(connectionProps);
                }
                if (promptForm.ShowDialog() == DialogResult.OK)
                {
                  // The list selection is cleared so that only the expression text stands for the
                  // connection. configConnectionConfig keeps the chosen connection for schema
                  // lookups and for saving.
                  cmbConnections.SelectedItem = null;
                  configConnectionConfig = (ConnectionProperties)promptForm.connectionsList.SelectedItem;
                  ConfigureConnection((ConnectionProperties)configConnectionConfig);
                }
                else
                {
                  MessageBox.Show(iwitsdkn.AConnectionWasNotSelected, this.Text);
                  timer1.Enabled = true;
                  return;
                }
              }
            }
            else
            {
              // The saved connection is not listed under its ID or its name, so the prompt offers
              // the current connections in its place.
              ConnectionPromptForm promptForm = new ConnectionPromptForm(true, connection);
              foreach (ConnectionProperties connectionProps in cmbConnections.Items)
              {
                promptForm.connectionsList.Items.Add(connectionProps);
              }
              if (promptForm.ShowDialog() == DialogResult.OK)
              {
                cmbConnections.SelectedItem = null;

                configConnectionConfig = (ConnectionProperties)promptForm.connectionsList.SelectedItem;
                // The chosen connection's display name replaces the saved one and is selected in
                // the list, so SaveData stores the new name and ID.
                connection = configConnectionConfig.ToString();
                cmbConnections.SelectedIndex = cmbConnections.Items.IndexOf(connection);
                ConfigureConnection((ConnectionProperties)configConnectionConfig);
              }
              else
              {
                MessageBox.Show(iwitsdkn.AConnectionWasNotSelected, this.Text);
                timer1.Enabled = true;
                return;
              }
            }
          }

          // Fresh documents are created on each load. When the step has no saved trees, they stay
          // empty until the source and destination schemas fill them.
          sourceTreeXmlDocument = new XmlDocument();
          destinationTreeXmlDocument = new XmlDocument();
          //configure the source/destination tree XMLs
          string sourceXML = "";
          string destinationXML = "";
          // Both tree fields share one try block, so a missing source tree also leaves the
          // destination tree unread.
          try
          {
            sourceXML = _stepSettings.GetField("SourceTreeXML").ToString();
            destinationXML = _stepSettings.GetField("DestinationTreeXML").ToString();
          }
          catch (FieldNotFoundException)
          {
          }
          if (sourceXML.Length > 0)
          {
            sourceTreeXmlDocument.LoadXml(sourceXML);
          }
          if (destinationXML.Length > 0)
          {
            destinationTreeXmlDocument.LoadXml(destinationXML);
          }

          //Set up the input to the mapping control
          ICustomMappableObjects customMappableObjects = (ICustomMappableObjects)_MappableObjects;
          // Program-variable objects registered under a fixed GUID are offered to the data source
          // control as possible sources.
          IList<IMappableObject> iWitsObjects = customMappableObjects.GetObjects(ObjectType.ProgramVariable, new Guid("A9777EF8-B96B-4536-A292-6BFE6F60492B"));

          stepDataSource.SetupData(iWitsObjects);

          try
          {
            // The saved type decides where the source comes from: a task step from the object map
            // entry "InputData", a custom schema from the stored SelectedDataSource value,
            // otherwise none.
            stepDataSource.DataSourceType = (DataSourceTypeValues)_stepSettings.GetField("DataSourceType");
            switch (stepDataSource.DataSourceType)
            {
              case DataSourceTypeValues.TaskStepSource:
                IMappableObject retrievedStep = _objectMap.Item("InputData");
                stepDataSource.SelectedSource = retrievedStep;
                break;
              case DataSourceTypeValues.CustomSchemaSource:
                stepDataSource.SelectedSource = _stepSettings.GetField("SelectedDataSource");
                break;
              default:
                stepDataSource.SelectedSource = null;
                break;
            }
          }
          catch (FieldNotFoundException)
          {
          }
          try
          {
            // SourceVariable is read in its own try block, so a step saved without it still loads
            // its data source type.
            stepDataSource.InputVariable = _stepSettings.GetField("SourceVariable").ToString();
          }
          catch (FieldNotFoundException)
          {
          }
          // Builds the source tree from the restored source. bLoading is still set, so the mapper
          // part reuses the stored destination schema.
          ConfigureInputSource();

          //Configure the error handling options
          try
          {
            // Both failure options share one try block. When StepFailOption is missing, both
            // controls keep their designer default of Continue.
            stepFailOptions.Value = (StepFailOptions)_stepSettings.GetField("StepFailOption");
            taskFailOptions.Value = (TaskFailOptions)_stepSettings.GetField("TaskFailOption");
          }
          catch (FieldNotFoundException)
          {
          }
          //Configure the Null processing option
          NullProcessingOptions nullProcessingOption = NullProcessingOptions.IgnoreNulls;
          // IgnoreNulls is the default for steps without this field. The stored value is the
          // integer that SaveData wrote, cast back to NullProcessingOptions, and exactly one radio
          // button is then checked from it.
          try
          {
            nullProcessingOption = (NullProcessingOptions)_stepSettings.GetField("NullProcessingOption");
          }
          catch (FieldNotFoundException)
          {
            ignoreNullsRadio.Checked = true;
          }
          ignoreNullsRadio.Checked = (nullProcessingOption == NullProcessingOptions.IgnoreNulls);
          passNullsRadio.Checked = (nullProcessingOption == NullProcessingOptions.PassNulls);
          passNullsAsEmptyRadio.Checked = (nullProcessingOption == NullProcessingOptions.PassNullsAsEmpty);

          try
          {
            // The destination schema is parsed without a validation handler. The output schema
            // falls back to the same object when the stored OutputSchema value is null.
            string sSchema = _stepSettings.GetField("DestinationSchema").ToString();
            StringReader stringReader = new StringReader(sSchema);
            destinationSchema = System.Xml.Schema.XmlSchema.Read(stringReader, null);
            object outputschemaObj = _stepSettings.GetField("OutputSchema");
            if (outputschemaObj == null)
            {
              outputSchema = destinationSchema;
            }
            else
            {
              stringReader = new StringReader(outputschemaObj.ToString());
              outputSchema = System.Xml.Schema.XmlSchema.Read(stringReader, null);
            }
          }
          catch (FieldNotFoundException)
          {
          }

          OperationComboItem selectedOperation = null;
          try
          {
            // The saved operation is an OperationComboItem value. It is matched by name against
            // the rebuilt list further down.
            selectedOperation = (OperationComboItem)_stepSettings.GetField("Operation");
          }
          catch (FieldNotFoundException)
          {
          }
          try
          {
            // Matching uses ConnectorComboItem.Equals, so only the object name counts, and an
            // object missing from the list gives index -1 and no selection. The
            // SelectedIndexChanged this raises runs SetupMapper while bLoading is set, which is
            // why destinationSchema is read before this point.
            cmbObjects.SelectedIndex = cmbObjects.Items.IndexOf((ConnectorConfigForm.ConnectorComboItem)_stepSettings.GetField("Object"));
          }
          catch (FieldNotFoundException)
          {
          }
          catch (Exception)
          {
            // Any other failure, such as a stored value of another type, is reported and then
            // passed on out of LoadData.
            MessageBox.Show("Selected Object does not exist.", this.Text);
            throw;
          }
          // Saved steps rebuild the operation list from the selected object's allowed operations;
          // an empty string leaves the list empty.
          if (!_IsNewStep)
          {
            string allowedOperationsXML = "";
            if (cmbObjects.SelectedItem != null)
            {
              allowedOperationsXML = ((ConnectorComboItem)cmbObjects.SelectedItem).OperationsXML;
            }
            SetAllowedOperationsInDropDown(allowedOperationsXML);
          }
          // OperationComboItem.Equals compares names, so the saved operation is reselected even
          // though the list holds new instances. A null saved operation matches nothing, and
          // selecting one raises cmbOperation_SelectedIndexChanged.
          foreach (ConnectorConfigForm.OperationComboItem operation in cmbOperations.Items)
          {
            if (operation.Equals(selectedOperation))
            {
              cmbOperations.SelectedItem = operation;
              break;
            }
          }

          // Starts as an empty list so the mapper gets a list even when TreeMappings is missing.
          // TreeDynamicData is read in the same try block, so it stays unset in that case.
          _xmlMapperLinks = new List<MappingLink>();

          try
          {
            _xmlMapperLinks = (List<MappingLink>)_stepSettings.GetField("TreeMappings");
            _dynamicData = (List<DynamicData>)_stepSettings.GetField("TreeDynamicData");
          }
          catch (FieldNotFoundException)
          {
          }

          //load xmlMapper
          try
          {
            // FreeTypeXSLT is read first; when it is missing, RequestXSLT is not read either.
            xmlMapper.FreeTypeXSLT = (bool)_stepSettings.GetField("FreeTypeXSLT");
            xmlMapper.XSLTDocument = _stepSettings.GetField("RequestXSLT").ToString();
          }
          catch (FieldNotFoundException)
          {
          }
          // The mapper receives the trees, links and dynamic data together, after all the schema
          // work above is done.
          xmlMapper.InitializeControl(sourceTreeXmlDocument, destinationTreeXmlDocument, _xmlMapperLinks, _dynamicData);

          // New steps open on the General tab, where the name is entered; saved steps open on the
          // Mapping tab.
          if (this._IsNewStep)
          {
            configTabControl.SelectedTab = this.generalTab;
          }
          else
          {
            configTabControl.SelectedTab = this.mappingTab;
          }
        }
        catch (Exception)
        {
          throw;
        }
        finally
        {
          bLoading = false;
        }
      }
    }

    /// <summary>
    /// Reports that no connections are configured and enables timer1, which closes the form after
    /// it is shown. Callers return right after this call.
    /// </summary>
    private void HandleNoConnectionsDefined()
    {
      MessageBox.Show(iwitsdkn.NoConnectionsHaveBeenSetUp, this.Text);
      timer1.Enabled = true;
    }

    /// <summary>
    /// May be overridden by derived classes to add validation behavior for option fields.
    /// </summary>
    /// <returns>True when all option fields pass validation checking.</returns>
    protected virtual bool SaveData()
    {
      //set the step name as well as description
      try
      {
        // When the store rejects the name with NameNotUniqueException, the General tab and the
        // name box get focus and nothing further is saved.
        _stepSettings.Name = nameControl.Text;
      }
      catch (NameNotUniqueException)
      {
        this.configTabControl.SelectTab(this.generalTab);
        this.nameControl.Select();
        return false;
      }

      _stepSettings.Description = descriptionControl.Text;

      _stepSettings.SetField("StepFailOption", stepFailOptions.Value);
      _stepSettings.SetField("TaskFailOption", taskFailOptions.Value);

      // Encodes the radio group as one integer: 1 when passNullsRadio is checked, 2 when
      // passNullsAsEmptyRadio is checked, 0 for ignoreNullsRadio. Only one button in the group can
      // be checked, so the sum never reaches 3.
      int NullProcessingOptionConfigValue = ((passNullsRadio.Checked == true) ? 1 : 0) + ((passNullsAsEmptyRadio.Checked == true) ? 2 : 0);
      _stepSettings.SetField("NullProcessingOption", NullProcessingOptionConfigValue);
      //check for valid connection
      if (cmbConnections.SelectedItem != null)
      {
        // A list connection is stored by display name and by ID, which LoadData tries in the
        // reverse order. ConfigConnection is emptied because no expression is in use.
        _stepSettings.SetField("Connection", cmbConnections.SelectedItem.ToString());
        _stepSettings.SetField("ConnectionID", ((ConnectionProperties)cmbConnections.SelectedItem).Id);
        _stepSettings.SetField("ConfigConnection", "");
      }
      else
      {
        // With no list item and no text there is no connection at all, so the Connection tab is
        // shown with focus on the box.
        if (cmbConnections.Text.Length < 1)
        {
          MessageBox.Show(this, iwitsdkn.AConnectionMustBeSelected, this.Text);
          this.configTabControl.SelectTab(this.connectionTab);
          this.cmbConnections.Select();
          return false;
        }
        // Free text is a dynamic connection expression. ConfigConnection records the connection
        // chosen for it at design time, which LoadData uses to configure the form again.
        // configConnectionConfig is set by a drop or the load prompt; a typed expression saves it
        // empty.
        _stepSettings.SetField("Connection", cmbConnections.Text);
        if (Utilities.GetDynamicDataType(cmbConnections.Text) != DynamicDataTypes.None)
        {
          _stepSettings.SetField("ConfigConnection", configConnectionConfig != null ? configConnectionConfig.ToString() : "");
        }
        else
        {
          _stepSettings.SetField("ConfigConnection", "");
        }
      }

      //check for valid object
      if (cmbObjects.SelectedItem == null)
      {
        // The object and operation checks both send the user to the Mapping tab, with focus on the
        // selector that is empty.
        MessageBox.Show(this, iwitsdkn.AnObjectMustBeSelected, this.Text);
        this.configTabControl.SelectTab(this.mappingTab);
        this.cmbObjects.Select();
        return false;
      }

      //check for valid operation
      if ((cmbOperations.SelectedItem == null) || (cmbOperations.SelectedItem.ToString() == ""))
      {
        MessageBox.Show(this, iwitsdkn.AnOperationMustBeSelected, this.Text);
        this.configTabControl.SelectTab(this.mappingTab);
        this.cmbOperations.Select();
        return false;
      }

      StringWriter stringWriter;
      //destination Schema
      if (destinationSchema == null)
      {
        // Without a destination schema nothing can be stored for the mapping. This is the state
        // SetupMapper leaves when it gets no schema for the selected object and operation.
        MessageBox.Show(this, iwitsdkn.ObjectSchemaIsEmpty, this.Text);
        this.configTabControl.SelectTab(this.mappingTab);
        this.cmbOperations.Select();
        return false;
      }
      stringWriter = new StringWriter();
      // Each schema is serialised to text with XmlSchema.Write and stored as a string. LoadData
      // parses the destination and output schemas back with XmlSchema.Read.
      destinationSchema.Write(stringWriter);
      _stepSettings.SetField("DestinationSchema", stringWriter.ToString());

      //source Schema
      stringWriter = new StringWriter();
      // sourceSchema comes from ConfigureInputSource; with no source selected, it is the minimal
      // Root schema.
      sourceSchema.Write(stringWriter);
      _stepSettings.SetField("SourceSchema", stringWriter.ToString());

      //output Schema
      stringWriter = new StringWriter();
      outputSchema.Write(stringWriter);
      _stepSettings.SetField("OutputSchema", stringWriter.ToString());

      //InputData node schema
      inputdataNodeSchema = GenerateInputDataSchema(destinationSchema, xmlMapper.MappingLinks);
      // The input-data schema keeps only the destination elements that some mapping link targets,
      // under an element renamed INPUTDATA; see BuildMappedColumnsNode.
      stringWriter = new StringWriter();
      inputdataNodeSchema.Write(stringWriter);
      _stepSettings.SetField("InputDataNodeSchema", stringWriter.ToString());

      // The data source type is stored before the branch below, which stores what each type needs
      // and blanks the other fields.
      _stepSettings.SetField("DataSourceType", stepDataSource.DataSourceType);
      //selected source
      _objectMap.Clear();
      // _objectMap was cleared first, so a previous task-step source does not survive a change to
      // another type. Only a task step goes into the map; a custom source is stored as a field,
      // together with its input variable.
      switch (stepDataSource.DataSourceType)
      {
        case DataSourceTypeValues.TaskStepSource:
          if (stepDataSource.SelectedSource != null)
          {
            _objectMap.Add("InputData", (IMappableObject)stepDataSource.SelectedSource);
          }
          _stepSettings.SetField("SelectedDataSource", null);
          _stepSettings.SetField("SourceVariable", "");
          break;
        case DataSourceTypeValues.CustomSchemaSource:
          _stepSettings.SetField("SelectedDataSource", stepDataSource.SelectedSource);
          _stepSettings.SetField("SourceVariable", stepDataSource.InputVariable);
          break;
        default:
          _stepSettings.SetField("SelectedDataSource", null);
          _stepSettings.SetField("SourceVariable", "");
          break;
      }
      // The rebuilt map is handed to the store as the step's object map.
      _stepSettings.SetObjectMapField(_objectMap);

      //source XML mapping tree
      stringWriter = new StringWriter();
      // The trees are written through XmlTextWriter into strings, which LoadData loads back into
      // the tree documents.
      XmlTextWriter xWtr = new XmlTextWriter(stringWriter);
      this.sourceTreeXmlDocument.WriteTo(xWtr);
      _stepSettings.SetField("SourceTreeXML", stringWriter.ToString());

      //destination XML mapping tree
      stringWriter = new StringWriter();
      xWtr = new XmlTextWriter(stringWriter);
      this.destinationTreeXmlDocument.WriteTo(xWtr);
      _stepSettings.SetField("DestinationTreeXML", stringWriter.ToString());

      //XmlMapper mappings
      this._xmlMapperLinks = xmlMapper.MappingLinks;
      this._dynamicData = xmlMapper.DynamicDataList;
      // Required destination nodes are checked against the links now in the mapper, not against
      // the ones loaded at start.
      if (!ValidateRequiredFields(_xmlMapperLinks))
      {
        MessageBox.Show(this, iwitsdkn.ObjectMappingNotCompleted, this.Text);
        return false;
      }
      _stepSettings.SetField("TreeMappings", this._xmlMapperLinks);
      _stepSettings.SetField("TreeDynamicData", this._dynamicData);
      // The XSLT generated or typed in the mapper is stored together with the free-type flag. The
      // operation and object items are stored as objects that LoadData casts back.
      _stepSettings.SetField("RequestXSLT", xmlMapper.XSLTDocument);
      _stepSettings.SetField("FreeTypeXSLT", xmlMapper.FreeTypeXSLT);
      _stepSettings.SetField("Operation", cmbOperations.SelectedItem);

      //set UseMultipleTransactions from forced value
      bool useMultipleTransactions = true;
      // UseMultipleTransactions is written as true, whatever value was loaded.
      _stepSettings.SetField("UseMultipleTransactions", useMultipleTransactions);
      //set object
      _stepSettings.SetField("Object", cmbObjects.SelectedItem);

      return true;
    }

    /// <summary>
    /// Builds the input-data schema. The given schema becomes an XmlDocument,
    /// BuildMappedColumnsNode extracts its mapped columns into a new empty schema document as an
    /// INPUTDATA element, and that document is converted back into an XmlSchema. SaveData passes
    /// destinationSchema as the argument.
    /// </summary>
    private static System.Xml.Schema.XmlSchema GenerateInputDataSchema(System.Xml.Schema.XmlSchema outputSchema, List<MappingLink> treeMappings)
    {
      // build an xmldocument from the schema in order to use the xmlschema with a mapperControl
      XmlDocument xmlDocOfOutputSchema = XmlUtils.XmlDocFromXmlSchema(outputSchema);

      // now build a new empty document to hold the new schema
      var outputSchemaOfMappedColumns = new XmlSchema();
      // An empty XmlSchema gives a document with just the schema root, which then receives the
      // INPUTDATA element.
      XmlDocument xmlDocHoldingMappedColumnsSchema = XmlUtils.XmlDocFromXmlSchema(outputSchemaOfMappedColumns);

      // now build an XmlNode for the mapped columns
      XmlNode mappedColumnsNode = BuildMappedColumnsNode(xmlDocOfOutputSchema, xmlDocHoldingMappedColumnsSchema, treeMappings);

      // add the node to the xmldocument
      xmlDocHoldingMappedColumnsSchema.DocumentElement.AppendChild(mappedColumnsNode);

      // now create the xmlschema
      System.Xml.Schema.XmlSchema xmlschemaOfMappedColumns = XmlUtils.XmlSchemaFromXmlDoc(xmlDocHoldingMappedColumnsSchema);
      return xmlschemaOfMappedColumns;
    }

    /// <summary>
    /// Walks an example instance tree depth first and builds backslash paths that start with a
    /// backslash. With an empty seed, the root Root gives \Root and its child Name gives
    /// \Root\Name. Each node with an attribute named exactly Required whose value is "true" in any
    /// case adds its path to listRequired. The return value is always true.
    /// </summary>
    private bool BuildRequiredFieldPaths(XmlNode xmlNode, StringBuilder nodePath, ref List<string> listRequired)
    {
      StringBuilder sbAddBuildPath = new StringBuilder();
      if (xmlNode != null)
      {
        bool bRequired = false;
        sbAddBuildPath.Append(nodePath.ToString());
        sbAddBuildPath.Append(@"\");
        sbAddBuildPath.Append(xmlNode.Name);

        foreach (XmlAttribute thisAttribute in xmlNode.Attributes)
        {
          if (thisAttribute.Name == "Required" && thisAttribute.Value.ToLower() == "true")
          {
            //found a required value; stop cycling through the others for this particular node
            bRequired = true;
            break;
          }
        }

        //if it's required, add it to the required column list
        if (bRequired == true)
        {
          listRequired.Add(sbAddBuildPath.ToString());
        }

        //add its children if they exist too
        foreach (XmlNode childNode in xmlNode.ChildNodes)
        {
          BuildRequiredFieldPaths(childNode, sbAddBuildPath, ref listRequired);
        }
      }
      //it'll always return true right now, but might be used in the future to validate things
      return true;
    }

    /// <summary>
    /// Builds an example document from the mapper's OutputDataSchema, which SetupMapper sets to the
    /// destination schema, and collects every required path from it. Returns false at the first
    /// path that no link's DestinationNodePath equals; with no required nodes it returns true.
    /// </summary>
    private bool ValidateRequiredFields(List<MappingLink> xmlMappings)
    {
      List<string> listRequiredColumns = new List<string>();

      SchemaUtils schemaUtils = new SchemaUtils();
      string sResponseDocXml;
      XmlDocument emptyResponseXmlDoc = new XmlDocument();
      StringBuilder sbSeedPath = new StringBuilder("");

      sResponseDocXml = schemaUtils.CreateTreeExampleXML(xmlMapper.OutputDataSchema);
      emptyResponseXmlDoc.LoadXml(sResponseDocXml);

      //recursively build list of all required paths
      BuildRequiredFieldPaths(emptyResponseXmlDoc.DocumentElement, sbSeedPath, ref listRequiredColumns);

      //every required path must be mapped
      foreach (string sRequiredColumnPath in listRequiredColumns)
      {
        bool bFoundMap = false;

        foreach (MappingLink mapping in xmlMappings)
        {
          // This is an exact string match, so a link path must have the same leading backslash and
          // the same casing as the built path.
          if (mapping.DestinationNodePath.ToString() == sRequiredColumnPath)
          {
            bFoundMap = true;
            break;
          }
        }

        if (bFoundMap == false)
        {

          //it wasn't mapped; the config isn't valid, so throw an error
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Brings the operation list, the filter settings, the destination schema and the destination
    /// tree in line with the current object and operation selections.
    /// </summary>
    private void SetupMapper()
    {

      // Repopulating cmbOperations below raises its SelectedIndexChanged, which calls back here;
      // this guard turns that nested call into a no-op.
      if (isWithinSetupMapper)
        return;
      try
      {
        ConnectorConfigForm.ConnectorComboItem connectorCombo = (ConnectorConfigForm.ConnectorComboItem)cmbObjects.SelectedItem;
        Cursor.Current = Cursors.WaitCursor;
        //set wait cursor while processing...it can be slow.
        isWithinSetupMapper = true;

        string allowedOperationsXML = "";

        if (connectorCombo != null)
        {
          allowedOperationsXML = connectorCombo.OperationsXML;
        }
        // The operation list is rebuilt on every call, and the previous operation stays selected
        // when the new object also offers it.
        SetAllowedOperationsInDropDown(allowedOperationsXML);

        OperationComboItem operation = (OperationComboItem)cmbOperations.SelectedItem;

        // Filtering comes from the selected operation. Without an operation, filtering is turned
        // off, and the mapper keeps its previous FilterConditions.
        if (operation != null)
        {
          xmlMapper.FilterSettings = ((OperationComboItem)cmbOperations.SelectedItem).Filtering;
          xmlMapper.FilterConditions = ((OperationComboItem)cmbOperations.SelectedItem).FilterConditions;
        }
        else
        {
          xmlMapper.FilterSettings = FilterSettings.NoFiltering;
        }

        // A schema is needed only when both an object and an operation are chosen; otherwise the
        // destination tree is left as it is.
        if (connectorCombo != null && operation != null)
        {
          System.Xml.Schema.XmlSchema schema = null;

          // During load and during input-source changes, the stored schema is reused and no schema
          // is fetched for the selection.
          if (bLoading || bVariableSourceChanged)
          {
            schema = this.destinationSchema;
          }
          else
          {
            try
            {
              ConnectionProperties connectionProps = this.GetSelectedConnection();
              try
              {
                // GetOperationSchema gives the input schema when called with false and the output
                // schema when called with true. A NotImplementedException falls back to the
                // object's schema file for the input, and to reusing the input schema for the
                // output.
                schema = this.GetOperationSchema(connectionProps, connectorCombo.ObjectName, operation.OperationName, false);
              }
              catch (NotImplementedException)
              {
                schema = GetObjectSchema(connectionProps, connectorCombo.ObjectName);
              }

              try
              {
                outputSchema = GetOperationSchema(connectionProps, connectorCombo.ObjectName, operation.OperationName, true);
              }
              catch (NotImplementedException)
              {
                outputSchema = schema;
              }

              // A null schema clears both stored schemas, so SaveData refuses to save until an
              // object and operation with a schema are chosen.
              if (schema != null)
              {
                destinationSchema = schema;
              }
              else
              {
                destinationSchema = null;
                outputSchema = null;
                MessageBox.Show(iwitsdkn.ObjectSchemaIsEmpty, this.Text);
                return;
              }
            }
            catch (Exception xcp)
            {
              // Any other failure is shown with its full exception text and leaves the mapper
              // unchanged. The finally block still resets the guard and the cursor.
              MessageBox.Show(iwitsdkn.UnableToGetObjectSchema + xcp.ToString(), this.Text);
              return;
            }
          } // if
          if (schema != null)
          {
            // The schema set compiles the schema with a URL resolver for includes and imports, and
            // with the unique particle attribution check off. With no validation handler attached,
            // compile errors throw out of SetupMapper.
            XmlUrlResolver resolver = new XmlUrlResolver();
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.XmlResolver = resolver;
            schemaSet.Add(schema);
            schemaSet.CompilationSettings.EnableUpaCheck = false;
            schemaSet.Compile();
            SchemaUtils util = new SchemaUtils();
            string response = "";
            try
            {
              // CreateTreeExampleXML turns the schema into an example instance, which is used as
              // the destination tree.
              response = util.CreateTreeExampleXML(schema);
            }
            catch (Exception xcp)
            {
              MessageBox.Show(xcp.Message, this.Text);
            }
            this.destinationTreeXmlDocument.LoadXml(response);
            // The mapper keeps the schema as OutputDataSchema, which ValidateRequiredFields reads
            // later.
            xmlMapper.OutputDataSchema = schema;
            xmlMapper.SetDestinationTreeXML(this.destinationTreeXmlDocument);
            if ((false == this.bLoading) || (false == this.bVariableSourceChanged))
            {
              // Existing link lines are recalculated against the new tree positions, and the
              // control is repainted.
              xmlMapper.RecalculateAllLinkLines();
              xmlMapper.Refresh();
            }
          }
          else
          {
            MessageBox.Show("Unable to update mapper, There is no schema available");
          }
        }
      }
      catch (Exception xcp)
      {
        throw xcp;
      }
      finally
      {
        // Reset in the finally block, so an exception or early return cannot leave SetupMapper
        // permanently disabled.
        isWithinSetupMapper = false;
        Cursor.Current = Cursors.Default;
      }
    } //  Private SetupMapper

    /// <summary>
    /// Replaces the operation list with one item per child element of the allowed-operations XML
    /// root. It then reselects the previously selected operation by name if it is still offered, or
    /// clears the selection. An empty string gives an empty list.
    /// </summary>
    private void SetAllowedOperationsInDropDown(string allowedOperationsXML)
    {
      String prevoperationToSelect = "";
      if (this.cmbOperations.SelectedItem != null)
      {
        prevoperationToSelect = ((ConnectorConfigForm.OperationComboItem)cmbOperations.SelectedItem).OperationName;
      }
      cmbOperations.Items.Clear();

      if (allowedOperationsXML.Length > 0)
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(allowedOperationsXML);

        String opFriendlyText;
        String opName;
        String filterConditions = "";
        FilterSettings filteringSetting = FilterSettings.NoFiltering;
        System.Xml.XmlNode node;
        // Each operation element gives a Name, or "???" if it has none; a FriendlyName, defaulting
        // to the name, as the shown text; FilterSettings parsed by enum name, which throws on an
        // unknown name; and FilterConditions. filterConditions is assigned only when that
        // attribute is present, so an element without it reuses the value from an earlier element
        // in the loop.
        foreach (XmlNode aNode in doc.FirstChild.ChildNodes)
        {

          node = aNode.Attributes.GetNamedItem("Name");
          if (node != null)
          {
            opName = aNode.Attributes["Name"].Value;
          }
          else
          {
            opName = "???";
          }

          node = aNode.Attributes.GetNamedItem("FriendlyName");
          if (node != null)
          {
            opFriendlyText = aNode.Attributes["FriendlyName"].Value;
          }
          else
          {
            opFriendlyText = opName;
          }

          node = aNode.Attributes.GetNamedItem("FilterSettings");
          if (node != null)
          {
            filteringSetting = (FilterSettings)Enum.Parse(typeof(FilterSettings), aNode.Attributes["FilterSettings"].Value);
          }
          else
          {
            filteringSetting = FilterSettings.NoFiltering;
          }

          node = aNode.Attributes.GetNamedItem("FilterConditions");
          if (node != null)
          {
            filterConditions = aNode.Attributes["FilterConditions"].Value;
          }

          // IsGetOp is always passed as false here.
          cmbOperations.Items.Add(new ConnectorConfigForm.OperationComboItem(opFriendlyText, opName, false, filteringSetting, filterConditions));

        }
      } //if (allowedOperationsXML.Length > 0)

      // OperationComboItem.Equals accepts a plain string equal to its OperationName, which lets
      // this lookup by name find the matching new item.
      if (cmbOperations.Items.Contains(prevoperationToSelect))
        cmbOperations.SelectedIndex = cmbOperations.Items.IndexOf(prevoperationToSelect);
      else
        cmbOperations.SelectedItem = null;
    }

    /// <summary>
    /// Resolves the connection used for schema lookups: the list item when one is selected,
    /// otherwise the design connection behind a typed or dropped expression, otherwise null.
    /// </summary>
    private ConnectionProperties GetSelectedConnection()
    {
      if (cmbConnections.SelectedItem != null)
      {
        return (ConnectionProperties)cmbConnections.SelectedItem;
      }
      else if (cmbConnections.Text.Length > 0)
      {
        return this.configConnectionConfig;
      }
      return null;
    }

    /// <summary>
    /// Asks which real connection the dropped expression should use at design time. On OK the text
    /// replaces any list selection and the object list is rebuilt for the chosen connection; on
    /// cancel nothing changes.
    /// </summary>
    private void OnDragDropText(string dragDataTextAsString)
    {
      //start by bringing up the connection prompt form
      ConnectionPromptForm promptForm = new ConnectionPromptForm(false, "");
      foreach (ConnectionProperties connectionProps in cmbConnections.Items)
      {
        promptForm.connectionsList.Items.Add(connectionProps);
      }
      if (promptForm.ShowDialog() == DialogResult.OK)
      {
        // The guard stops cmbConnections_SelectedIndexChanged, raised by clearing the selection,
        // from rebuilding the object list with a null connection before the chosen one is applied.
        isWithinVariableConnectionDrop = true;
        cmbConnections.SelectedItem = null;
        cmbConnections.Text = dragDataTextAsString;
        // If nothing is selected in the prompt, the cast yields null and ConfigureConnection
        // leaves the object list empty.
        configConnectionConfig = (ConnectionProperties)promptForm.connectionsList.SelectedItem;
        ConfigureConnection((ConnectionProperties)configConnectionConfig);
        isWithinVariableConnectionDrop = false;
      }

    }

    /// <summary>
    /// Runs SetupMapper with bVariableSourceChanged set, so a new input source rebuilds the mapper
    /// against the current destinationSchema instead of fetching one again.
    /// </summary>
    private void ConfigureDataSource()
    {
      bVariableSourceChanged = true;
      SetupMapper();
      bVariableSourceChanged = false;
    }

    /// <summary>
    /// Chooses the source schema from the data source control: a task step's schema from its custom
    /// object information, a custom source's CustomSchema text, or a minimal schema with an empty
    /// Root element when nothing is selected. The source tree is rebuilt from it, then SetupMapper
    /// runs through ConfigureDataSource.
    /// </summary>
    private void ConfigureInputSource()
    {
      if (stepDataSource.SelectedSource != null)
      {
        if (stepDataSource.DataSourceType == DataSourceTypeValues.TaskStepSource)
        {
          IMappableObject selectedStep = (IMappableObject)stepDataSource.SelectedSource;
          if (selectedStep != null)
          {
            object s = selectedStep.ObjectConfig;
            if (s != null)
            {
              // The step must also implement IObjectInformationAccessor. If its object config or
              // its object information is null, sourceSchema keeps its previous value and the tree
              // is rebuilt from that.
              ICustomObjectInformation operation = ((IObjectInformationAccessor)selectedStep).CustomObjectInformation;
              if (operation != null)
              {
                // The schema is looked up under XSD_Schema_ plus the step's parameter name. Only
                // an empty string, not a null result, falls back to the single XSD Schema field.
                string schemaValue = operation.GetConfigField("XSD_Schema_" + selectedStep.ParameterName) as string;

                // if the schemaValue is empty, assume the step is an old-style step
                if (schemaValue == "")
                {
                  schemaValue = operation.GetConfigField("XSD Schema") as string;
                }
                sourceSchema = new System.Xml.Schema.XmlSchema();
                StringReader stringReader = new StringReader(schemaValue);
                sourceSchema = System.Xml.Schema.XmlSchema.Read(stringReader, null);
              }
            }
          }
        }
        else if (stepDataSource.DataSourceType == DataSourceTypeValues.CustomSchemaSource)
        {
          // For this type the selected source must be a CustomSourceConfig. Its schema text is
          // parsed here without validation and compiled later in SetupSourceXMLTree.
          String schema = ((CustomSourceConfig)stepDataSource.SelectedSource).CustomSchema;
          sourceSchema = new System.Xml.Schema.XmlSchema();
          StringReader stringReader = new StringReader(schema);
          sourceSchema = System.Xml.Schema.XmlSchema.Read(stringReader, null);
        }
        SetupSourceXMLTree();
      }
      else
      {
        //no source selected, use the no datasource schema
        string noSchema = "";
        // With no source, the schema declares just an empty Root element, so the source tree shows
        // a single empty Root node.
        noSchema = @"<?xml version=""1.0"" encoding=""utf-8""?><xs:schema xmlns=""http://vendor.example/Schemas/TC/iwitsdkn/NoDataSource"" targetNamespace=""http://vendor.example/Schemas/TC/iwitsdk/NoDataSource"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">";
        noSchema = noSchema + @"<xs:element name=""Root""><xs:complexType></xs:complexType></xs:element></xs:schema>";

        sourceSchema = new System.Xml.Schema.XmlSchema();
        StringReader stringReader = new StringReader(noSchema);
        sourceSchema = System.Xml.Schema.XmlSchema.Read(stringReader, null);
        SetupSourceXMLTree();
      }
      ConfigureDataSource();
    }

    /// <summary>
    /// Compiles sourceSchema in a schema set with the unique particle attribution check off,
    /// generates an example instance with CreateExampleXML, and hands it to the mapper as the
    /// source tree. Errors from generating the instance are shown in a message box, and the cursor
    /// is restored in every case.
    /// </summary>
    private void SetupSourceXMLTree()
    {
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        ConnectionProperties connectionProps = this.GetSelectedConnection();
        XmlUrlResolver resolver = new XmlUrlResolver();
        XmlSchemaSet schemaSet = new XmlSchemaSet();
        schemaSet.XmlResolver = resolver;
        schemaSet.Add(sourceSchema);
        schemaSet.CompilationSettings.EnableUpaCheck = false;
        schemaSet.Compile();
        SchemaUtils util = new SchemaUtils();
        string response = "";
        try
        {
          response = util.CreateExampleXML(sourceSchema);
        }
        catch (Exception xcp)
        {
          MessageBox.Show(xcp.Message, this.Text);
        }
        sourceTreeXmlDocument.LoadXml(response);
        xmlMapper.SetSourceTreeXML(sourceTreeXmlDocument);
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Refills cmbObjects from the connection's SupportedObjects. Each child element becomes a
    /// ConnectorComboItem with its Name (or "???"), its FriendlyName (defaulting to the name) as
    /// the shown text, and the outer XML of its first AllowedOperations descendant. A null
    /// connection, or one without objects, leaves the list empty.
    /// </summary>
    private void ConfigureConnection(ConnectionProperties selectedConnectionConfig)
    {
      ConnectorComboItem prevConnectorCombo = null;
      if (cmbObjects.SelectedItem != null)
      {
        prevConnectorCombo = (ConnectorComboItem)cmbObjects.SelectedItem;
      }
      cmbObjects.Items.Clear();

      if (selectedConnectionConfig != null)
      {
        XmlNode supportedConnObjects = selectedConnectionConfig.SupportedObjects;

        if (supportedConnObjects != null && supportedConnObjects.ChildNodes != null && supportedConnObjects.ChildNodes.Count > 0)
        {
          // The array has one slot per child node and is filled in one pass, so AddRange adds all
          // items at once.
          ConnectorComboItem[] cmbObjectsItems = new ConnectorComboItem[supportedConnObjects.ChildNodes.Count];
          int count = 0;
          string objectName;
          string friendlyObjectName;
          XmlNode allowedOps = null;
          string allowedOpsXML = "";

          foreach (XmlNode node in supportedConnObjects.ChildNodes)
          {
            objectName = "";
            friendlyObjectName = "";
            allowedOpsXML = "";
            // .//AllowedOperations searches every descendant of the object node and takes the
            // first match; without one, the object gets an empty operation list.
            allowedOps = node.SelectSingleNode(".//AllowedOperations");
            if (allowedOps != null)
            {
              allowedOpsXML = allowedOps.OuterXml;
            }

            //get the object name (the zzzz in <apps><zzzz Name=""/></apps> )
            objectName = node.Name;

            if (node.Attributes["Name"] != null)
            {
              objectName = node.Attributes["Name"].InnerText;
            }
            else
            {
              objectName = "???";
            }

            if (node.Attributes["FriendlyName"] != null)
            {
              friendlyObjectName = node.Attributes["FriendlyName"].InnerText;
            }
            else
            {
              friendlyObjectName = objectName;
            }

            cmbObjectsItems[count] = new ConnectorConfigForm.ConnectorComboItem(friendlyObjectName, objectName, allowedOpsXML);
            count++;

          }
          cmbObjects.Items.AddRange(cmbObjectsItems);
          // IndexOf relies on ConnectorComboItem.Equals, so the previous object stays selected
          // when the new connection offers the same object name; otherwise -1 clears the
          // selection.
          if (prevConnectorCombo != null)
            cmbObjects.SelectedIndex = cmbObjects.Items.IndexOf(prevConnectorCombo);
        }
      }
    }

    /// <summary>
    /// A new object rebuilds the operations, schema and destination tree through SetupMapper, then
    /// regenerates the mapper's XSLT, ignoring any failure there, before listeners are told.
    /// </summary>
    private void cmbObjects_SelectedIndexChanged(object sender, EventArgs e)
    {
      SetupMapper();
      try
      {
        xmlMapper.RefreshXSLT();
      }
      catch
      {
      }
      if (SelectedObjectChanged != null)
      {
        this.SelectedObjectChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Each change, whether made by the user or by code, runs SetupMapper once, and
    /// bOperationChanged keeps nested changes from recursing. SelectedOperationChanged is raised
    /// for every change.
    /// </summary>
    private void cmbOperation_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!bOperationChanged)
      {
        bOperationChanged = true;
        SetupMapper();
        bOperationChanged = false;
      }
      if (SelectedOperationChanged != null)
      {
        this.SelectedOperationChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Loads the object schema from the tool's schema directory.
    /// </summary>
    /// <param name="connectionProperties"></param>
    /// <param name="objectName"></param>
    /// <returns></returns>
    protected virtual System.Xml.Schema.XmlSchema GetObjectSchema(ConnectionProperties connectionProperties, String objectName)
    {
      //We derive the schema file based on object name

      //Get the path configuration

      // we need to retrieve the schemaPath setting that was created by the
      // ToolConfig, so get the Guid of ToolConfig...
      Assembly thisAssembly = Assembly.GetCallingAssembly();
      // The ToolConfig type is found by name in the assembly that called this method. Its GUID is
      // upper-cased and wrapped in braces to match a key name under HKEY_CLASSES_ROOT\CLSID.
      Type yourtype = thisAssembly.GetType("Tool.ToolConfig");
      string guid = yourtype.GUID.ToString();
      string guidFinal = "{" + guid.ToUpper() + "}";

      // ... and open up the registry for the Tool associated with
      // the Guid specified above.
      RegistryKey rkClassesRoot = Registry.ClassesRoot;
      // The keys CLSID, then the GUID, then ToolStub must all exist; a missing key makes
      // OpenSubKey return null and the next call throw.
      RegistryKey rkCLSID = rkClassesRoot.OpenSubKey(@"CLSID");
      RegistryKey rkCLSIDGuid = rkCLSID.OpenSubKey(guidFinal);
      RegistryKey tcToolStub = rkCLSIDGuid.OpenSubKey(@"ToolStub");

      // read the "AssemblyPath" value from the registry, which is the path/filename
      // of the Integration Tool's DLL
      string assemblyPath = (string)tcToolStub.GetValue("AssemblyPath");

      // the path/directory is the same as the AssemblyPath above
      string assemblyDirectory = Path.GetDirectoryName(assemblyPath);

      // and the actual filename is part of the assemblyPath, too...
      string assemblyFilename = Path.GetFileName(assemblyPath);

      // ...so split it into the file extension and the file without the extension
      string assemblyFilenameWithoutExtension = Path.GetFileNameWithoutExtension(assemblyFilename);

      // determine the default directory for the schema path setting
      // by using the tool's directory plus the assembly name and the string "_Schemas"
      string configurationPathDefault = Path.Combine(assemblyDirectory, assemblyFilenameWithoutExtension + "_Schemas");

      // now read from the registry for the current schema path.  note that if for some reason
      // it isn't set, we'll default to the value above.
      string configurationPath = (string)tcToolStub.GetValue("SchemaPath", configurationPathDefault);

      //Final Schema File Path
      string completeSchemaPath = Path.Combine(configurationPath, objectName + ".xsd");

      // The schema folder is SchemaPath from the registry, or by default a folder beside the tool
      // assembly named after it plus _Schemas; the file name is the object name plus .xsd. For
      // example, an AssemblyPath of dir\Tool.dll and the object Account give
      // dir\Tool_Schemas\Account.xsd when SchemaPath is unset.
      try
      {
        var strLocation = new System.Xml.Schema.XmlSchema();
        var lXSDUri = new System.Uri(completeSchemaPath);
        // The path is turned into a file URI for XmlReader.Create, and schema messages go to
        // ValidationCallback. Any failure is shown and returns null, which SetupMapper treats as
        // an empty schema.
        var xtrReader = System.Xml.XmlReader.Create(lXSDUri.ToString());
        strLocation = System.Xml.Schema.XmlSchema.Read(xtrReader, ValidationCallback);
        return strLocation;
      }
      catch (Exception x)
      {
        MessageBox.Show("Unable to load object schema: " + x.Message, "Schema Load Failure");
        return null;
      }
    }

    /// <summary>
    /// Shows each schema parse message in a message box.
    /// </summary>
    private static void ValidationCallback(object sender, ValidationEventArgs args)
    {
      MessageBox.Show(args.Message);
    }
    /// <summary>
    /// Builds a response schema from the iwitsdkn.Response text. Include elements from the object
    /// schema go first, the xs:any with namespace ##local becomes an element named ERROR of type
    /// ERRORBASE, and the xs:any with namespace ##other becomes the object schema's first top-level
    /// element. The object schema's top-level complex and simple types are then appended.
    /// </summary>
    internal static System.Xml.XmlDocument MergeObjectSchemaIntoResponseSchema(System.Xml.XmlDocument objectSchema)
    {

      StringReader stringReaderResponse;
      string sResponseSchema = iwitsdkn.Response;

      stringReaderResponse = new StringReader(sResponseSchema);
      XmlDocument destinationDocument = new XmlDocument();
      destinationDocument.LoadXml(stringReaderResponse.ReadToEnd());

      XmlNamespaceManager nsDestination = new XmlNamespaceManager(destinationDocument.NameTable);

      nsDestination.AddNamespace("xs", xsNamespaceURI);
      // The xs prefix is bound separately for each document, because XPath resolves prefixes only
      // through the namespace manager passed to each query.
      XmlNode destXS = destinationDocument.SelectSingleNode(@"/xs:schema", nsDestination);

      /** find any include elements and add them to the destination schema **/
      XmlNamespaceManager nsIncludeMerge = new XmlNamespaceManager(objectSchema.NameTable);
      nsIncludeMerge.AddNamespace("xs", xsNamespaceURI);
      XmlNodeList includeNodes = objectSchema.SelectNodes(@"//xs:include", nsIncludeMerge);
      foreach (XmlNode node in includeNodes)
      {
        // PrependChild puts each include before all other schema content, so several includes end
        // up in reverse order.
        destXS.PrependChild(destinationDocument.ImportNode(node, true));
      }

      // The response text must contain both xs:any elements; otherwise SelectSingleNode returns
      // null and the attribute loops below throw.
      XmlNode destAnyNodeLocal = destinationDocument.SelectSingleNode(@"//xs:any[@namespace=""##local""]", nsDestination);
      // The element is created with the xs prefix in the XML Schema namespace, so it is a schema
      // element in the destination. Every attribute of the any element except namespace is then
      // copied onto it.
      XmlNode newElementLocal = destinationDocument.CreateElement("xs", "element", "http://www.w3.org/2001/XMLSchema");
      XmlAttribute newAttrLocalType = destinationDocument.CreateAttribute("type");
      newAttrLocalType.Value = "ERRORBASE";
      XmlAttribute newAttrLocalName = destinationDocument.CreateAttribute("name");
      newAttrLocalName.Value = "ERROR";
      newElementLocal.Attributes.Append(newAttrLocalName);
      newElementLocal.Attributes.Append(newAttrLocalType);

      // push over other attributes from the schema
      XmlAttribute newAttrLocal;
      foreach (XmlAttribute attr in destAnyNodeLocal.Attributes)
      {
        if (attr.Name != "namespace")
        {
          newAttrLocal = newElementLocal.OwnerDocument.CreateAttribute(attr.Name);
          newAttrLocal.Value = attr.Value;
          newElementLocal.Attributes.Append(newAttrLocal);
        }
      }

      destAnyNodeLocal.ParentNode.ReplaceChild(newElementLocal, destAnyNodeLocal);

      XmlNode destAnyNodeObject = destinationDocument.SelectSingleNode(@"//xs:any[@namespace=""##other""]", nsDestination);

      //Override the standard ERROR namespace with our modified ERROR namespace
      XmlNode srcNodeToMerge = objectSchema.SelectSingleNode(@"./xs:schema/xs:element", nsIncludeMerge);
      // Only the first xs:element directly under the object schema's root is merged. The path
      // ./xs:schema is evaluated from the document node, so the object schema's root must be
      // xs:schema.
      XmlNode newElement = destinationDocument.ImportNode(srcNodeToMerge, true);


      // push over other attributes from the schema
      XmlAttribute newAttr;
      foreach (XmlAttribute attr in destAnyNodeObject.Attributes)
      {
        if (attr.Name != "namespace")
        {
          newAttr = newElement.OwnerDocument.CreateAttribute(attr.Name);
          newAttr.Value = attr.Value;
          newElement.Attributes.Append(newAttr);
        }
      }

      // Replacing the any element keeps the merged element at the same position within its parent.
      destAnyNodeObject.ParentNode.ReplaceChild(newElement, destAnyNodeObject);

      //Import all the complex type/simple type nodes from schema into response schema
      XmlNodeList complexTypeNodesToMerge = objectSchema.SelectNodes(@"./xs:schema/xs:complexType", nsIncludeMerge);
      // Top-level types are imported deep, so nested definitions come along with them; both loops
      // append at the end of the schema.
      foreach (XmlNode node in complexTypeNodesToMerge)
      {
        destXS.AppendChild(destinationDocument.ImportNode(node, true));
      }

      //Import all the complex type/simple type nodes from schema into response schema
      XmlNodeList simpleTypeNodesToMerge = objectSchema.SelectNodes(@"./xs:schema/xs:simpleType", nsIncludeMerge);
      foreach (XmlNode node in simpleTypeNodesToMerge)
      {
        destXS.AppendChild(destinationDocument.ImportNode(node, true));
      }

      return destinationDocument;
    }

    /// <summary>
    /// Builds an error output schema from the iwitsdkn.ErrorOutput text. Its xs:any with namespace
    /// ##other is replaced by an INPUTDATA element holding only the mapped columns of objectSchema.
    /// Unlike the merges above, the attributes of the any element are not carried over.
    /// </summary>
    internal static XmlDocument GetErrorOutputSchema(XmlDocument objectSchema, object treeMappings)
    {
      //Embedded Response schema
      StringReader stringReaderResponse;
      string sErrorSchema = iwitsdkn.ErrorOutput;

      stringReaderResponse = new StringReader(sErrorSchema);
      XmlDocument destinationDocument = new XmlDocument();
      destinationDocument.LoadXml(stringReaderResponse.ReadToEnd());

      XmlNamespaceManager nsDestination = new XmlNamespaceManager(destinationDocument.NameTable);
      nsDestination.AddNamespace("xs", xsNamespaceURI);

      XmlNode destAnyNode = destinationDocument.SelectSingleNode(@"//xs:any[@namespace=""##other""]", nsDestination);


      //build the INPUTDATA node
      XmlNode srcNodeToMerge = BuildMappedColumnsNode(objectSchema, destinationDocument, treeMappings);

      destAnyNode.ParentNode.ReplaceChild(srcNodeToMerge, destAnyNode);

      return destinationDocument;
    }

    /// <summary>
    /// Variant for an input-data schema that is already built. The first child of its root,
    /// expected to be the INPUTDATA element, is imported in place of the ##other any element of the
    /// error output text.
    /// </summary>
    internal static XmlDocument GetErrorOutputSchema(XmlDocument inputdataSchema)
    {
      //Embedded Response schema
      StringReader stringReaderResponse;
      string sErrorSchema = iwitsdkn.ErrorOutput;

      stringReaderResponse = new StringReader(sErrorSchema);
      XmlDocument destinationDocument = new XmlDocument();
      destinationDocument.LoadXml(stringReaderResponse.ReadToEnd());

      XmlNamespaceManager nsDestination = new XmlNamespaceManager(destinationDocument.NameTable);
      nsDestination.AddNamespace("xs", xsNamespaceURI);

      XmlNamespaceManager nsInputData = new XmlNamespaceManager(inputdataSchema.NameTable);
      nsInputData.AddNamespace("xs", xsNamespaceURI);

      XmlNode destAnyNode = destinationDocument.SelectSingleNode(@"//xs:any[@namespace=""##other""]", nsDestination);


      XmlNode inputdataElem = inputdataSchema.DocumentElement.FirstChild; //<xs:element name="INPUTDATA" type="INDATA">

      XmlNode srcNodeToMerge = destinationDocument.ImportNode(inputdataElem, true);

      destAnyNode.ParentNode.ReplaceChild(srcNodeToMerge, destAnyNode);

      return destinationDocument;
    }
    /// <summary>
    /// The same merge as MergeObjectSchemaIntoResponseSchema, but on the iwitsdkn.DataOutput text
    /// and without the ERROR element step. Includes are prepended, the ##other any element becomes
    /// the object schema's first top-level element with the any element's other attributes, and
    /// top-level types are appended.
    /// </summary>
    internal static XmlDocument GetDataOutputSchema(XmlDocument objectSchema)
    {
      //Embedded Response schema
      StringReader stringReaderResponse;
      string sResponseSchema = iwitsdkn.DataOutput;

      stringReaderResponse = new StringReader(sResponseSchema);
      XmlDocument destinationDocument = new XmlDocument();
      destinationDocument.LoadXml(stringReaderResponse.ReadToEnd());

      XmlNamespaceManager nsDestination = new XmlNamespaceManager(destinationDocument.NameTable);
      nsDestination.AddNamespace("xs", xsNamespaceURI);
      XmlNode destXS = destinationDocument.SelectSingleNode(@"/xs:schema", nsDestination);

      /** find any include elements and add them to the destination schema **/
      XmlNamespaceManager nsIncludeMerge = new XmlNamespaceManager(objectSchema.NameTable);
      nsIncludeMerge.AddNamespace("xs", xsNamespaceURI);
      XmlNodeList includeNodes = objectSchema.SelectNodes(@"//xs:include", nsIncludeMerge);
      foreach (XmlNode node in includeNodes)
      {
        destXS.PrependChild(destinationDocument.ImportNode(node, true));
      }

      XmlNode destAnyNode = destinationDocument.SelectSingleNode(@"//xs:any[@namespace=""##other""]", nsDestination);

      //Override the standard ERROR namespace with our modified ERROR namespace
      XmlNode srcNodeToMerge = objectSchema.SelectSingleNode(@"./xs:schema/xs:element", nsIncludeMerge);
      XmlNode newElement = destinationDocument.ImportNode(srcNodeToMerge, true);

      // push over other attributes from the schema
      XmlAttribute newAttr;
      foreach (XmlAttribute attr in destAnyNode.Attributes)
      {
        if (attr.Name != "namespace")
        {
          newAttr = newElement.OwnerDocument.CreateAttribute(attr.Name);
          newAttr.Value = attr.Value;
          newElement.Attributes.Append(newAttr);
        }
      }

      destAnyNode.ParentNode.ReplaceChild(newElement, destAnyNode);

      //Import all the complex type/simple type nodes from schema into response schema
      XmlNodeList complexTypeNodesToMerge = objectSchema.SelectNodes(@"./xs:schema/xs:complexType", nsIncludeMerge);
      foreach (XmlNode node in complexTypeNodesToMerge)
      {
        destXS.AppendChild(destinationDocument.ImportNode(node, true));
      }

      //Import all the complex type/simple type nodes from schema into response schema
      XmlNodeList simpleTypeNodesToMerge = objectSchema.SelectNodes(@"./xs:schema/xs:simpleType", nsIncludeMerge);
      foreach (XmlNode node in simpleTypeNodesToMerge)
      {
        destXS.AppendChild(destinationDocument.ImportNode(node, true));
      }

      return destinationDocument;
    }
    /// <summary>
    /// Converts the object schema document to an XmlSchema, reshapes it with
    /// CreateHierarchicalSchema, and imports its first top-level element into destinationDocument,
    /// renamed INPUTDATA. The copy is then pruned so only elements targeted by a mapping link
    /// remain; objectSchemaDoc itself is not changed.
    /// </summary>
    internal static XmlNode BuildMappedColumnsNode(XmlDocument objectSchemaDoc, XmlDocument destinationDocument, object treeMappings)
    {
      XmlNode retNode;

      XmlSchema regularSchema = XmlUtils.XmlSchemaFromXmlDoc(objectSchemaDoc);

      System.Xml.Schema.XmlSchema tempSchema;
      tempSchema = XmlUtils.CreateHierarchicalSchema(regularSchema);

      XmlDocument tempDoc = XmlUtils.XmlDocFromXmlSchema(tempSchema);

      XmlNamespaceManager nsOriginalSchema = new XmlNamespaceManager(tempDoc.NameTable);
      nsOriginalSchema.AddNamespace("xs", xsNamespaceURI);

      XmlNode tempNode = tempDoc.SelectSingleNode(@"./xs:schema/xs:element", nsOriginalSchema);

      retNode = destinationDocument.ImportNode(tempNode, true);

      // The rename must happen before pruning, because GetNodePath stops its upward walk at the
      // element named INPUTDATA.
      retNode.Attributes.GetNamedItem("name").Value = "INPUTDATA";

      // treeMappings is cast with as, so a value of any other type arrives as null.
      ProcessMappedColumnsNode(retNode, nsOriginalSchema, treeMappings as List<MappingLink>);

      return retNode;
    }

    /// <summary>
    /// Prunes an element in place. Its first child must be xs:complexType, or an
    /// ApplicationException is thrown, and the first child of that complexType holds the child
    /// elements. A leaf element is kept only if ElementInTreeMappings finds it; an element with its
    /// own complexType is pruned recursively and removed if no child elements remain.
    /// </summary>
    private static void ProcessMappedColumnsNode(XmlNode xmlNode, XmlNamespaceManager nsManager, List<MappingLink> treeMappings)
    {
      // Removals are collected and carried out after the loop, because removing from ChildNodes
      // while it is being enumerated would disturb the iteration.
      List<XmlNode> removeListXmlNodes = new List<XmlNode>();

      if (!xmlNode.HasChildNodes)
      {
        System.ApplicationException e = new System.ApplicationException("ProcessMappedColumnsNode called for a node with no children");
        throw e;
      }

      XmlNode xtnChild = xmlNode.FirstChild;

      if (xtnChild.Name != "xs:complexType")
      {
        System.ApplicationException e = new System.ApplicationException("ProcessMappedColumnsNode called for a non-complexType node");
        throw e;
      }

      if (xmlNode.FirstChild.HasChildNodes)
      {
        // Only the first child of the complexType is searched; elements under any later sibling of
        // it are left untouched.
        XmlNode xnSmtng = xmlNode.FirstChild.FirstChild;


        foreach (XmlNode node in xnSmtng.ChildNodes)
        {

          if (node.HasChildNodes)
          {
            // An element whose first child is a complexType is a group. Any other first child
            // makes the element be treated as a leaf.
            if (node.FirstChild.Name == "xs:complexType")
            {

              // After the recursive call, the nested container is checked, and zero remaining
              // children means nothing under this group was mapped.
              ProcessMappedColumnsNode(node, nsManager, treeMappings);
              //remove the node if it has no children left

              if (node.FirstChild.FirstChild.ChildNodes.Count == 0)
              {
                removeListXmlNodes.Add(node);
              }
            }
            else
            {
              string nodeName = node.Attributes.GetNamedItem("name").Value;
              if (ElementInTreeMappings(node, treeMappings) == false)
              {
                removeListXmlNodes.Add(node);
              }
            }
          }
          else
          {
            string nodeName = node.Attributes.GetNamedItem("name").Value;
            if (ElementInTreeMappings(node, treeMappings) == false)
            {
              removeListXmlNodes.Add(node);
            }
          }
        }

        foreach (XmlNode remNode in removeListXmlNodes)
        {
          xnSmtng.RemoveChild(remNode);
        }
      }
    }

    /// <summary>
    /// Compares the element's path below INPUTDATA with each link's destination path after the
    /// first segment of that path is stripped. For the link path \Root\Customer\Name, IndexOf from
    /// position 1 finds the backslash at 5, so the substring from 6 is Customer\Name. A path with
    /// no second backslash gives -1 + 1 = 0 and is compared whole.
    /// </summary>
    private static bool ElementInTreeMappings(XmlNode xmlNode, List<MappingLink> treeMappings)
    {

      string sNodeStackOrder = GetNodePath(xmlNode);

      foreach (MappingLink link in treeMappings)
      {
        string sDestNodePath = link.DestinationNodePath;
        int iRetStripPos = sDestNodePath.IndexOf(@"\", 1) + 1;
        sDestNodePath = sDestNodePath.Substring(iRetStripPos, sDestNodePath.Length - iRetStripPos);

        if (sDestNodePath == sNodeStackOrder)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Walks up from the element through its parents and prepends the name of each xs:element it
    /// meets, stopping at the element named INPUTDATA or at the top of the document. Other nodes,
    /// such as complexType and sequence, add nothing. For INPUTDATA &gt; complexType &gt; sequence
    /// &gt; Customer &gt; complexType &gt; sequence &gt; Name, the result is Customer\Name.
    /// </summary>
    private static string GetNodePath(XmlNode xmlNode)
    {
      string retString = "";

      bool stopFlag = false;
      XmlNode xmlCurNode = xmlNode;

      while (!stopFlag)
      {

        if (xmlCurNode.Name == "xs:element")
        {
          string stringnodeName = xmlCurNode.Attributes.GetNamedItem("name").Value;
          if (stringnodeName == ("INPUTDATA"))
          {
            stopFlag = true; ;
          }
          else
          {
            if (retString.Length > 0)
            {
              retString = stringnodeName + @"\" + retString;
            }
            else
            {
              retString = stringnodeName;
            }
          }
        }

        xmlCurNode = xmlCurNode.ParentNode;

        if (xmlCurNode == null)
        {
          stopFlag = true;
        }
      }
      return retString;
    }

    #endregion


    /// <summary>
    /// Disposes the designer's component container, which owns timer1, before the base form is
    /// disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.configTabControl = new System.Windows.Forms.TabControl();
      this.generalTab = new System.Windows.Forms.TabPage();
      this.stepDataSource = new RALVANO.IntegrationToolSDK.StepDataSourceControl();
      this.descriptionControl = new RALVANO.VSControls.DescriptionControl();
      this.nameControl = new RALVANO.VSControls.NameControl();
      this.connectionTab = new System.Windows.Forms.TabPage();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.cmbConnections = new System.Windows.Forms.ComboBox();
      this.mappingTab = new System.Windows.Forms.TabPage();
      this.cmbOperations = new System.Windows.Forms.ComboBox();
      this.lblOperation = new System.Windows.Forms.Label();
      this.lblDestObject = new System.Windows.Forms.Label();
      this.cmbObjects = new System.Windows.Forms.ComboBox();
      this.xmlMapper = new RALVANO.IntegrationToolSDK.XMLtoXMLMapperControl();
      this.optionsTab = new System.Windows.Forms.TabPage();
      this.nullProcessingOptionsGroup = new System.Windows.Forms.GroupBox();
      this.passNullsAsEmptyRadio = new System.Windows.Forms.RadioButton();
      this.passNullsRadio = new System.Windows.Forms.RadioButton();
      this.ignoreNullsRadio = new System.Windows.Forms.RadioButton();
      this.btnMemoryConfig = new System.Windows.Forms.Button();
      this.taskFailOptions = new RALVANO.VSControls.TaskFail();
      this.stepFailOptions = new RALVANO.VSControls.StepFail();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.configTabControl.SuspendLayout();
      this.generalTab.SuspendLayout();
      this.connectionTab.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.mappingTab.SuspendLayout();
      this.optionsTab.SuspendLayout();
      this.nullProcessingOptionsGroup.SuspendLayout();
      this.SuspendLayout();
      // 
      // okButton
      // 
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Location = new System.Drawing.Point(522, 570);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 1;
      this.okButton.Text = "OK";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Location = new System.Drawing.Point(603, 570);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 2;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // configTabControl
      // 
      this.configTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.configTabControl.Controls.Add(this.generalTab);
      this.configTabControl.Controls.Add(this.connectionTab);
      this.configTabControl.Controls.Add(this.mappingTab);
      this.configTabControl.Controls.Add(this.optionsTab);
      this.configTabControl.Location = new System.Drawing.Point(12, 12);
      this.configTabControl.Name = "configTabControl";
      this.configTabControl.SelectedIndex = 0;
      this.configTabControl.Size = new System.Drawing.Size(668, 552);
      this.configTabControl.TabIndex = 0;
      // 
      // generalTab
      // 
      this.generalTab.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.generalTab.Controls.Add(this.stepDataSource);
      this.generalTab.Controls.Add(this.descriptionControl);
      this.generalTab.Controls.Add(this.nameControl);
      this.generalTab.Location = new System.Drawing.Point(4, 22);
      this.generalTab.Name = "generalTab";
      this.generalTab.Padding = new System.Windows.Forms.Padding(3);
      this.generalTab.Size = new System.Drawing.Size(660, 526);
      this.generalTab.TabIndex = 0;
      this.generalTab.Text = "General";
      this.generalTab.UseVisualStyleBackColor = true;
      // 
      // stepDataSource
      // 
      this.stepDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.stepDataSource.BackColor = System.Drawing.Color.Transparent;
      this.stepDataSource.DataSourceType = RALVANO.IntegrationToolSDK.DataSourceTypeValues.NoDataSource;
      this.stepDataSource.InputVariable = "";
      this.stepDataSource.Location = new System.Drawing.Point(6, 381);
      this.stepDataSource.Name = "stepDataSource";
      this.stepDataSource.SelectedSource = null;
      this.stepDataSource.Size = new System.Drawing.Size(648, 139);
      this.stepDataSource.TabIndex = 3;
      this.stepDataSource.SelectedSourceChanged += new RALVANO.IntegrationToolSDK.SelectedSourceChangedEventHandler(this.stepDataSource_SelectedSourceChanged);
      // 
      // descriptionControl
      // 
      this.descriptionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.descriptionControl.BackColor = System.Drawing.Color.Transparent;
      this.descriptionControl.DescriptionLabel = "Description:";
      this.descriptionControl.Location = new System.Drawing.Point(6, 47);
      this.descriptionControl.Name = "descriptionControl";
      this.descriptionControl.Size = new System.Drawing.Size(648, 328);
      this.descriptionControl.TabIndex = 1;
      // 
      // nameControl
      // 
      this.nameControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.nameControl.BackColor = System.Drawing.Color.Transparent;
      this.nameControl.Location = new System.Drawing.Point(35, 21);
      this.nameControl.Name = "nameControl";
      this.nameControl.NameLabel = "Name:";
      this.nameControl.Size = new System.Drawing.Size(619, 20);
      this.nameControl.TabIndex = 0;
      // 
      // connectionTab
      // 
      this.connectionTab.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.connectionTab.Controls.Add(this.groupBox1);
      this.connectionTab.Location = new System.Drawing.Point(4, 22);
      this.connectionTab.Name = "connectionTab";
      this.connectionTab.Padding = new System.Windows.Forms.Padding(3);
      this.connectionTab.Size = new System.Drawing.Size(660, 526);
      this.connectionTab.TabIndex = 3;
      this.connectionTab.Text = "Connection";
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.cmbConnections);
      this.groupBox1.Location = new System.Drawing.Point(3, 6);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(651, 99);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Connection ";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 58);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(67, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "&Connection :";
      // 
      // label4
      // 
      this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label4.Location = new System.Drawing.Point(9, 16);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(636, 36);
      this.label4.TabIndex = 0;
      this.label4.Text = "Choose a connection from the list below. If a dynamic connection is required, dra" +
          "g a variable or formula that will contain the connection name from the browser " +
          "window to the list box.";
      // 
      // cmbConnections
      // 
      this.cmbConnections.AllowDrop = true;
      this.cmbConnections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmbConnections.FormattingEnabled = true;
      this.cmbConnections.Location = new System.Drawing.Point(100, 55);
      this.cmbConnections.Name = "cmbConnections";
      this.cmbConnections.Size = new System.Drawing.Size(390, 21);
      this.cmbConnections.TabIndex = 2;
      this.cmbConnections.SelectedIndexChanged += new System.EventHandler(this.cmbConnections_SelectedIndexChanged);
      this.cmbConnections.DragDrop += new System.Windows.Forms.DragEventHandler(this.cmbConnections_DragDrop);
      this.cmbConnections.DragOver += new System.Windows.Forms.DragEventHandler(this.cmbConnections_DragOver);
      // 
      // mappingTab
      // 
      this.mappingTab.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.mappingTab.Controls.Add(this.cmbOperations);
      this.mappingTab.Controls.Add(this.lblOperation);
      this.mappingTab.Controls.Add(this.lblDestObject);
      this.mappingTab.Controls.Add(this.cmbObjects);
      this.mappingTab.Controls.Add(this.xmlMapper);
      this.mappingTab.Location = new System.Drawing.Point(4, 22);
      this.mappingTab.Name = "mappingTab";
      this.mappingTab.Padding = new System.Windows.Forms.Padding(3);
      this.mappingTab.Size = new System.Drawing.Size(660, 526);
      this.mappingTab.TabIndex = 1;
      this.mappingTab.Text = "Mapping";
      this.mappingTab.UseVisualStyleBackColor = true;
      // 
      // cmbOperations
      // 
      this.cmbOperations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbOperations.FormattingEnabled = true;
      this.cmbOperations.Location = new System.Drawing.Point(247, 30);
      this.cmbOperations.Name = "cmbOperations";
      this.cmbOperations.Size = new System.Drawing.Size(203, 21);
      this.cmbOperations.TabIndex = 3;
      this.cmbOperations.SelectedIndexChanged += new System.EventHandler(this.cmbOperation_SelectedIndexChanged);
      // 
      // lblOperation
      // 
      this.lblOperation.AutoSize = true;
      this.lblOperation.BackColor = System.Drawing.Color.Transparent;
      this.lblOperation.Location = new System.Drawing.Point(244, 9);
      this.lblOperation.Name = "lblOperation";
      this.lblOperation.Size = new System.Drawing.Size(59, 13);
      this.lblOperation.TabIndex = 2;
      this.lblOperation.Text = "O&peration :";
      // 
      // lblDestObject
      // 
      this.lblDestObject.AutoSize = true;
      this.lblDestObject.BackColor = System.Drawing.Color.Transparent;
      this.lblDestObject.Location = new System.Drawing.Point(6, 9);
      this.lblDestObject.Name = "lblDestObject";
      this.lblDestObject.Size = new System.Drawing.Size(44, 13);
      this.lblDestObject.TabIndex = 0;
      this.lblDestObject.Text = "&Object :";
      // 
      // cmbObjects
      // 
      this.cmbObjects.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.cmbObjects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbObjects.FormattingEnabled = true;
      this.cmbObjects.Location = new System.Drawing.Point(9, 30);
      this.cmbObjects.MaxDropDownItems = 20;
      this.cmbObjects.Name = "cmbObjects";
      this.cmbObjects.Size = new System.Drawing.Size(202, 21);
      this.cmbObjects.TabIndex = 1;
      this.cmbObjects.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbObjects_DrawItem);
      this.cmbObjects.DropDown += new System.EventHandler(this.cmbObjects_DropDown);
      this.cmbObjects.SelectedIndexChanged += new System.EventHandler(this.cmbObjects_SelectedIndexChanged);
      this.cmbObjects.DropDownClosed += new System.EventHandler(this.cmbObjects_DropDownClosed);
      // 
      // xmlMapper
      // 
      this.xmlMapper.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.xmlMapper.BackColor = System.Drawing.Color.Transparent;
      this.xmlMapper.FilterConditions = null;
      this.xmlMapper.FilterSettings = RALVANO.IntegrationToolSDK.FilterSettings.NoFiltering;
      this.xmlMapper.FreeTypeXSLT = false;
      this.xmlMapper.Location = new System.Drawing.Point(0, 62);
      this.xmlMapper.Name = "xmlMapper";
      this.xmlMapper.OutputDataSchema = null;
      this.xmlMapper.RefreshSchemaVisible = false;
      this.xmlMapper.Size = new System.Drawing.Size(654, 458);
      this.xmlMapper.TabIndex = 7;
      this.xmlMapper.XSLTDocument = null;
      this.xmlMapper.FreeTypeChanged += new RALVANO.IntegrationToolSDK.FreeTypeChangedEventHandler(this.xmlMapper_FreeTypeChanged);
      this.xmlMapper.TabChanged += new RALVANO.IntegrationToolSDK.TabChangedEventHandler(this.xmlMapper_TabChanged);
      this.xmlMapper.SchemaRefreshed += new RALVANO.IntegrationToolSDK.SchemaRefreshedEventHandler(this.xmlMapper_SchemaRefreshed);
      // 
      // optionsTab
      // 
      this.optionsTab.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.optionsTab.Controls.Add(this.nullProcessingOptionsGroup);
      this.optionsTab.Controls.Add(this.btnMemoryConfig);
      this.optionsTab.Controls.Add(this.taskFailOptions);
      this.optionsTab.Controls.Add(this.stepFailOptions);
      this.optionsTab.Location = new System.Drawing.Point(4, 22);
      this.optionsTab.Name = "optionsTab";
      this.optionsTab.Padding = new System.Windows.Forms.Padding(3);
      this.optionsTab.Size = new System.Drawing.Size(660, 526);
      this.optionsTab.TabIndex = 2;
      this.optionsTab.Text = "Options";
      this.optionsTab.UseVisualStyleBackColor = true;
      // 
      // nullProcessingOptionsGroup
      // 
      this.nullProcessingOptionsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.nullProcessingOptionsGroup.BackColor = System.Drawing.Color.Transparent;
      this.nullProcessingOptionsGroup.Controls.Add(this.passNullsAsEmptyRadio);
      this.nullProcessingOptionsGroup.Controls.Add(this.passNullsRadio);
      this.nullProcessingOptionsGroup.Controls.Add(this.ignoreNullsRadio);
      this.nullProcessingOptionsGroup.Location = new System.Drawing.Point(12, 173);
      this.nullProcessingOptionsGroup.Name = "nullProcessingOptionsGroup";
      this.nullProcessingOptionsGroup.Size = new System.Drawing.Size(633, 70);
      this.nullProcessingOptionsGroup.TabIndex = 2;
      this.nullProcessingOptionsGroup.TabStop = false;
      this.nullProcessingOptionsGroup.Text = "Missing/NULL processing";
      // 
      // passNullsAsEmptyRadio
      // 
      this.passNullsAsEmptyRadio.AutoSize = true;
      this.passNullsAsEmptyRadio.Location = new System.Drawing.Point(6, 42);
      this.passNullsAsEmptyRadio.Name = "passNullsAsEmptyRadio";
      this.passNullsAsEmptyRadio.Size = new System.Drawing.Size(260, 17);
      this.passNullsAsEmptyRadio.TabIndex = 2;
      this.passNullsAsEmptyRadio.TabStop = true;
      this.passNullsAsEmptyRadio.Text = "Set NULL fields as empty strings in the destination";
      this.passNullsAsEmptyRadio.UseVisualStyleBackColor = true;
      // 
      // passNullsRadio
      // 
      this.passNullsRadio.AutoSize = true;
      this.passNullsRadio.Enabled = false;
      this.passNullsRadio.Location = new System.Drawing.Point(194, 19);
      this.passNullsRadio.Name = "passNullsRadio";
      this.passNullsRadio.Size = new System.Drawing.Size(205, 17);
      this.passNullsRadio.TabIndex = 1;
      this.passNullsRadio.TabStop = true;
      this.passNullsRadio.Text = "Pass NULL fields on to the destination";
      this.passNullsRadio.UseVisualStyleBackColor = true;
      this.passNullsRadio.Visible = false;
      // 
      // ignoreNullsRadio
      // 
      this.ignoreNullsRadio.AutoSize = true;
      this.ignoreNullsRadio.Checked = true;
      this.ignoreNullsRadio.Location = new System.Drawing.Point(6, 19);
      this.ignoreNullsRadio.Name = "ignoreNullsRadio";
      this.ignoreNullsRadio.Size = new System.Drawing.Size(168, 17);
      this.ignoreNullsRadio.TabIndex = 0;
      this.ignoreNullsRadio.TabStop = true;
      this.ignoreNullsRadio.Text = "Ignore NULL fields in the input";
      this.ignoreNullsRadio.UseVisualStyleBackColor = true;
      // 
      // btnMemoryConfig
      // 
      this.btnMemoryConfig.Location = new System.Drawing.Point(12, 249);
      this.btnMemoryConfig.Name = "btnMemoryConfig";
      this.btnMemoryConfig.Size = new System.Drawing.Size(75, 23);
      this.btnMemoryConfig.TabIndex = 3;
      this.btnMemoryConfig.Text = "Memory";
      this.btnMemoryConfig.UseVisualStyleBackColor = true;
      this.btnMemoryConfig.Visible = false;
      this.btnMemoryConfig.Click += new System.EventHandler(this.btnMemoryConfig_Click);
      // 
      // taskFailOptions
      // 
      this.taskFailOptions.AbortTaskLabel = "Abort Task";
      this.taskFailOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.taskFailOptions.BackColor = System.Drawing.Color.Transparent;
      this.taskFailOptions.ContinueLabel = "Continue";
      this.taskFailOptions.GroupLabel = "If step aborted:";
      this.taskFailOptions.Location = new System.Drawing.Point(12, 94);
      this.taskFailOptions.Name = "taskFailOptions";
      this.taskFailOptions.Size = new System.Drawing.Size(639, 72);
      this.taskFailOptions.TabIndex = 1;
      this.taskFailOptions.Value = RALVANO.StrongTypes.TaskFailOptions.Continue;
      // 
      // stepFailOptions
      // 
      this.stepFailOptions.AbortStepLabel = "Abort Step";
      this.stepFailOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.stepFailOptions.BackColor = System.Drawing.Color.Transparent;
      this.stepFailOptions.ContinueLabel = "Continue";
      this.stepFailOptions.GroupLabel = "If an error occurs:";
      this.stepFailOptions.Location = new System.Drawing.Point(12, 16);
      this.stepFailOptions.Name = "stepFailOptions";
      this.stepFailOptions.Size = new System.Drawing.Size(639, 70);
      this.stepFailOptions.TabIndex = 0;
      this.stepFailOptions.Value = RALVANO.StrongTypes.StepFailOptions.Continue;
      // 
      // timer1
      // 
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // ConnectorConfigForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(692, 596);
      this.Controls.Add(this.configTabControl);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.MinimumSize = new System.Drawing.Size(680, 480);
      this.Name = "ConnectorConfigForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Generic Connector";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConfigForm_FormClosed);
      this.Load += new System.EventHandler(this.ConfigForm_Load);
      this.configTabControl.ResumeLayout(false);
      this.generalTab.ResumeLayout(false);
      this.connectionTab.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.mappingTab.ResumeLayout(false);
      this.mappingTab.PerformLayout();
      this.optionsTab.ResumeLayout(false);
      this.nullProcessingOptionsGroup.ResumeLayout(false);
      this.nullProcessingOptionsGroup.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// XML Schema namespace bound to the xs prefix in every XPath query of the schema helpers.
    /// </summary>
    private static string xsNamespaceURI = "http://www.w3.org/2001/XMLSchema";

    /// <summary>
    /// Raised after each cmbObjects change, once SetupMapper has rebuilt the destination side.
    /// </summary>
    public event SelectedSourceChangedEventHandler SelectedObjectChanged;

    /// <summary>
    /// Raised for each cmbConnections selection change, whether or not the object list was rebuilt
    /// for it.
    /// </summary>
    public event SelectedSourceChangedEventHandler SelectedConnectionChanged;

    /// <summary>
    /// Raised for each operation change, including nested changes that skip SetupMapper.
    /// </summary>
    public event SelectedSourceChangedEventHandler SelectedOperationChanged;

    /// <summary>
    /// Delegate type shared by the three selection events above.
    /// </summary>
    public delegate void SelectedSourceChangedEventHandler(object sender, System.EventArgs e);

    /// <summary>
    /// List item for one destination object: it shows its friendly text and carries the object name
    /// and the allowed-operations XML. SaveData stores the selected instance in the step settings
    /// and LoadData casts it back; equality and hashing use only the object name.
    /// </summary>
    [Serializable]
    internal class ConnectorComboItem
    {
      public ConnectorComboItem(string itemText, string objectName, string operationsXML)
      {
        sText = itemText;
        sObjectName = objectName;
        _operationsXML = operationsXML;
      }

      public string ObjectName
      {
        get { return sObjectName; }
      }

      public string OperationsXML
      {
        get { return _operationsXML; }
      }

      public override string ToString()
      {
        return sText;
      }

      public override int GetHashCode()
      {
        return sObjectName.GetHashCode();
      }

      /// <summary>
      /// Items with the same object name are equal, whatever their text or operations XML; an
      /// object of any other type is unequal.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj.GetType() == typeof(ConnectorConfigForm.ConnectorComboItem))
        {
          if (((ConnectorConfigForm.ConnectorComboItem)obj).ObjectName == sObjectName)
          {
            return true;
          }
          else
          {
            return false;
          }
        }
        return false;
      }

      string _operationsXML = "";
      string sText = "";
      string sObjectName = "";
    }

    /// <summary>
    /// List item for one operation. OperationText is shown, OperationName identifies it, and
    /// SetupMapper passes its filter settings and conditions to the mapper. SaveData stores it in
    /// the step settings as the Operation field.
    /// </summary>
    [Serializable]
    internal class OperationComboItem
    {
      public OperationComboItem(string opText, string opName, bool isGetOp, FilterSettings filterSettings, string filterconditions)
      {
        OperationText = opText;
        OperationName = opName;
        IsGetOp = isGetOp;
        _filterSettings = filterSettings;
        _filterconditions = filterconditions;
      }

      public bool IsGetOp
      {
        get { return _isGetOp; }
        set { _isGetOp = value; }
      }

      public string OperationText
      {
        get { return _operationText; }
        set { _operationText = value; }
      }
      public string OperationName
      {
        get { return _operationName; }
        set { _operationName = value; }
      }

      public FilterSettings Filtering
      {
        get { return _filterSettings; }
        set { _filterSettings = value; }
      }

      public string FilterConditions
      {
        get { return _filterconditions; }
        set { _filterconditions = value; }
      }

      public override string ToString()
      {
        return OperationText;
      }

      /// <summary>
      /// Equal to another item with the same OperationName, and also to a plain string equal to
      /// that name, which SetAllowedOperationsInDropDown uses to look up an operation by name; null
      /// is never equal.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj == null)
        {
          return false;
        }
        else if (obj.GetType() == typeof(ConnectorConfigForm.OperationComboItem) && ((ConnectorConfigForm.OperationComboItem)obj).OperationName == OperationName)
        {
          return true;
        }
        else if (obj.GetType() == typeof(string) && (string)obj == OperationName)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      /// <summary>
      /// Hashes by OperationName only, which matches how Equals compares two items.
      /// </summary>
      public override int GetHashCode()
      {
        return OperationName.GetHashCode();
      }

      bool _isGetOp = false;
      FilterSettings _filterSettings = FilterSettings.NoFiltering;
      string _operationText = "", _operationName = "";
      string _filterconditions = "";
    }
  }
#pragma warning restore IDE0060 // Remove unused parameter
}
