/*
 * Edits one connection's settings, kept as an XML node: name, server, encrypted username and
 * password, a chosen folder, and a list of task IDs and names from that folder. The XmlProperties
 * setter fills the controls and keeps a string snapshot of the XML. OK validates the input,
 * rebuilds the XML and compares it with that snapshot to decide whether to ask for confirmation.
 * Moving to the Folder tab logs on through the TCAPI COM objects to build the folder tree, and
 * picking a folder lists its tasks. Every COM object collected on the way is released in
 * clearTree, which runs before each rebuild and when the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using IWCLTCPLib;
using RALVANO.IntegrationToolSDK;
namespace Tool
{
  public class GlobalConnectionForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Set only by the XmlProperties setter; anyChanges reads the original field values back from
    /// it.
    /// </summary>
    private ConnectionProperties _connectionProperties;
    private Guid _connectionId;
    private FormMode _formMode;

    XmlNode _xmlProperties = null;
    /// <summary>
    /// A string copy of the XML as it was loaded, so later edits to the node cannot change it;
    /// HasConnectionChanged compares against it.
    /// </summary>
    string _xmlPropertiesXml = null;
    
    /// <summary>
    /// Path built by getSelectedFolder, e.g. "\Sales\" for a child named Sales under the root node,
    /// whose key is empty.
    /// </summary>
    string _folderSelected = null;

    ITCAPI _tcapiFactory;
    ITCAPISession _tcapiSession;
    ITCAPITaskFolder _tasksFolder;
    ITCAPITaskFolders _taskFolders;
    /// <summary>
    /// COM folders and collections kept alive while the tree is shown, because tree nodes hold
    /// folders in Tag; clearTree releases them.
    /// </summary>
    List<Object> _unmanagedTaskFolderList;
    List<Object> _unmanagedTaskItemList;
    List<TaskItemWrapper> _taskItemWrapperList;

    /// <summary>
    /// Set by Load and by every TextChanged of the name, server, username and password boxes, since
    /// the designer wires all four to usernameEdit_TextChanged_1; it makes the Folder tab rebuild
    /// the tree.
    /// </summary>
    bool _serverDetailsChanged;
    private IContainer components;
    private Button okButton;
    private Button cancelButton;
    private GroupBox groupSettingsBox;
    private TextBox connectionNameEdit;
    private Label connectionNameLabel;
    private TabControl tabControl1;
    private TabPage tabConnectionPage;
    private GroupBox groupAuthBox;
    private TextBox passwordEdit;
    private Label passwordLabel;
    private TextBox usernameEdit;
    private Label usernameLabel;
    private TabPage tabFolderPage;
    private GroupBox groupBox1;
    private GroupBox groupFolderBox;
    private TreeView taskcentreFolderView;
    private TextBox serverEdit;
    private Label serverLabel;
    private ImageList _treeviewImageList;
    private FolderBrowserDialog folderBrowserDialog1;
    private Label labelCurrFolder;
    private Label labelFolder;
    private ListView listViewTasks;
    private TipControl serverTip;

    public GlobalConnectionForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Get / Sets the XML this particular instance generated
    /// </summary>
    public System.Xml.XmlNode XmlProperties
    {
      get { return _xmlProperties; }
      // Fields are read in order, so an Id that is not a valid GUID throws at the converter after
      // the earlier controls are already filled.
      set
      {
        ConnectionProperties connectionProperties = new ConnectionProperties(value);

        GuidConverter converter = new GuidConverter();

        connectionNameEdit.Text = connectionProperties.GetField("Name");
        serverEdit.Text = connectionProperties.GetField("ServerAddress");
        if (serverEdit.Text.Equals("localhost"))
        {
          // Checking the box fires localhostCheckBox_CheckedChanged, which rewrites the text as
          // "localhost" and disables the box.
          localhostCheckBox.Checked = true;
        }
        usernameEdit.Text = connectionProperties.GetEncryptedField("Username");
        passwordEdit.Text = connectionProperties.GetEncryptedField("Password");                
        _folderSelected = connectionProperties.GetField("Folder");
        _connectionId = (Guid)converter.ConvertFromString(connectionProperties.GetField("Id"));
        labelCurrFolder.Text = _folderSelected;

        _xmlProperties = connectionProperties.Data;
        // The snapshot must be taken after the load, so that HasConnectionChanged only reports
        // edits made in this form.
        _xmlPropertiesXml = _xmlProperties.InnerXml;

        _connectionProperties = connectionProperties;

      }
    }

    /// <summary>
    /// Called by the UI to determine if the setting have changed
    /// This could trigger a call to the server to get a new set of
    /// operations.
    /// </summary>
    /// <remarks>
    /// It does not check equality so simply checks if the XML has
    /// been changed
    /// </remarks>
    public bool RefreshOperations
    {
      // Because the XML includes the Processes list fetched from the server, a change to the
      // folder's tasks also counts as a change.
      get { return HasConnectionChanged(); }
    }

    /// <summary>
    /// Called by UI to determine the Form Mode.  Form mode can either be
    /// FormMode.New or FormMode.Edit
    /// </summary>
    public FormMode FormMode
    {
      get { return _formMode;}
      set 
      { 
        _formMode = value;
      }
    }

    /// <summary>
    /// The steps are validate, write the XML, and then compare it with the snapshot. The comparison
    /// has to come after UpdateXmlPropeties, because that call is what changes the XML.
    /// </summary>
    private void okButton_Click(object sender, System.EventArgs e)
    {
      // Validate the data
      if (!ValidateControls(true))
      {
        return;
      }
      //update the XML
      try
      {
        // This logs on again to read the task list, so a server or login failure surfaces here as
        // an exception message.
        UpdateXmlPropeties();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        return;
      }

      // need to get the user to confirm that they wish to update the connections/schemas
      if (HasConnectionChanged() &&
        MessageBox.Show("As the connection settings have changed, this will cause an automatic update of the schemas. Would you like to continue?",
        this.Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
      {
        return;
      }

      // Reached only when validation passed, the XML was written and, if it differs from the
      // snapshot, the user answered Yes.
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void cancelButton_Click(object sender, System.EventArgs e)
    {
      // The COM objects are released before Close. FormClosing may still cancel the close, and
      // FormClosed then runs clearTree.
      if(_tcapiFactory != null)
        Marshal.ReleaseComObject(_tcapiFactory);
      _tcapiFactory = null;
      if(_tcapiSession != null)
        Marshal.ReleaseComObject(_tcapiSession);
      _tcapiSession = null;
      
      this.Close();
    }

    /// <summary>
    /// Builds the Processes value by concatenating "id\relative-name\" for each task. Suppose
    /// _folderSelected is "\Sales\" and a task's Folder is "\Sales\EU\", with name Invoice and id
    /// 7. It adds "7\EU\Invoice\".
    /// </summary>
    private String getCurrFolderTasks()
    {
      StringBuilder tasks = new StringBuilder();
      using (TaskContentHelper tasksHelper = new TaskContentHelper(serverEdit.Text, usernameEdit.Text, passwordEdit.Text, _folderSelected, ""))
      {
        List<TaskItemWrapper> tasksList = tasksHelper.RetrieveAllTaskEntities();
        foreach (TaskItemWrapper task in tasksList)
        {
          // The anchored, escaped pattern removes the selected folder only as a prefix. A folder
          // that does not start with it is kept whole.
          String relFolder = Regex.Replace(task.Folder, "^" + Regex.Escape(_folderSelected), String.Empty);          
          String taskName = string.Format("{0}{1}", relFolder, task.TaskName);
          String taskData = string.Format("{0}\\{1}\\", task.TaskItem.TaskID.ToString(), taskName);
          // Each wrapper is disposed as soon as its text is taken, so none outlives the helper.
          task.Dispose();
          tasks.Append(taskData);
        }
        tasksList.Clear();
      }
      return tasks.ToString();
    }

    /// <summary>
    /// Succeeds when TaskContentHelper.GetSession does not throw. The helper is disposed straight
    /// away, so no session is kept.
    /// </summary>
    private bool verifyConnection(bool showErr)
    {
      try
      {
        using (TaskContentHelper helper = new TaskContentHelper(serverEdit.Text, usernameEdit.Text, passwordEdit.Text, _folderSelected, ""))
        {
          helper.GetSession();            
        }
      }
      catch (Exception ex)
      {
        string msg;
        // Exception messages containing this code are reported as a login failure. Any other
        // failure is reported as the server being unreachable.
        if (ex.Message.Contains("9030C"))
        {
          msg = string.Format("Login failed. Please check your username and password are correct, and that you have access to the server '{0}'", serverEdit.Text);
        }
        else
        {
          msg = string.Format("Unable to establish a connection to the Server '{0}'. Please check the connection details and Server '{0}' availability", serverEdit.Text);
        }
        if (showErr)
        {
          MessageBox.Show(msg, this.Text);
        }
        return false;
      } 
      return true;
    }

    /// <summary>
    /// Writes every field back into the node held in _xmlProperties. This changes what
    /// HasConnectionChanged sees.
    /// </summary>
    private void UpdateXmlPropeties()
    {
      ConnectionProperties properties = new ConnectionProperties(_xmlProperties);

      properties.SetField("Name", connectionNameEdit.Text);
      properties.SetField("Id", _connectionId.ToString());
      properties.SetEncryptedField("Username", usernameEdit.Text);
      properties.SetEncryptedField("Password", passwordEdit.Text);
      properties.SetField("ServerAddress", serverEdit.Text);
      properties.SetField("Folder", _folderSelected);
      String processes = getCurrFolderTasks();
      properties.SetField("Processes", processes);      
      _xmlProperties = properties.Data;
    }

    /// <summary>
    /// Walks from the selected node up to the root using node Names. The root has an empty Name, so
    /// the path starts with a backslash, and each part is followed by one.
    /// </summary>
    private String getSelectedFolder()
    {
      var folderPathNode = taskcentreFolderView.SelectedNode;
      List<String> folders = new List<String>();
      while (folderPathNode != null)
      { 
        var name = folderPathNode.Name; 
        folders.Add(name);
        folderPathNode = folderPathNode.Parent;
      }
      // The walk collects names leaf first. Reversing the list puts the root first.
      folders.Reverse();
      StringBuilder strBuilder = new StringBuilder();
      foreach (var name in folders)
      {
        strBuilder.Append(name+"\\");
      }

      return strBuilder.ToString();
    }

    /// <summary>
    /// Determines if the connection properties have changed.
    /// If so we know that we need to download a new chunk of data from the server
    /// </summary>
    private bool HasConnectionChanged()
    {

      // Returns false while no XML has been loaded.
      return ((_xmlProperties != null) &&
       (!_xmlProperties.InnerXml.Equals(_xmlPropertiesXml)));
    }

    /// <summary>
    /// Validates the controls on the form.
    /// </summary>
    /// <param name="foldercheck">true to also check that a folder has been selected</param>
    /// <returns>true if validation is passed false if it is not</returns>
    private Boolean ValidateControls(Boolean foldercheck)
    {
      // verify name
      if (connectionNameEdit.Text.Trim().Length == 0)
      {
        MessageBox.Show(this, "A connection name must be entered.", this.Text);
        connectionNameEdit.SelectAll();
        connectionNameEdit.Select();
        connectionNameEdit.Focus();
        return false;
      }

      // verify server
      if (serverEdit.Text.Trim().Length == 0)
      {
        MessageBox.Show(this, "A server name must be entered", this.Text);
        serverEdit.SelectAll();
        serverEdit.Select();
        serverEdit.Focus();
        return false;
      }

      // verify username
      if (usernameEdit.Text.Trim().Length == 0)
      {
        MessageBox.Show(this,"An user name must be entered", this.Text);
        usernameEdit.SelectAll();
        usernameEdit.Select();
        usernameEdit.Focus();
        return false;
      }

      // verify folder
      if (foldercheck && IsNullOrWhiteSpace(_folderSelected))
      {
        // The logon is checked first, so a bad login is reported instead of the folder prompt.
        if(!verifyConnection(true))
        {
          return false;
        }
        MessageBox.Show(this, "Please select a folder on the Folder tab", this.Text);
        tabFolderPage.Focus();
        tabFolderPage.Select();
        return false;
      }

      return true;
    }

    private bool IsNullOrWhiteSpace(string data)
    {
      return (string.IsNullOrEmpty(data) || data.Trim().Length == 0);
    } 

    private void GlobalConnectionForm_Load(object sender, System.EventArgs e)
    {
      // Setting the flag makes the first visit to the Folder tab build the tree.
      _serverDetailsChanged = true;
      // selected node would not show otherwise
      taskcentreFolderView.HideSelection = false;
    }



    /// <summary>
    /// Recursively builds a list of folders available on the taskcentre server
    /// </summary>
    /// <param name="folder"></param>
    /// <param name="destinationTreeNode"></param>
    private void RecurseFolder(ITCAPITaskFolder folder, TreeNode destinationTreeNode)
    {
      // Build a child node
      ITCAPITaskFolders childFolders = folder.ChildFolders;
      // The child collection is a separate COM object, so it is kept for release just like each
      // folder.
      _unmanagedTaskFolderList.Add(childFolders);
      int foldersCount = childFolders.Count;
      int index = 0;


      for (index = 0; index < foldersCount; index++)
      {
        ITCAPITaskFolder taskFolder = childFolders[index];
        // The folder name is used as the node key. getSelectedFolder reads it back to build the
        // path.
        TreeNode childNode = destinationTreeNode.Nodes.Add(taskFolder.Name, taskFolder.Name);
        childNode.Tag = taskFolder;
        _unmanagedTaskFolderList.Add(taskFolder);
        RecurseFolder(taskFolder, childNode);
      }


    }
    private void tabFolderPage_Click(object sender, EventArgs e)
    {

    }

    private void GlobalConnectionForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      clearTree();
    }

    /// <summary>
    /// The order is: empty the tree, release the folders, release the task items, dispose the
    /// wrappers, then release the root folder, session and factory. Each field is set to null so a
    /// second call does nothing more.
    /// </summary>
    private void clearTree()
    {
      taskcentreFolderView.Nodes.Clear();

      if (_unmanagedTaskFolderList != null)
      {
        foreach (Object folder in _unmanagedTaskFolderList)
        {
          Marshal.ReleaseComObject(folder);
        }
        _unmanagedTaskFolderList.Clear();
      }

      if (_unmanagedTaskItemList != null)
      {
        foreach (Object taskItem in _unmanagedTaskItemList)
        {
          Marshal.ReleaseComObject(taskItem);
        }
        _unmanagedTaskItemList.Clear();
      }


      if (_taskItemWrapperList != null)
      {
        foreach (TaskItemWrapper tiw in _taskItemWrapperList)
        {
          tiw.Dispose();
        }
        _taskItemWrapperList.Clear();
      }

      if (_tasksFolder != null)
        Marshal.ReleaseComObject(_tasksFolder);
      _tasksFolder = null;
      if (_taskFolders != null)
        Marshal.ReleaseComObject(_taskFolders);
      _taskFolders = null;
      if (_tcapiSession != null)
        Marshal.ReleaseComObject(_tcapiSession);
      _tcapiSession = null;
      if (_tcapiFactory != null)
        Marshal.ReleaseComObject(_tcapiFactory);
      _tcapiFactory = null;
    }


    private void initializeTree()
    {
      // Any earlier tree and its COM objects are released before a new logon. clearTree also sets
      // the lists to null, so they are created again below.
      clearTree();
      //clear task list
      clearTasksList();
      if (_tcapiFactory == null)
        _tcapiFactory = new TCAPIClass();

      _unmanagedTaskFolderList = new List<object>();
      _unmanagedTaskItemList = new List<object>();
      _taskItemWrapperList = new List<TaskItemWrapper>();

      // logon check
      string host = serverEdit.Text;
      string user = usernameEdit.Text;
      string pwd = passwordEdit.Text;
      // A logon failure throws here. tabControl1_Selecting catches it and keeps the Connection tab
      // shown.
      _tcapiSession = _tcapiFactory.Logon(LOGONTYPE.MWLOGON_TYPE_UI, (object)host, (object)user, (object)pwd, System.Type.Missing);

      _taskFolders = (ITCAPITaskFolders)_tcapiSession.Folders;
      // The tree is rooted at the entry at index 1 of Folders. With fewer than two entries, the
      // tree stays empty.
      if (_taskFolders.Count >= 2)
      {
        int index = 1;
        _tasksFolder = (ITCAPITaskFolder)_taskFolders[index];
        TreeNode taskFolderNode = taskcentreFolderView.Nodes.Add("", _tasksFolder.Name);
        taskFolderNode.Tag = _tasksFolder;
        RecurseFolder(_tasksFolder, taskFolderNode);

      }
      // Once the tree is built, the session and factory are released. _tasksFolder and the folders
      // in node Tags stay alive until clearTree.
      Marshal.ReleaseComObject(_taskFolders);
      _taskFolders = null;
      Marshal.ReleaseComObject(_tcapiSession);
      _tcapiSession = null;
      Marshal.ReleaseComObject(_tcapiFactory);
      _tcapiFactory = null;
    }

   

    private void taskcentreFolderView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      _folderSelected = getSelectedFolder();
      // The label shows the root folder's name followed by the relative path, e.g. root name +
      // "\Sales\".
      labelCurrFolder.Text = _tasksFolder.Name + _folderSelected;
      ITCAPITaskFolder selectedNode = e.Node.Tag as ITCAPITaskFolder;
      // The root is released on its own in clearTree. This check keeps it, and any folder already
      // listed, from being added twice.
      if (selectedNode != _tasksFolder && !_unmanagedTaskFolderList.Contains(selectedNode))
        _unmanagedTaskFolderList.Add(selectedNode);
      if (selectedNode != null)
      {
        refreshTaskListView(selectedNode, _folderSelected);
      }
    }

    /// <summary>
    /// Disposes the current wrappers and releases their task items, then empties the list view. It
    /// does nothing to the COM objects while the lists are still null.
    /// </summary>
    private void clearTasksList()
    {
      if(_taskItemWrapperList != null) {
        foreach (TaskItemWrapper tiw in _taskItemWrapperList)
        {
          tiw.Dispose();
        }
        _taskItemWrapperList.Clear();
        foreach (Object taskItem in _unmanagedTaskItemList)
        {
          Marshal.ReleaseComObject(taskItem);
        }
        _unmanagedTaskItemList.Clear();
      }
      listViewTasks.Clear();
    }

    private void refreshTaskListView(ITCAPITaskFolder taskFolder, String folder)
    {
      clearTasksList();

      ITCAPITaskItems taskItems = taskFolder.Contents;
      // Add the task items to list to release them later.
      _unmanagedTaskFolderList.Add(taskItems);
      int taskCount = taskItems.Count;
      int index = 0;

      for (index = 0; index < taskCount; index++)
      {
        ITCAPITaskItem taskItem = taskItems[index];
        _taskItemWrapperList.Add(new TaskItemWrapper(taskItem, folder));
      }
      // The wrappers stay in _taskItemWrapperList so the next selection or close can dispose them.
      // The view is filled in SortOrdinal order.
      BuildTaskList(_taskItemWrapperList.SortOrdinal());
    }

    private void BuildTaskList(IEnumerable<TaskItemWrapper> tasks)
    {
      foreach (TaskItemWrapper task in tasks)
      {
        ListViewItem item = new ListViewItem();
        item.Name = task.TaskName;
        item.Text = task.TaskName;
        item.Tag = task.TaskItem;
        // Index 1 is the "task.ico" image in _treeviewImageList. Folders in the tree use index 0.
        item.ImageIndex = 1;
        if (task.TaskItem.Disabled)
        {
          item.ForeColor = Color.Gray;
        }

        listViewTasks.Items.Add(item);
      }
    }

    /// <summary>
    /// Runs on every tab change. The basic fields are validated first, and a failure cancels the
    /// switch.
    /// </summary>
    private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
    {
      try
      {
        if (!ValidateControls(false))
        {
          // prevent the page from changing
          e.Cancel = true;
          return;
        }

        // Has this records server details changed, if so we need
        // to repopulate the folder tree
        if (e.TabPage == this.tabFolderPage)
        {
          if (_serverDetailsChanged)
          {
            // The tree is rebuilt only when one of the edit boxes changed after the last build.
            initializeTree();
          }

          // The flag is cleared only after a successful build. If initializeTree throws, control
          // jumps to the catch, so the next visit tries again.
          _serverDetailsChanged = false;
        }
      }
      catch (Exception ex)
      {
        string msg;
        if (ex.Message.Contains("9030C"))
        {
          msg = string.Format("Login failed. Please check your username and password are correct, and that you have access to the server '{0}'", serverEdit.Text);
        } 
        else if (ex.Message.Contains("41171"))
        {
          msg = string.Format("The system could not log you on because you are already logged in elsewhere", serverEdit.Text);
        }
        else
        {
          msg = string.Format("Unable to establish a connection to the Server '{0}'. Please check the connection details and Server '{0}' availability", serverEdit.Text);
        }

        MessageBox.Show(msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

        // prevent the page from changing
        e.Cancel = true;
      }
    }
    /// <summary>
    /// Compares the name, server, username and password as loaded with the current text. A change
    /// of folder alone does not count.
    /// </summary>
    private bool anyChanges()
    {
      var name = ""; var username = ""; var password = ""; var serveradr = "";
      // If the setter never ran, _connectionProperties is null. The reads then throw here and are
      // swallowed, and the empty defaults are compared instead.
      try
      {
        name = _connectionProperties.GetField("Name");
        serveradr = _connectionProperties.GetField("ServerAddress");        
        username = _connectionProperties.GetEncryptedField("Username");
        password = _connectionProperties.GetEncryptedField("Password");
        _connectionProperties.GetField("Folder");
      }
      catch
      {
      }
      
      if (name != connectionNameEdit.Text)
        return true;
      if (serveradr != serverEdit.Text)
        return true;

      if (username != usernameEdit.Text)
        return true;

      if (password != passwordEdit.Text)
        return true;
      return false;
    }



    private void serverEdit_TextChanged(object sender, EventArgs e)
    {
      _serverDetailsChanged = true;
    }

    private void usernameEdit_TextChanged(object sender, EventArgs e)
    {
      _serverDetailsChanged = true;
    }

    private void passwordEdit_TextChanged(object sender, EventArgs e)
    {
      _serverDetailsChanged = true;
    }

    private void usernameEdit_TextChanged_1(object sender, EventArgs e)
    {
      _serverDetailsChanged = true;
    }

    private void GlobalConnectionForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // The prompt appears only while DialogResult is Cancel. OK sets DialogResult to OK before
      // closing, so it skips the prompt. Answering No keeps the form open.
      if (DialogResult == DialogResult.Cancel && anyChanges() &&
        MessageBox.Show("Are you sure you would like to discard all the changes made?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) ==
        DialogResult.No)
      {
        e.Cancel = true;
        return;
      }
    }

    private void tabControl1_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      // Both tabs open the same help URL. When neither tab is selected, the event is left
      // unhandled.
      if (tabControl1.SelectedTab == tabConnectionPage)
      {
        HelpUtilities.OpenHelp(General.HelpURL);
        hlpevent.Handled = true;
      }
      else if (tabControl1.SelectedTab == tabFolderPage)
      {
        HelpUtilities.OpenHelp(General.HelpURL);
        hlpevent.Handled = true;
      }
    }

    private System.Windows.Forms.CheckBox localhostCheckBox;

    private void localhostCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      
      if (((CheckBox)sender).Checked == true)
      {
        serverEdit.Text = "localhost";
        serverEdit.Enabled = false;
      }  
      else
      {
        serverEdit.Enabled = true;
        // Unchecking the box clears the server name, so the user has to type one.
        serverEdit.Text = string.Empty;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only the designer components are disposed here. The COM objects are released by clearTree
      // when the form closes.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalConnectionForm));
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.groupSettingsBox = new System.Windows.Forms.GroupBox();
      this.connectionNameEdit = new System.Windows.Forms.TextBox();
      this.connectionNameLabel = new System.Windows.Forms.Label();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabConnectionPage = new System.Windows.Forms.TabPage();
      this.groupAuthBox = new System.Windows.Forms.GroupBox();
      this.localhostCheckBox = new System.Windows.Forms.CheckBox();
      this.serverEdit = new System.Windows.Forms.TextBox();
      this.serverLabel = new System.Windows.Forms.Label();
      this.passwordEdit = new System.Windows.Forms.TextBox();
      this.passwordLabel = new System.Windows.Forms.Label();
      this.usernameEdit = new System.Windows.Forms.TextBox();
      this.usernameLabel = new System.Windows.Forms.Label();
      this.tabFolderPage = new System.Windows.Forms.TabPage();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.listViewTasks = new System.Windows.Forms.ListView();
      this._treeviewImageList = new System.Windows.Forms.ImageList(this.components);
      this.groupFolderBox = new System.Windows.Forms.GroupBox();
      this.labelCurrFolder = new System.Windows.Forms.Label();
      this.labelFolder = new System.Windows.Forms.Label();
      this.taskcentreFolderView = new System.Windows.Forms.TreeView();
      this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
      this.serverTip = new Tool.TipControl();
      this.groupSettingsBox.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tabConnectionPage.SuspendLayout();
      this.groupAuthBox.SuspendLayout();
      this.tabFolderPage.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.groupFolderBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // okButton
      // 
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.okButton.Location = new System.Drawing.Point(483, 463);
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
      this.cancelButton.Location = new System.Drawing.Point(564, 463);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 2;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // groupSettingsBox
      // 
      this.groupSettingsBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupSettingsBox.Controls.Add(this.connectionNameEdit);
      this.groupSettingsBox.Controls.Add(this.connectionNameLabel);
      this.groupSettingsBox.Location = new System.Drawing.Point(14, 17);
      this.groupSettingsBox.Name = "groupSettingsBox";
      this.groupSettingsBox.Size = new System.Drawing.Size(595, 88);
      this.groupSettingsBox.TabIndex = 0;
      this.groupSettingsBox.TabStop = false;
      this.groupSettingsBox.Text = "Connection Settings";
      // 
      // connectionNameEdit
      // 
      this.connectionNameEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.connectionNameEdit.Location = new System.Drawing.Point(9, 49);
      this.connectionNameEdit.MaxLength = 256;
      this.connectionNameEdit.Name = "connectionNameEdit";
      this.connectionNameEdit.Size = new System.Drawing.Size(570, 20);
      this.connectionNameEdit.TabIndex = 1;
      this.connectionNameEdit.TextChanged += new System.EventHandler(this.usernameEdit_TextChanged_1);
      // 
      // connectionNameLabel
      // 
      this.connectionNameLabel.AutoSize = true;
      this.connectionNameLabel.Location = new System.Drawing.Point(6, 28);
      this.connectionNameLabel.Name = "connectionNameLabel";
      this.connectionNameLabel.Size = new System.Drawing.Size(95, 13);
      this.connectionNameLabel.TabIndex = 0;
      this.connectionNameLabel.Text = "Connection Name:";
      // 
      // tabControl1
      // 
      this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl1.Controls.Add(this.tabConnectionPage);
      this.tabControl1.Controls.Add(this.tabFolderPage);
      this.tabControl1.Location = new System.Drawing.Point(9, 10);
      this.tabControl1.Margin = new System.Windows.Forms.Padding(2);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(632, 437);
      this.tabControl1.TabIndex = 0;
      this.tabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Selecting);
      this.tabControl1.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.tabControl1_HelpRequested);
      // 
      // tabConnectionPage
      // 
      this.tabConnectionPage.Controls.Add(this.groupAuthBox);
      this.tabConnectionPage.Controls.Add(this.groupSettingsBox);
      this.tabConnectionPage.Location = new System.Drawing.Point(4, 22);
      this.tabConnectionPage.Margin = new System.Windows.Forms.Padding(2);
      this.tabConnectionPage.Name = "tabConnectionPage";
      this.tabConnectionPage.Padding = new System.Windows.Forms.Padding(2);
      this.tabConnectionPage.Size = new System.Drawing.Size(624, 411);
      this.tabConnectionPage.TabIndex = 0;
      this.tabConnectionPage.Text = "Connection";
      this.tabConnectionPage.UseVisualStyleBackColor = true;
      // 
      // groupAuthBox
      // 
      this.groupAuthBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupAuthBox.Controls.Add(this.localhostCheckBox);
      this.groupAuthBox.Controls.Add(this.serverTip);
      this.groupAuthBox.Controls.Add(this.serverEdit);
      this.groupAuthBox.Controls.Add(this.serverLabel);
      this.groupAuthBox.Controls.Add(this.passwordEdit);
      this.groupAuthBox.Controls.Add(this.passwordLabel);
      this.groupAuthBox.Controls.Add(this.usernameEdit);
      this.groupAuthBox.Controls.Add(this.usernameLabel);
      this.groupAuthBox.Location = new System.Drawing.Point(14, 124);
      this.groupAuthBox.Name = "groupAuthBox";
      this.groupAuthBox.Size = new System.Drawing.Size(595, 277);
      this.groupAuthBox.TabIndex = 1;
      this.groupAuthBox.TabStop = false;
      this.groupAuthBox.Text = "Server Details";
      // 
      // localhostCheckBox
      // 
      this.localhostCheckBox.AutoSize = true;
      this.localhostCheckBox.Location = new System.Drawing.Point(9, 139);
      this.localhostCheckBox.Name = "localhostCheckBox";
      this.localhostCheckBox.Size = new System.Drawing.Size(94, 17);
      this.localhostCheckBox.TabIndex = 3;
      this.localhostCheckBox.Text = "Use Localhost";
      this.localhostCheckBox.UseVisualStyleBackColor = true;
      this.localhostCheckBox.CheckedChanged += new System.EventHandler(this.localhostCheckBox_CheckedChanged);
      // 
      // serverEdit
      // 
      this.serverEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.serverEdit.Location = new System.Drawing.Point(9, 112);
      this.serverEdit.MaxLength = 256;
      this.serverEdit.Name = "serverEdit";
      this.serverEdit.Size = new System.Drawing.Size(570, 20);
      this.serverEdit.TabIndex = 2;
      this.serverEdit.TextChanged += new System.EventHandler(this.usernameEdit_TextChanged_1);
      // 
      // serverLabel
      // 
      this.serverLabel.AutoSize = true;
      this.serverLabel.Location = new System.Drawing.Point(5, 91);
      this.serverLabel.Name = "serverLabel";
      this.serverLabel.Size = new System.Drawing.Size(41, 13);
      this.serverLabel.TabIndex = 0;
      this.serverLabel.Text = "Server:";
      // 
      // passwordEdit
      // 
      this.passwordEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.passwordEdit.Location = new System.Drawing.Point(9, 240);
      this.passwordEdit.MaxLength = 256;
      this.passwordEdit.Name = "passwordEdit";
      this.passwordEdit.Size = new System.Drawing.Size(570, 20);
      this.passwordEdit.TabIndex = 5;
      this.passwordEdit.UseSystemPasswordChar = true;
      this.passwordEdit.TextChanged += new System.EventHandler(this.usernameEdit_TextChanged_1);
      // 
      // passwordLabel
      // 
      this.passwordLabel.AutoSize = true;
      this.passwordLabel.Location = new System.Drawing.Point(6, 220);
      this.passwordLabel.Name = "passwordLabel";
      this.passwordLabel.Size = new System.Drawing.Size(59, 13);
      this.passwordLabel.TabIndex = 4;
      this.passwordLabel.Text = "Password: ";
      // 
      // usernameEdit
      // 
      this.usernameEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.usernameEdit.Location = new System.Drawing.Point(9, 192);
      this.usernameEdit.MaxLength = 256;
      this.usernameEdit.Name = "usernameEdit";
      this.usernameEdit.Size = new System.Drawing.Size(570, 20);
      this.usernameEdit.TabIndex = 4;
      this.usernameEdit.TextChanged += new System.EventHandler(this.usernameEdit_TextChanged_1);
      // 
      // usernameLabel
      // 
      this.usernameLabel.AutoSize = true;
      this.usernameLabel.Location = new System.Drawing.Point(5, 171);
      this.usernameLabel.Name = "usernameLabel";
      this.usernameLabel.Size = new System.Drawing.Size(58, 13);
      this.usernameLabel.TabIndex = 2;
      this.usernameLabel.Text = "Username:";
      // 
      // tabFolderPage
      // 
      this.tabFolderPage.Controls.Add(this.groupBox1);
      this.tabFolderPage.Controls.Add(this.groupFolderBox);
      this.tabFolderPage.Location = new System.Drawing.Point(4, 22);
      this.tabFolderPage.Margin = new System.Windows.Forms.Padding(2);
      this.tabFolderPage.Name = "tabFolderPage";
      this.tabFolderPage.Padding = new System.Windows.Forms.Padding(2);
      this.tabFolderPage.Size = new System.Drawing.Size(624, 411);
      this.tabFolderPage.TabIndex = 1;
      this.tabFolderPage.Text = "Folder";
      this.tabFolderPage.UseVisualStyleBackColor = true;
      this.tabFolderPage.Click += new System.EventHandler(this.tabFolderPage_Click);
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.listViewTasks);
      this.groupBox1.Location = new System.Drawing.Point(358, 6);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(262, 392);
      this.groupBox1.TabIndex = 1;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Task List Preview:";
      // 
      // listViewTasks
      // 
      this.listViewTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewTasks.HideSelection = false;
      this.listViewTasks.Location = new System.Drawing.Point(6, 19);
      this.listViewTasks.Margin = new System.Windows.Forms.Padding(2);
      this.listViewTasks.Name = "listViewTasks";
      this.listViewTasks.Size = new System.Drawing.Size(252, 320);
      this.listViewTasks.SmallImageList = this._treeviewImageList;
      this.listViewTasks.TabIndex = 1;
      this.listViewTasks.UseCompatibleStateImageBehavior = false;
      this.listViewTasks.View = System.Windows.Forms.View.List;
      // 
      // _treeviewImageList
      // 
      // The two images come from the resources as icons (a serialized ImageListStreamer cannot be made on every platform).
      this._treeviewImageList.Images.Add((System.Drawing.Icon)(resources.GetObject("NewFolder.ico")));
      this._treeviewImageList.Images.Add((System.Drawing.Icon)(resources.GetObject("task.ico")));
      this._treeviewImageList.TransparentColor = System.Drawing.Color.Transparent;
      this._treeviewImageList.Images.SetKeyName(0, "NewFolder.ico");
      this._treeviewImageList.Images.SetKeyName(1, "task.ico");
      // 
      // groupFolderBox
      // 
      this.groupFolderBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)));
      this.groupFolderBox.Controls.Add(this.labelCurrFolder);
      this.groupFolderBox.Controls.Add(this.labelFolder);
      this.groupFolderBox.Controls.Add(this.taskcentreFolderView);
      this.groupFolderBox.Location = new System.Drawing.Point(5, 6);
      this.groupFolderBox.Name = "groupFolderBox";
      this.groupFolderBox.Size = new System.Drawing.Size(347, 392);
      this.groupFolderBox.TabIndex = 0;
      this.groupFolderBox.TabStop = false;
      this.groupFolderBox.Text = "Select Folder:";
      // 
      // labelCurrFolder
      // 
      this.labelCurrFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelCurrFolder.Location = new System.Drawing.Point(6, 362);
      this.labelCurrFolder.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.labelCurrFolder.Name = "labelCurrFolder";
      this.labelCurrFolder.Size = new System.Drawing.Size(336, 25);
      this.labelCurrFolder.TabIndex = 2;
      // 
      // labelFolder
      // 
      this.labelFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelFolder.AutoSize = true;
      this.labelFolder.Location = new System.Drawing.Point(6, 348);
      this.labelFolder.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.labelFolder.Name = "labelFolder";
      this.labelFolder.Size = new System.Drawing.Size(131, 13);
      this.labelFolder.TabIndex = 1;
      this.labelFolder.Text = "Currently Selected Folder: ";
      // 
      // taskcentreFolderView
      // 
      this.taskcentreFolderView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)));
      this.taskcentreFolderView.FullRowSelect = true;
      this.taskcentreFolderView.ImageIndex = 0;
      this.taskcentreFolderView.ImageList = this._treeviewImageList;
      this.taskcentreFolderView.Location = new System.Drawing.Point(6, 18);
      this.taskcentreFolderView.Margin = new System.Windows.Forms.Padding(2);
      this.taskcentreFolderView.Name = "taskcentreFolderView";
      this.taskcentreFolderView.SelectedImageIndex = 0;
      this.taskcentreFolderView.Size = new System.Drawing.Size(337, 321);
      this.taskcentreFolderView.TabIndex = 0;
      this.taskcentreFolderView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.taskcentreFolderView_AfterSelect);
      // 
      // serverTip
      // 
      this.serverTip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.serverTip.BackColor = System.Drawing.Color.Transparent;
      this.serverTip.Location = new System.Drawing.Point(9, 20);
      this.serverTip.Name = "serverTip";
      this.serverTip.Size = new System.Drawing.Size(570, 67);
      this.serverTip.TabIndex = 0;
      this.serverTip.TabStop = false;
      this.serverTip.TipText = resources.GetString("serverTip.TipText");
      this.serverTip.TipTitle = "Tip:";
      // 
      // GlobalConnectionForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(654, 496);
      this.Controls.Add(this.tabControl1);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "GlobalConnectionForm";
      this.Text = "Call Task Global Settings";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GlobalConnectionForm_FormClosing);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GlobalConnectionForm_FormClosed);
      this.Load += new System.EventHandler(this.GlobalConnectionForm_Load);
      this.groupSettingsBox.ResumeLayout(false);
      this.groupSettingsBox.PerformLayout();
      this.tabControl1.ResumeLayout(false);
      this.tabConnectionPage.ResumeLayout(false);
      this.groupAuthBox.ResumeLayout(false);
      this.groupAuthBox.PerformLayout();
      this.tabFolderPage.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupFolderBox.ResumeLayout(false);
      this.groupFolderBox.PerformLayout();
      this.ResumeLayout(false);

    }
      }
}
