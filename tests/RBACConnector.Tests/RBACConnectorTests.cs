/*
 * Drives the connector's own editors and operations through a tool session, against an in-process
 * SOAP platform server loaded from the Definition XML. Each test gets a fresh temp folder, server
 * and session, plus a registry setting that points the connection editor at the server's list.
 * AddConnection and ConfigureStep answer each form the session shows, filling private controls
 * reached by reflection through Field. Answer clicks message boxes and keeps their texts in
 * _messages. Run executes a saved step with XML input and the shared globals, and the asserts read
 * the server's records, the step outputs or the counts. The last two tests call the criteria and
 * metadata-conversion classes directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Microsoft.Win32;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;
using RollbaseServer;
using ToolHost;
using Xunit;

/// <summary>
/// The applications platform connector (040) driven by the tool host stand-in against the SOAP
/// server stand-in (stubs/RollbaseServer): connection editor, step editor, each operation.
/// </summary>
public class RBACConnectorTests : IDisposable
{
    /// <summary>
    /// Used to decrypt the Connections field of the session's global entry.
    /// </summary>
    private const string Key = "ENCRYPTION_KEY_PLACEHOLDER";
    /// <summary>
    /// Defines one object, account, with six fields. Status is a select list with items 101/ACT and
    /// 102/HLD. Record 1001 is Acme (status 101, balance 10.5, with a logo file named acme.txt),
    /// and record 1002 is Bolt (status 102, balance 3). The tests rely on these ids, names and
    /// values.
    /// </summary>
    private const string Definition = @"<Platform><User Name='admin' Password='secret' />
<DataObjectDef objDefName='account'><DataFieldDefs>
<DataFieldDef fieldName='id' dataName='FieldLong' uiClass='IntegerField' isReadOnly='true'><columnName>OBJ_ID</columnName></DataFieldDef>
<DataFieldDef fieldName='name' dataName='FieldString' uiClass='TextField' isRequired='true'><columnName>NAME</columnName></DataFieldDef>
<DataFieldDef fieldName='status' dataName='FieldLong' uiClass='SelectList'><columnName>STATUS</columnName><SelectListItem id='101' code='ACT' name='Active' /><SelectListItem id='102' code='HLD' name='On hold' /></DataFieldDef>
<DataFieldDef fieldName='balance' dataName='FieldDecimal' uiClass='DecimalField'><columnName>BALANCE</columnName></DataFieldDef>
<DataFieldDef fieldName='logo' dataName='FieldFile' uiClass='FileUpload'><columnName>LOGO</columnName></DataFieldDef>
<DataFieldDef fieldName='vip' dataName='FieldBoolean' uiClass='CheckBox'><columnName>VIP</columnName></DataFieldDef>
</DataFieldDefs></DataObjectDef>
<Record objDefName='account' id='1001'><Field name='name'>Acme</Field><Field name='status'>101</Field><Field name='balance'>10.5</Field><File name='logo' fileName='acme.txt'>aGVsbG8=</File></Record>
<Record objDefName='account' id='1002'><Field name='name'>Bolt</Field><Field name='status'>102</Field><Field name='balance'>3</Field></Record>
</Platform>";
    /// <summary>
    /// Schema of the source variable: an Accounts root with repeated Account elements, each with
    /// six optional string children. Their names are the source nodes that ConfigureStep links
    /// from.
    /// </summary>
    private const string AccountsSchema = "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Accounts\"><xs:complexType><xs:sequence><xs:element name=\"Account\" maxOccurs=\"unbounded\"><xs:complexType><xs:sequence>" +
        "<xs:element name=\"Id\" type=\"xs:string\" minOccurs=\"0\" /><xs:element name=\"Name\" type=\"xs:string\" minOccurs=\"0\" /><xs:element name=\"Status\" type=\"xs:string\" minOccurs=\"0\" /><xs:element name=\"Balance\" type=\"xs:string\" minOccurs=\"0\" /><xs:element name=\"Folder\" type=\"xs:string\" minOccurs=\"0\" /><xs:element name=\"Vip\" type=\"xs:string\" minOccurs=\"0\" />" +
        "</xs:sequence></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>";

    private readonly string _dir;
    private readonly PlatformServer _server;
    private readonly ToolSession _session;
    private readonly System.Threading.Timer _watchdog;
    private readonly List<string> _messages = new List<string>();
    /// <summary>
    /// The connection stores its session under RBSession. The same dictionary goes to every Run, so
    /// the session carries from one run to the next within a test.
    /// </summary>
    private readonly Dictionary<string, string> _globals = new Dictionary<string, string> { { "RBSession", "" } };

    public RBACConnectorTests()
    {
        // The unique folder holds the session store and receives file downloads. Dispose deletes
        // it recursively.
        _dir = Path.Combine(Path.GetTempPath(), "rbac-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        XmlDocument definition = new XmlDocument();
        definition.LoadXml(Definition);
        _server = new PlatformServer(definition);
        // The connection editor downloads its server list from the URL in this setting.
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Misaza Platforms\AppPlatformIntegration"))
            key.SetValue("ConDefs", _server.ServerListUrl);
        _session = new ToolSession(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Allador.IntegrationTools.RBACConnector.dll"), Path.Combine(_dir, "rbac.store"));
        // A dialog left waiting for an answer would stall the run: after two minutes every open
        // form is closed, so the test ends (and fails) instead of hanging.
        _watchdog = new System.Threading.Timer(_ =>
        {
            // OpenForms is copied with ToList because closing forms changes it. The timer runs on
            // a pool thread, so Close is sent through BeginInvoke to each form's own thread. The
            // Infinite period makes the timer fire only once.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.BeginInvoke(new Action(form.Close));
        }, null, 120000, System.Threading.Timeout.Infinite);
    }

    public void Dispose()
    {
        _watchdog.Dispose();
        _server.Dispose();
        Directory.Delete(_dir, true);
    }

    private static object Field(object o, string name)
    {
        // The loop walks up to the base types because GetField with NonPublic does not return
        // private fields declared on a base class. If no type has the field, it throws with the
        // runtime type's name.
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    /// <summary>Answers a message box with Yes/OK and keeps its text.</summary>
    private void Answer(Form box)
    {
        // The message text is read from the box's private string fields, so every non-empty string
        // field is kept, not only the message.
        foreach (FieldInfo f in box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            if (f.FieldType == typeof(string) && !string.IsNullOrEmpty((string)f.GetValue(box)))
                _messages.Add((string)f.GetValue(box));
        // The first button whose text contains "Yes" or equals "OK" is clicked, and then the loop
        // stops. A box with neither is left open until the watchdog closes it.
        foreach (Control c in box.Controls)
            if (c is Button && (c.Text.Contains("Yes") || c.Text == "OK"))
            {
                ((Button)c).PerformClick();
                return;
            }
    }

    /// <summary>Adds connection "Local" in the connection editor: server from the server list, Test Connection, OK.</summary>
    private void AddConnection(string password = "secret")
    {
        // The callback is called for each form the editor shows, and the branches tell them apart
        // by type or type name.
        _session.ShowGlobalSettingsEditor(form =>
        {
            // AddConnection on the global form opens the connection dialog, which the next branch
            // fills in. OK then saves the list.
            if (form is ConnectorGlobalForm)
            {
                ((ConnectorGlobalForm)form).AddConnection();
                ((Button)Field(form, "btnOK")).PerformClick();
            }
            else if (form.GetType().Name == "GlobalConnectionForm")
            {
                ((TextBox)Field(form, "connectionNameEdit")).Text = "Local";
                ((ComboBox)Field(form, "serverACComboBox")).SelectedIndex = 0;
                ((TextBox)Field(form, "usernameEdit")).Text = "admin";
                ((TextBox)Field(form, "passwordEdit")).Text = password;
                ((TextBox)Field(form, "gvarEdit")).Text = "RBSession";
                ((Button)Field(form, "testConnectionButton")).PerformClick();
                // A connection that failed its test is not saved.
                ((Button)Field(form, password == "secret" ? "okButton" : "cancelButton")).PerformClick();
            }
            else
            {
                // Any other form is taken as a message box, such as the result of the connection
                // test, so its text reaches _messages.
                Answer(form);
            }
        });
    }

    /// <summary>
    /// Configures a step in the step editor: object account, the operation, Accounts/Account
    /// mapped to the given fields (source child, destination field, filter condition or null).
    /// </summary>
    private void ConfigureStep(string stepName, string operation, bool abortOnError, params string[][] links)
    {
        // The only source is a program variable whose output, OutputData, is typed by
        // AccountsSchema. Index 0 of cmbTaskSteps below picks it.
        MappableObjects sources = new MappableObjects();
        sources.Add(new MappableObject("Read accounts", "OutputData", AccountsSchema, ObjectType.ProgramVariable));
        DialogResult result = _session.EditStep(stepName, true, sources, form =>
        {
            if (!(form is ConnectorConfigForm))
            {
                Answer(form);
                return;
            }
            ConnectorConfigForm editor = (ConnectorConfigForm)form;
            // Index 0 is the connection "Local", so AddConnection has to run before any step is
            // configured.
            editor.cmbConnections.SelectedIndex = 0;
            object source = Field(editor, "stepDataSource");
            ((RadioButton)Field(source, "rbnTaskStep")).Checked = true;
            ((ComboBox)Field(source, "cmbTaskSteps")).SelectedIndex = 0;
            editor.cmbObjects.SelectedIndex = 0;
            // The operation is chosen by its displayed text, such as "Batch Create". First throws
            // if no item has that text.
            editor.cmbOperations.SelectedItem = editor.cmbOperations.Items.Cast<object>().First(o => editor.cmbOperations.GetItemText(o) == operation);
            if (abortOnError)
                ((RALVANO.VSControls.StepFail)Field(editor, "stepFailOptions")).Value = StepFailOptions.Abort;

            object mapper = Field(editor, "xmlMapper");
            // Source nodes come from AccountsSchema. The destination root's children are the
            // connector's field names, such as name, status_code or FileDownloadPath, and link[1]
            // indexes them by name.
            TreeNode account = ((TreeView)Field(mapper, "sourceTree")).Nodes["Accounts"].Nodes["Account"];
            TreeNode target = ((TreeView)Field(mapper, "destinationTree")).Nodes[0];
            MethodInfo createLink = mapper.GetType().GetMethod("CreateMappingLink", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string[] link in links)
            {
                createLink.Invoke(mapper, new object[] { account.Nodes[link[0]], target.Nodes[link[1]], true });
                // The link's filter flag and condition, as the mapper's link menu sets them.
                object made = ((System.Collections.IList)mapper.GetType().GetProperty("MappingLinks").GetValue(mapper, null)).Cast<object>().Last();
                // Filter is set to true only when a condition was given. Otherwise it is set to
                // false.
                made.GetType().GetProperty("Filter").SetValue(made, link[2] != null, null);
                if (link[2] != null)
                    made.GetType().GetProperty("FilterCondition").SetValue(made, link[2], null);
            }
            // RefreshXSLT is called once, after all links are in place and before OK saves the
            // step.
            mapper.GetType().GetMethod("RefreshXSLT").Invoke(mapper, null);
            ((Button)Field(editor, "okButton")).PerformClick();
        });
        Assert.Equal(DialogResult.OK, result);
    }

    /// <summary>
    /// Returns the triple that ConfigureStep reads as link[0], link[1] and link[2]. A null
    /// condition means the link is not a filter.
    /// </summary>
    private static string[] Map(string source, string destination, string filterCondition = null)
    {
        return new[] { source, destination, filterCondition };
    }

    private RunResult Run(string stepName, string accountsXml)
    {
        // The XML is passed in as the step's InputData. The shared _globals is the only other
        // argument that is not null.
        return _session.Run(stepName, new Dictionary<string, object> { { "InputData", new XmlDataObject(accountsXml) } }, null, _globals, null);
    }

    private static XmlDocument Xml(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc;
    }

    private RollbaseServer.Record Record(string name)
    {
        // Returns null when no account has that name, which lets tests assert that a record is
        // absent.
        return _server.Platform.Records("account").FirstOrDefault(r => r.Values["name"] == name);
    }

    [Fact]
    public void ConnectionTestLogsOnAndTheCatalogueListsTheObjectsWithTheirOperations()
    {
        AddConnection();

        Assert.Contains("Connection successful.", _messages);
        // The connections are stored encrypted. Decrypting them with Key gives XML whose first
        // ToolConnection is the one just added.
        XmlNode connection = Xml((string)_session.GlobalEntry.GetEncryptedField("Connections", Key)).SelectSingleNode("//ToolConnection");
        Assert.Equal(_server.ServiceUrl, connection["ServerAddress"].InnerText);
        XmlNode account = connection.SelectSingleNode("SupportedObjects/AvailableObject[@Name='account']");
        // All eight operations must be listed, in this order, for the account object.
        Assert.Equal(new[] { "create", "createbatch", "read", "search", "update", "updatebatch", "delete", "deletebatch" },
            account.SelectNodes("AllowedOperations/Operation/@Name").Cast<XmlNode>().Select(n => n.Value).ToArray());
    }

    [Fact]
    public void ConnectionTestWithAWrongPasswordIsRefused()
    {
        AddConnection("wrong");

        Assert.Contains(_messages, m => m.StartsWith("Unable to establish an authenticated connection") && m.Contains("is expired or invalid"));
        Assert.DoesNotContain("Connection successful.", _messages);
    }

    [Fact]
    public void CreateAndCreateBatchMakeRecordsWithSelectListCodesLookedUp()
    {
        AddConnection();
        // Status goes to status_code, so the input gives select-list codes and the server stores
        // their ids. Cobalt's HLD becomes 102 and Echo's ACT becomes 101.
        ConfigureStep("Create", "Create", false, Map("Name", "name"), Map("Status", "status_code"), Map("Balance", "balance"));
        ConfigureStep("CreateBatch", "Batch Create", false, Map("Name", "name"), Map("Status", "status_code"));

        RunResult single = Run("Create", "<Accounts><Account><Name>Cobalt</Name><Status>HLD</Status><Balance>7.25</Balance></Account></Accounts>");
        RunResult batch = Run("CreateBatch", "<Accounts><Account><Name>Delta</Name><Status>ACT</Status></Account><Account><Name>Echo</Name><Status>ACT</Status></Account></Accounts>");

        Assert.Null(single.Error);
        Assert.Equal("102", Record("Cobalt").Values["status"]);
        Assert.Equal("7.25", Record("Cobalt").Values["balance"]);
        // The output of a create gives the id the server assigned to the new record.
        Assert.Equal(Record("Cobalt").Id.ToString(), Xml(single.Outputs["OutputData"]).SelectSingleNode("/DataOutput/account/id").InnerText);
        Assert.Null(batch.Error);
        Assert.Equal(2, batch.SuccessCount);
        Assert.Equal("101", Record("Echo").Values["status"]);
    }

    [Fact]
    public void CreateStoresABooleanWrittenAsDotNetWritesIt()
    {
        AddConnection();
        ConfigureStep("Create", "Create", false, Map("Name", "name"), Map("Vip", "vip"));

        // "True" is the text bool.ToString gives, and the server keeps it unchanged.
        RunResult result = Run("Create", "<Accounts><Account><Name>Juliet</Name><Vip>True</Vip></Account></Accounts>");

        Assert.Null(result.Error);
        Assert.Equal("True", Record("Juliet").Values["vip"]);
    }

    [Fact]
    public void ReadGetsTheRecordByIdAndDownloadsItsFile()
    {
        AddConnection();
        // Mapping Folder to FileDownloadPath makes the read write record 1001's logo into _dir
        // under its stored file name. The output's logo element then holds that full path.
        ConfigureStep("Read", "Read", false, Map("Id", "id"), Map("Folder", "FileDownloadPath"));

        RunResult result = Run("Read", "<Accounts><Account><Id>1001</Id><Folder>" + _dir + "</Folder></Account></Accounts>");

        Assert.Null(result.Error);
        XmlNode account = Xml(result.Outputs["OutputData"]).SelectSingleNode("/DataOutput/account");
        Assert.Equal("Acme", account["name"].InnerText);
        Assert.Equal("101", account["status_id"].InnerText);
        Assert.Equal(Path.Combine(_dir, "acme.txt"), account["logo"].InnerText);
        Assert.Equal("hello", File.ReadAllText(Path.Combine(_dir, "acme.txt")));
    }

    [Fact]
    public void SearchSelectsByTheFilterAndDownloadsFileFields()
    {
        AddConnection();
        // The filters are status_code = ACT and balance > 5. Acme (101, 10.5) passes both, while
        // Bolt (102, 3) fails both, so exactly one account is found.
        ConfigureStep("Search", "Search", false, Map("Status", "status_code", "="), Map("Balance", "balance", ">"), Map("Folder", "FileDownloadPath"));

        RunResult result = Run("Search", "<Accounts><Account><Status>ACT</Status><Balance>5</Balance><Folder>" + _dir + "</Folder></Account></Accounts>");

        Assert.Null(result.Error);
        XmlNodeList found = Xml(result.Outputs["OutputData"]).SelectNodes("/DataOutput/account");
        Assert.Equal(1, found.Count);
        Assert.Equal("Acme", found[0]["name"].InnerText);
        Assert.True(File.Exists(Path.Combine(_dir, "acme.txt")));
    }

    [Fact]
    public void UpdateAndUpdateBatchChangeTheRecords()
    {
        AddConnection();
        ConfigureStep("Update", "Update", false, Map("Id", "id"), Map("Balance", "balance"));
        ConfigureStep("UpdateBatch", "Batch Update", false, Map("Id", "id"), Map("Status", "status_code"));

        RunResult single = Run("Update", "<Accounts><Account><Id>1002</Id><Balance>99</Balance></Account></Accounts>");
        // The batch changes Acme to HLD (102) and Bolt to ACT (101).
        RunResult batch = Run("UpdateBatch", "<Accounts><Account><Id>1001</Id><Status>HLD</Status></Account><Account><Id>1002</Id><Status>ACT</Status></Account></Accounts>");

        Assert.Null(single.Error);
        Assert.Null(batch.Error);
        Assert.Equal("99", Record("Bolt").Values["balance"]);
        Assert.Equal("102", Record("Acme").Values["status"]);
        Assert.Equal("101", Record("Bolt").Values["status"]);
    }

    [Fact]
    public void UpdateBatchWithOneNonNumericIdStillUpdatesTheOtherRecords()
    {
        AddConnection();
        ConfigureStep("UpdateBatch", "Batch Update", false, Map("Id", "id"), Map("Status", "status_code"));

        // The record with Id "abc" is counted as a failure, while record 1002 is still updated, so
        // each count is 1.
        RunResult batch = Run("UpdateBatch", "<Accounts><Account><Id>abc</Id><Status>ACT</Status></Account><Account><Id>1002</Id><Status>ACT</Status></Account></Accounts>");

        Assert.Equal(1, batch.SuccessCount);
        Assert.Equal(1, batch.FailureCount);
        Assert.Equal("101", Record("Bolt").Values["status"]);
    }

    [Fact]
    public void DeleteAndDeleteBatchRemoveTheRecords()
    {
        AddConnection();
        ConfigureStep("Delete", "Delete", false, Map("Id", "id"));
        ConfigureStep("DeleteBatch", "Batch Delete", false, Map("Id", "id"));
        // A third record is created on the server, so the two deletes remove all three and no
        // accounts remain.
        long created = _server.Platform.Create("account", new[] { new KeyValuePair<string, string>("name", "Foxtrot") }, true);

        RunResult single = Run("Delete", "<Accounts><Account><Id>1001</Id></Account></Accounts>");
        RunResult batch = Run("DeleteBatch", "<Accounts><Account><Id>1002</Id></Account><Account><Id>" + created + "</Id></Account></Accounts>");

        Assert.Null(single.Error);
        Assert.Null(batch.Error);
        Assert.Empty(_server.Platform.Records("account"));
    }

    [Fact]
    public void AnExpiredSessionIsRenewedByTheRetry()
    {
        AddConnection();
        ConfigureStep("Update", "Update", false, Map("Id", "id"), Map("Balance", "balance"));
        // The first run logs on and stores its session in _globals. ExpireSessions then
        // invalidates it on the server, so the next run must log on once more and store a new
        // session.
        Run("Update", "<Accounts><Account><Id>1002</Id><Balance>1</Balance></Account></Accounts>");
        string firstSession = _globals["RBSession"];
        int logins = _server.Platform.LoginCount;
        _server.Platform.ExpireSessions();

        RunResult result = Run("Update", "<Accounts><Account><Id>1002</Id><Balance>2</Balance></Account></Accounts>");

        Assert.Null(result.Error);
        Assert.Equal(0, result.FailureCount);
        Assert.Equal("2", Record("Bolt").Values["balance"]);
        Assert.Equal(logins + 1, _server.Platform.LoginCount);
        Assert.NotEqual(firstSession, _globals["RBSession"]);
    }

    [Fact]
    public void AFailingRecordGivesTheErrorXmlAndTheStepGoesOnOrAbortsAsItsOptionSays()
    {
        AddConnection();
        ConfigureStep("Create", "Create", false, Map("Name", "name"), Map("Status", "status_code"));
        ConfigureStep("CreateAbort", "Create", true, Map("Name", "name"), Map("Status", "status_code"));
        // Hotel's status XXX is not in the select list, so only the middle record fails. Golf
        // comes before it and India after it.
        const string input = "<Accounts><Account><Name>Golf</Name><Status>ACT</Status></Account><Account><Name>Hotel</Name><Status>XXX</Status></Account><Account><Name>India</Name><Status>ACT</Status></Account></Accounts>";

        RunResult goesOn = Run("Create", input);

        // With Abort off, the failure is not a step error. The run goes on to India, and ErrorData
        // holds Hotel's input with the rejected code.
        Assert.Null(goesOn.Error);
        Assert.Equal(2, goesOn.SuccessCount);
        Assert.Equal(1, goesOn.FailureCount);
        XmlNode error = Xml(goesOn.Outputs["ErrorData"]).SelectSingleNode("/ErrorOutput/Error");
        Assert.Equal("Hotel", error.SelectSingleNode("INPUTDATA/name").InnerText);
        Assert.Contains("XXX", error["EXTENDEDINFO"].InnerText);
        Assert.NotNull(Record("India"));

        // Golf and India are removed so the abort run starts from the same records. Hotel was
        // never created.
        _server.Platform.Delete(Record("Golf").Id);
        _server.Platform.Delete(Record("India").Id);
        RunResult aborts = Run("CreateAbort", input);

        // With Abort on, the run stops at Hotel and India is never created. The counts report no
        // successes, even though Golf was created before the failure.
        Assert.Equal(0, aborts.SuccessCount);
        Assert.Equal(1, aborts.FailureCount);
        Assert.NotNull(Record("Golf"));
        Assert.Null(Record("India"));
    }

    [Fact]
    public void CriteriaBecomeTheWhereClauseWithEscapedValuesNullsCastsAndCollation()
    {
        RollbaseCriteria criteria = new RollbaseCriteria(new[]
        {
            new Expression { FieldName = "name", Condition = "=", Value = @"O'Neil\", StringCastType = "", Collation = "" },
            new Expression { FieldName = "note", Condition = "<>", Value = null },
            new Expression { FieldName = "code", Condition = "=", Value = "ab", StringCastType = "nvarchar", Collation = "utf8_bin" },
        });

        // Traced: the name's quote and backslash are each doubled, and the empty cast and
        // collation add nothing. Null with <> becomes IS NOT NULL. The non-empty cast wraps code
        // in CAST, and its collation is appended after the value. The clauses are joined with AND
        // and end with a space.
        Assert.Equal(@"WHERE name = 'O''Neil\\' AND note IS NOT NULL AND CAST(code AS nvarchar) = 'ab' COLLATE utf8_bin ", criteria.ToSqlCriteria());
        // Built from the id 5, the criteria give that id back as the string "5".
        Assert.Equal("5", new RollbaseCriteria(5).GetIdValue());
    }

    [Fact]
    public void FieldDefinitionsConvertToSchemaPropertiesPerOperation()
    {
        DataFieldDefsTypeDataFieldDef status = new DataFieldDefsTypeDataFieldDef { fieldName = "status", dataName = "FieldLong", uiClass = "SelectList", isRequired = true };
        DataObjectDefType account = new DataObjectDefType { objDefName = "account", DataFieldDefs = new[] { status } };

        // For a create schema, a select-list field gives one property, status_code, whose Required
        // is the string "True". For an output schema it gives both status_id and status_code.
        SimpleProperty create = MetadataToPropertyConverter.CreatePropertiesFromField(status, account, ConversionMode.ForCreateSchema, "id").Single();
        string[] output = MetadataToPropertyConverter.CreatePropertiesFromField(status, account, ConversionMode.ForOutputSchema, "id").Select(p => p.Name).ToArray();

        Assert.Equal("status_code", create.Name);
        Assert.Equal("True", create.Required);
        Assert.Equal(new[] { "status_id", "status_code" }, output);
        Assert.Equal("decimal", MetadataToPropertyConverter.TypeNameToSchemaType("FieldDecimal"));
        Assert.Equal("string", MetadataToPropertyConverter.TypeNameToSchemaType("FieldFile"));
    }
}
