/*
 * The Call Task tool DLL is loaded into a ToolSession and driven through its connection editor,
 * step editor and run time against a task server. The server's folders, tasks and users are read
 * from localhost.xml in a per-test folder. The constructor writes that file and points an
 * environment variable at the folder before the session is created; task runs are logged to
 * localhost.runs.xml in the same folder, which Runs reads. Every test that calls ConfigureStep
 * calls AddConnection first, because the step editor picks the first saved connection. Form
 * handlers set private controls reached through Field, and a one-shot watchdog closes any form
 * left open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using RALVANO.IntegrationToolSDK;
using ToolHost;
using Xunit;

/// <summary>
/// The Call Task tool (019) driven by the tool host stand-in against the task server stand-in
/// (stubs/IWCLTCPLib): connections editor, step editor, run time.
/// </summary>
public class CallTaskToolTests : IDisposable
{
    /// <summary>
    /// This key reads the encrypted Connections field of the global entry, and the same key is
    /// passed to SetupStepData.
    /// </summary>
    private const string Key = "ENCRYPTION_KEY_PLACEHOLDER";
    /// <summary>
    /// Schema of the Read orders source: Orders holds any number of Order elements, each with an
    /// optional, nillable Customer string. Because Customer is nillable, an input record can carry
    /// xsi:nil for it, as the request translation test does.
    /// </summary>
    private const string OrdersSchema = "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Orders\"><xs:complexType><xs:sequence><xs:element name=\"Order\" maxOccurs=\"unbounded\"><xs:complexType><xs:sequence><xs:element name=\"Customer\" type=\"xs:string\" minOccurs=\"0\" nillable=\"true\" /></xs:sequence></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>";
    /// <summary>
    /// Server content: one task, Id 7 and named Invoice, in folder Tasks\Sales, with parameter
    /// variables Customer and Total. Total's expression "Invoice for {Customer}" produces the
    /// run-sync outputs "Invoice for Acme" and "Invoice for Bolt".
    /// </summary>
    private const string Server = "<Server><User Name=\"admin\" Password=\"secret\" /><Folder Name=\"Tasks\"><Folder Name=\"Sales\"><Task Id=\"7\" Name=\"Invoice\"><Variable Name=\"Customer\" Type=\"String\" Flags=\"1\" Parameter=\"true\" Value=\"(none)\" /><Variable Name=\"Total\" Type=\"String\" Flags=\"2\" Parameter=\"true\" Expression=\"Invoice for {Customer}\" /></Task></Folder></Folder></Server>";
    private readonly string _dir;
    private readonly ToolSession _session;
    private readonly System.Threading.Timer _watchdog;

    public CallTaskToolTests()
    {
        _dir = Path.Combine(Path.GetTempPath(), "calltask-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        File.WriteAllText(Path.Combine(_dir, "localhost.xml"), Server);
        Environment.SetEnvironmentVariable("TCAPI_STANDIN_DIR", _dir);
        _session = new ToolSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CallTaskTool.dll"), Path.Combine(_dir, "task.store"));
        // A dialog left waiting for an answer would stall the run: after two minutes every open
        // form is closed, so the test ends (and fails) instead of hanging.
        _watchdog = new System.Threading.Timer(_ =>
        {
            // A due time of 120000 ms with an Infinite period makes the timer fire once. The
            // callback runs on a thread-pool thread, so each form is closed through BeginInvoke on
            // its own UI thread. OpenForms is copied to a list first because closing forms changes
            // that collection.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.BeginInvoke(new Action(form.Close));
        }, null, 120000, System.Threading.Timeout.Infinite);
    }

    public void Dispose()
    {
        // The timer is disposed before the folder is deleted, so it does not fire after the test.
        _watchdog.Dispose();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Reads a field by name from the object's class or any of its base classes. GetField with
    /// NonPublic does not return private fields declared on a base type, so the loop walks BaseType
    /// until it reaches null. If no level has the field, it throws MissingFieldException naming the
    /// runtime type.
    /// </summary>
    private static object Field(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    /// <summary>Adds connection "Local" (folder \Sales\) through the global settings and connection editors.</summary>
    private void AddConnection()
    {
        // The handler is called with each form the editor shows: the settings list, the connection
        // dialog that AddConnection opens, and any confirmation box. OK on the settings list saves
        // the connection that the tests later read back.
        _session.ShowGlobalSettingsEditor(form =>
        {
            if (form is ConnectorGlobalForm)
            {
                ((ConnectorGlobalForm)form).AddConnection();
                ((Button)Field(form, "btnOK")).PerformClick();
            }
            else if (form.GetType().Name == "GlobalConnectionForm")
            {
                ((TextBox)Field(form, "connectionNameEdit")).Text = "Local";
                ((TextBox)Field(form, "serverEdit")).Text = "localhost";
                ((TextBox)Field(form, "usernameEdit")).Text = "admin";
                ((TextBox)Field(form, "passwordEdit")).Text = "secret";
                ((TabControl)Field(form, "tabControl1")).SelectedIndex = 1; // logs on and lists the folders
                // The first root node of the folder tree holds the server's folders. Choosing
                // Sales gives the saved connection the Folder \Sales\ and a Processes list
                // containing the Invoice task.
                TreeView folders = (TreeView)Field(form, "taskcentreFolderView");
                folders.SelectedNode = folders.Nodes[0].Nodes["Sales"];
                ((Button)Field(form, "okButton")).PerformClick();
            }
            else
            {
                // "the connection settings have changed ... continue?"
                foreach (Control c in form.Controls)
                    if (c is Button && c.Text.Contains("Yes"))
                        ((Button)c).PerformClick();
            }
        });
    }

    /// <summary>
    /// Configures step "Call" in the step editor: task Invoice, the operation, Order/Customer (or
    /// the marker, dropped on Order) mapped to Customer.
    /// </summary>
    private DialogResult ConfigureStep(string operation, bool passNulls, string marker = null)
    {
        MappableObjects sources = new MappableObjects();
        // A single mappable source, Read orders, whose OutputData follows OrdersSchema. The mapper
        // builds its source tree Orders/Order/Customer from this schema.
        sources.Add(new MappableObject("Read orders", "OutputData", OrdersSchema, RALVANO.StrongTypes.ObjectType.ProgramVariable));
        return _session.EditStep("Call", true, sources, form =>
        {
            ConnectorConfigForm editor = (ConnectorConfigForm)form;
            // Index 0 is the connection that AddConnection saved, so that call must come first.
            editor.cmbConnections.SelectedIndex = 0;
            // stepDataSource holds the radio button and combo box that take the step's input from
            // an earlier task step. Its first entry is the only source, Read orders.
            object source = Field(editor, "stepDataSource");
            ((RadioButton)Field(source, "rbnTaskStep")).Checked = true;
            ((ComboBox)Field(source, "cmbTaskSteps")).SelectedIndex = 0;
            // IndexOf of the first item yields 0 when the items are distinct, which selects the
            // only task, Invoice.
            editor.cmbObjects.SelectedIndex = editor.cmbObjects.Items.IndexOf(editor.cmbObjects.Items[0]);
            // The operation is matched by display text, such as "Run Sync" or "Queue". If several
            // items match, the last one wins; if none does, SelectedItem is set to null.
            object chosen = null;
            foreach (object op in editor.cmbOperations.Items)
                if (((ConnectorConfigForm)editor).cmbOperations.GetItemText(op) == operation)
                    chosen = op;
            editor.cmbOperations.SelectedItem = chosen;
            ((RadioButton)Field(editor, passNulls ? "passNullsRadio" : "ignoreNullsRadio")).Checked = true;

            object mapper = Field(editor, "xmlMapper");
            TreeView sourceTree = (TreeView)Field(mapper, "sourceTree");
            TreeView destinationTree = (TreeView)Field(mapper, "destinationTree");
            TreeNode customer = sourceTree.Nodes["Orders"].Nodes["Order"].Nodes["Customer"];
            // With a marker, a node keyed and titled by the marker text is inserted as Order's
            // first child and mapped instead of Customer. A DynamicData built by reflection from
            // the marker and the node's full path, for example
            // Orders\Order\{=Variables("Region")}, is added to the mapper's private list.
            if (marker != null)
            {
                // as a drop of the marker on Order does
                customer = sourceTree.Nodes["Orders"].Nodes["Order"].Nodes.Insert(0, marker, marker);
                Type dynamicData = mapper.GetType().Assembly.GetType("RALVANO.IntegrationToolSDK.DynamicData");
                ((System.Collections.IList)Field(mapper, "_dynamicData")).Add(Activator.CreateInstance(dynamicData, marker, customer.FullPath));
            }
            TreeNode target = destinationTree.Nodes["InputData"].Nodes["Customer"];
            // CreateMappingLink is private, so it is invoked by reflection to link the chosen
            // source node to InputData/Customer. RefreshXSLT is called after it, before OK saves
            // the step.
            mapper.GetType().GetMethod("CreateMappingLink", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mapper, new object[] { customer, target, true });
            mapper.GetType().GetMethod("RefreshXSLT").Invoke(mapper, null);
            ((Button)Field(editor, "okButton")).PerformClick();
        });
    }

    /// <summary>
    /// Runs step Call with the orders document as its InputData and null for the variables and the
    /// remaining arguments.
    /// </summary>
    private RunResult Run(string ordersXml)
    {
        return _session.Run("Call", new Dictionary<string, object> { { "InputData", new XmlDataObject(ordersXml) } }, null, null, null);
    }

    /// <summary>
    /// Loads the run log from the same folder as localhost.xml. Tests count its Run entries or read
    /// the Variable values recorded under Run and Queued.
    /// </summary>
    private XmlDocument Runs()
    {
        XmlDocument runs = new XmlDocument();
        runs.Load(Path.Combine(_dir, "localhost.runs.xml"));
        return runs;
    }

    [Fact]
    public void ConnectionsEditorReadsTheTaskListAndCatalogueFromTheServer()
    {
        AddConnection();

        XmlDocument connections = new XmlDocument();
        connections.LoadXml((string)_session.GlobalEntry.GetEncryptedField("Connections", Key));
        XmlNode connection = connections.SelectSingleNode("//ToolConnection");
        Assert.Equal("Local", connection["Name"].InnerText);
        Assert.Equal(@"\Sales\", connection["Folder"].InnerText);
        // Processes lists the task Id and the task name, each followed by a backslash; here that
        // is 7 and Invoice.
        Assert.Equal(@"7\Invoice\", connection["Processes"].InnerText);
        XmlNode task = connection.SelectSingleNode("SupportedObjects/AvailableObject[@Name='Invoice']");
        Assert.NotNull(task);
        // Both operations, runsync and queue, must be listed for the task.
        Assert.Equal(2, task.SelectNodes("AllowedOperations/Operation[@Name='runsync' or @Name='queue']").Count);
    }

    [Fact]
    public void RunSyncRunsTheTaskForEachRecordAndGivesTheOutputXml()
    {
        AddConnection();
        Assert.Equal(DialogResult.OK, ConfigureStep("Run Sync", false));

        // Two Order records should give two task runs, one per record.
        RunResult result = Run("<Orders><Order><Customer>Acme</Customer></Order><Order><Customer>Bolt</Customer></Order></Orders>");

        Assert.Null(result.Error);
        XmlDocument output = new XmlDocument();
        output.LoadXml(result.Outputs["OutputData"]);
        XmlNodeList totals = output.SelectNodes("/DataOutput/OutputData/Total");
        Assert.Equal(new[] { "Invoice for Acme", "Invoice for Bolt" }, new[] { totals[0].InnerText, totals[1].InnerText });
        Assert.Equal("1", output.SelectSingleNode("/DataOutput/OutputData/TaskRunStatus").InnerText);
        // SuccessCount and the Run entries for task 7 both count one run per record, so each must
        // be 2.
        Assert.Equal(2, result.SuccessCount);
        Assert.Equal(2, Runs().SelectNodes("/Runs/Run[@TaskId='7']").Count);
    }

    [Fact]
    public void AMappedVariableIsPassedToTheTask()
    {
        AddConnection();
        // The marker replaces Order/Customer as the source for the task's Customer variable, so
        // the value comes from the run variable Region instead of from the order.
        Assert.Equal(DialogResult.OK, ConfigureStep("Run Sync", false, "{=Variables(\"Region\")}"));

        RunResult result = _session.Run("Call", new Dictionary<string, object> { { "InputData", new XmlDataObject("<Orders><Order><Customer>Acme</Customer></Order></Orders>") } },
            new Dictionary<string, string> { { "Region", "North" } }, null, null);

        Assert.Null(result.Error);
        // The run log shows North for Customer, not the order's Acme.
        Assert.Equal("North", Runs().SelectSingleNode("/Runs/Run/Variable[@Name='Customer']").InnerText);
    }

    [Fact]
    public void AWrongPasswordInTheConnectionEditorSaysLoginFailed()
    {
        // Set only by the message box branch. If no message box appears, message stays null and
        // StartsWith fails.
        string message = null;
        _session.ShowGlobalSettingsEditor(form =>
        {
            if (form is ConnectorGlobalForm)
            {
                ((ConnectorGlobalForm)form).AddConnection();
                form.Close();
            }
            else if (form.GetType().Name == "GlobalConnectionForm")
            {
                ((TextBox)Field(form, "connectionNameEdit")).Text = "Local";
                ((TextBox)Field(form, "serverEdit")).Text = "localhost";
                ((TextBox)Field(form, "usernameEdit")).Text = "admin";
                ((TextBox)Field(form, "passwordEdit")).Text = "wrong";
                ((TabControl)Field(form, "tabControl1")).SelectedIndex = 1;
                // Every form is closed instead of confirmed, so no connection is saved. Switching
                // to the second tab attempts the logon with the wrong password, which raises the
                // message box.
                form.Close();
            }
            else
            {
                // The message text is read from the message box form's private field msgbox_text
                // rather than from its controls.
                message = (string)Field(form, "msgbox_text");
                form.Close();
            }
        });

        Assert.StartsWith("Login failed.", message);
    }

    [Fact]
    public void QueueQueuesTheTaskWithTheMappedValues()
    {
        AddConnection();
        Assert.Equal(DialogResult.OK, ConfigureStep("Queue", false));

        RunResult result = Run("<Orders><Order><Customer>Acme</Customer></Order></Orders>");

        Assert.Null(result.Error);
        XmlDocument output = new XmlDocument();
        output.LoadXml(result.Outputs["OutputData"]);
        Assert.Equal("7", output.SelectSingleNode("/DataOutput/OutputData/TaskID").InnerText);
        // Queue returns the task Id but no run status, and the log records a Queued entry rather
        // than a Run entry.
        Assert.Null(output.SelectSingleNode("/DataOutput/OutputData/TaskRunStatus"));
        Assert.Equal("Acme", Runs().SelectSingleNode("/Runs/Queued/Variable[@Name='Customer']").InnerText);
    }

    [Fact]
    public void ATaskThatNoLongerExistsGivesTheErrorXml()
    {
        AddConnection();
        ConfigureStep("Run Sync", false);
        // The server content is rewritten after the step is saved, so the configured task Invoice
        // is no longer found at run time.
        File.WriteAllText(Path.Combine(_dir, "localhost.xml"), Server.Replace("Name=\"Invoice\"", "Name=\"Renamed\""));

        RunResult result = Run("<Orders><Order><Customer>Acme</Customer></Order></Orders>");

        // A missing task does not set Error. The failure appears in the ErrorData output with code
        // TaskNotFound, holds the failed record under INPUTDATA, and is counted in FailureCount.
        Assert.Null(result.Error);
        XmlDocument errors = new XmlDocument();
        errors.LoadXml(result.Outputs["ErrorData"]);
        Assert.Equal("TaskNotFound", errors.SelectSingleNode("/ErrorOutput/Error/CODE").InnerText);
        Assert.Equal("Acme", errors.SelectSingleNode("/ErrorOutput/Error/INPUTDATA/Customer").InnerText);
        Assert.Equal(1, result.FailureCount);
    }

    [Fact]
    public void RequestTranslationPassesAMappedNullAsNil()
    {
        AddConnection();
        ConfigureStep("Run Sync", true);
        FileStoreEntry step = _session.StepEntry("Call");
        // Both prefix maps of the resolver are empty.
        var resolver = new NamespaceResolver(new Dictionary<string, string>(), new Dictionary<string, string>());
        XmlDataObject input = new XmlDataObject("<Orders xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Order><Customer>Acme</Customer></Order><Order><Customer xsi:nil=\"true\" /></Order></Orders>");

        // The runtime is called directly instead of running the step, so only the translation of
        // input into a request is checked, not the call to the server.
        RuntimeStepData data = ConnectorRuntime.SetupStepData(_session.GlobalEntry, step, input, resolver, Key);
        // The translated XML is parsed into a Request with one object per Order; each object
        // targets Invoice and carries its mapped properties.
        Request request = new Request(ConnectorRuntime.PerformRuntimeTranslation(data, null, resolver, null).OuterXml);

        Assert.Equal("runsync", request.Operation);
        Assert.Equal(2, request.Objects.Count);
        Assert.Equal("Invoice", request.Objects[0].TargetObject);
        Assert.Equal("Acme", request.Objects[0].LinkedProperties[0].Value);
        Assert.Equal("Customer", request.Objects[1].LinkedProperties[0].Name);
        // With passNulls set, the second order's xsi:nil Customer still arrives as a property
        // named Customer, with a null value.
        Assert.Null(request.Objects[1].LinkedProperties[0].Value);
    }
}
