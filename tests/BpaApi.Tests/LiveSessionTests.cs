/*
 * Drives the BPA API end to end against a server whose state lives in XML files in a per-test
 * temporary directory. The constructor writes a definition file named after a unique server name
 * and points an environment variable at that directory. Each test then logs on through LogOn and
 * works with folders, tasks, users, variables, event log queries, repositories, import and export,
 * or tool connections. Many tests dispose one session and open another before asserting, so they
 * check what was written to the files rather than what one session held in memory. Causes flattens
 * exception chains so tests can find a wrapped cause at any depth.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using FennoRen.Bpa.BpaApi.NoExternalDependencies;
using Microsoft.Win32;
using Xunit;

// Every BPA API object attaches the assembly resolver, whose cache is process-wide and not made
// for several threads at once: the test classes run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The BPA API against the server stand-in (stubs/IWCLTCPLib): a session logged on with a user
/// and password the server holds.
/// </summary>
public class LiveSessionTests : IDisposable
{
    /// <summary>
    /// Holds the server definition file, the runs file and any export or CSV files a test writes;
    /// Dispose deletes all of it.
    /// </summary>
    private readonly string _dir;
    /// <summary>
    /// Gives each test instance its own definition file name, since xUnit builds a new instance for
    /// every test.
    /// </summary>
    private readonly string _server = "LIVE" + Guid.NewGuid().ToString("N");

    public LiveSessionTests()
    {
        // The GUID suffix keeps directories apart even if an earlier Dispose did not run.
        _dir = Path.Combine(Path.GetTempPath(), "bpaapi-live-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        // The logon reads this definition: an internal user with a password, a Windows user with a
        // domain, one agent, a set of server options and the root folder named Tasks. Tests that
        // need other contents rewrite or extend the file before they log on.
        File.WriteAllText(Path.Combine(_dir, _server + ".xml"),
            "<Server><User Name=\"admin\" Password=\"secret\" /><WindowsUser Domain=\"OFFICE\" Name=\"mary\" /><Agent Name=\"Mail agent\" Computer=\"SRV1\" Provider=\"{6F1C2B1E-4D5A-4E8B-9C3D-2A1B0C9D8E7F}\" /><Option Name=\"TTTH\" Dword=\"4\" /><Option Name=\"CTTH\" Dword=\"4\" /><Option Name=\"SRTH\" Dword=\"4\" /><Option Name=\"PPRT\" Dword=\"4500\" /><Option Name=\"SPRT\" Dword=\"4501\" /><Option Name=\"RESI\" Dword=\"0\" /><Option Name=\"SRIP\" Text=\"ANY\" /><Option Name=\"NHNM\" Dword=\"0\" /><Folder Name=\"Tasks\" /></Server>");
        // The variable is process-wide. Test parallelisation is disabled, so when a test logs on,
        // the variable holds that test's directory.
        Environment.SetEnvironmentVariable("TCAPI_STANDIN_DIR", _dir);
    }

    public void Dispose()
    {
        // A recursive delete is needed because tests leave runs files, exports and CSV files
        // beside the definition.
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Lazily yields the exception, then each InnerException until null. For example, a wrapper
    /// around a PublicOperationException around a COMException yields all three in that order.
    /// </summary>
    private static IEnumerable<Exception> Causes(Exception e)
    {
        for (; e != null; e = e.InnerException)
            yield return e;
    }

    /// <summary>
    /// Builds a new API object on every call, so no session inherits cached state from an earlier
    /// one. The password is a parameter so tests can check both acceptance and refusal.
    /// </summary>
    private IBpaSession LogOn(string password) =>
        new BpaApi(true, BpaApiResolverMode.Loaded).SessionFromTcLogon(_server, "admin", password); // as new BpaApi() does, without the install folder resolver

    /// <summary>
    /// Writes through one session and reads through a second, so the description and default value
    /// must have reached the server through the variable's Save and then the task's Save.
    /// </summary>
    [Fact]
    public void FoldersAndTasksAreCreatedAndSaved()
    {
        using (var session = LogOn("secret"))
        {
            var task = session.RootFolder.CreateSubFolder("Sales").CreateEmptyTask("Invoice");
            task.Description = "Monthly invoices";
            var customer = task.Variables.New("Customer");
            customer.DefaultValue = "ACME";
            customer.Save();
            task.Save();
        }
        using (var session = LogOn("secret"))
        {
            // The root folder's name comes from the Folder element in the definition, not from
            // anything this test creates.
            Assert.Equal("Tasks", session.RootFolder.Name);
            var task = session.RootFolder.Folders["Sales"].Tasks["Invoice"];
            Assert.Equal("Monthly invoices", task.Description);
            Assert.Equal("ACME", task.Variables.Single(v => v.Name == "Customer").DefaultValue);
        }
    }

    [Fact]
    public void TheDefinitionsFoldersAndTasksAreSeeded()
    {
        // Overwrites the constructor's definition before any logon, so the folder and the task
        // with Id 7 can only come from parsing the file.
        File.WriteAllText(Path.Combine(_dir, _server + ".xml"), "<Server><User Name=\"admin\" Password=\"secret\" /><Folder Name=\"Tasks\"><Folder Name=\"Sales\"><Task Id=\"7\" Name=\"Invoice\" Description=\"Monthly invoices\" /></Folder></Folder></Server>");
        using (var session = LogOn("secret"))
        {
            var task = session.RootFolder.Folders["Sales"].Tasks["Invoice"];
            // Reading back 7 shows that the entry id is taken from the Id attribute rather than
            // assigned when the task is loaded.
            Assert.Equal(7, (int)task.EntryId.Id);
            Assert.Equal("Monthly invoices", task.Description);
        }
    }

    [Fact]
    public void LogsOnAndAWrongPasswordIsRefused()
    {
        using (var session = LogOn("secret"))
        {
            Assert.Equal("admin", session.CurrentUser.Name, ignoreCase: true);
        }
        // The Windows logon passes a null password. The name and domain match the WindowsUser
        // element, and the test expects the session user to have the WindowsNT authentication
        // type.
        using (var session = new BpaApi(true, BpaApiResolverMode.Loaded).SessionFromWindowsLogon(_server, "mary", null, "OFFICE"))
        {
            Assert.Equal(UserAuthenticationTypeEnum.UserAuthenticationType_WindowsNT, session.CurrentUser.NativeUser.UserAuthenticationType);
        }
        // LogOn runs inside the lambda, so the assertion catches a refusal raised either at logon
        // or on the first CurrentUser access.
        var error = Assert.ThrowsAny<Exception>(() => LogOn("wrong").CurrentUser);
        // The first PublicOperationException in the chain must wrap a COMException. The hex
        // literal exceeds int.MaxValue, so it needs an unchecked cast to compare with ErrorCode.
        var refused = Causes(error).OfType<PublicOperationException>().First();
        Assert.Equal(unchecked((int)0x8009030C), ((COMException)refused.InnerException).ErrorCode);
    }

    [Fact]
    public void FolderPermissionsHideFoldersAndRefuseChanges()
    {
        using (var session = LogOn("secret"))
        {
            // Adding the user through the API is not enough for the second logon; the User element
            // added to the definition file afterwards supplies the credentials the logon checks.
            var user = session.Users.New();
            user.NativeUser.UserAuthenticationType = UserAuthenticationTypeEnum.UserAuthenticationType_Internal;
            user.NativeUser.Name = "clerk";
            user.NativeUser.Password = "pass1234";
            session.Users.Add(user);
            // Single asserts that each newly created folder has exactly one permission entry for
            // the Everyone user.
            var readOnly = session.RootFolder.CreateSubFolder("Read only").Permissions.Single(p => p.UserId.Type == EntryType.ETGUID_EVERYONE_USER);
            // The chained assignment sets all four flags to false, leaving that folder visible but
            // read-only.
            readOnly.IsFullControl = readOnly.CanCreate = readOnly.CanEditOwn = readOnly.CanEditAll = false;
            readOnly.Save();
            var hidden = session.RootFolder.CreateSubFolder("Hidden").Permissions.Single(p => p.UserId.Type == EntryType.ETGUID_EVERYONE_USER);
            hidden.IsVisible = false;
            hidden.Save();
        }
        var definition = System.Xml.Linq.XDocument.Load(Path.Combine(_dir, _server + ".xml"));
        // AddFirst puts the new User element ahead of the existing children. The file is saved
        // only after the admin session is disposed, so the session cannot overwrite the change.
        definition.Root.AddFirst(new System.Xml.Linq.XElement("User", new System.Xml.Linq.XAttribute("Name", "clerk"), new System.Xml.Linq.XAttribute("Password", "pass1234")));
        definition.Save(Path.Combine(_dir, _server + ".xml"));
        using (var session = new BpaApi(true, BpaApiResolverMode.Loaded).SessionFromTcLogon(_server, "clerk", "pass1234"))
        {
            // Expects the clerk to see only the read-only folder: the folder whose Everyone entry
            // has IsVisible false is left out of the listing.
            Assert.Equal(new[] { "Read only" }, session.RootFolder.Folders.Select(f => f.Name).ToArray());
            // The failure may come from CreateEmptyTask or from Save. The test only requires a
            // SecurityException somewhere in the chain.
            var error = Assert.ThrowsAny<Exception>(() => session.RootFolder.Folders["Read only"].CreateEmptyTask("Invoice").Save());
            Assert.Contains(Causes(error), e => e is System.Security.SecurityException);
        }
    }

    [Fact]
    public void TaskIsRunAndQueued()
    {
        using (var session = LogOn("secret"))
        {
            var task = session.RootFolder.CreateEmptyTask("Invoice");
            task.Save();
            task.NewTaskRun().RunSync();
            task.NewTaskRun().QueueTask();
        }
        // The runs file sits beside the definition, and each run adds one element whose name
        // records its kind.
        var runs = System.Xml.Linq.XDocument.Load(Path.Combine(_dir, _server + ".runs.xml")).Root.Elements().Select(e => e.Name.LocalName);
        // The order shows RunSync wrote Run and QueueTask wrote Queued, in call order.
        Assert.Equal(new[] { "Run", "Queued" }, runs.ToArray());
    }

    [Fact]
    public void UsersAreAddedUpdatedAndDeleted()
    {
        using (var session = LogOn("secret"))
        {
            var user = session.Users.New();
            user.NativeUser.UserAuthenticationType = UserAuthenticationTypeEnum.UserAuthenticationType_Internal;
            user.NativeUser.Name = "clerk";
            user.NativeUser.Password = "pass1234";
            session.Users.Add(user);
            // Changing the email after Add has no effect until Update sends the changed user back.
            user.NativeUser.EmailAddress = "clerk@example.com";
            session.Users.Update(user);
            Assert.Equal("clerk@example.com", session.Users.GetSingle(u => u.Name == "clerk").NativeUser.EmailAddress);

            var windowsUser = session.Users.New();
            windowsUser.NativeUser.UserAuthenticationType = UserAuthenticationTypeEnum.UserAuthenticationType_WindowsNT;
            windowsUser.NativeUser.Domain = "OFFICE";
            windowsUser.NativeUser.Name = "nobody";
            // A Windows user unknown to the server is refused. The same object is then renamed to
            // the Windows user the definition holds, and added again.
            Assert.ThrowsAny<InvalidWindowsUserException>(() => session.Users.Add(windowsUser));
            windowsUser.NativeUser.Name = "mary";
            session.Users.Add(windowsUser);
            // A non-zero sub-authority count shows that adding the Windows user filled in its SID.
            Assert.NotEqual(0, session.Users.GetSingle(u => u.Name == "mary").NativeUser.Sid.SubAuthorityCount);

            session.Users.Delete(session.Users.GetSingle(u => u.Name == "clerk"));
            // GetSingle returns null rather than throwing when nothing matches.
            Assert.Null(session.Users.GetSingle(u => u.Name == "clerk"));
        }
    }

    [Fact]
    public void GlobalVariablesFormulasAndFunctionsAreKept()
    {
        using (var session = LogOn("secret"))
        {
            var region = session.Variables.New("Region");
            region.Description = "Sales region";
            region.Save();
            var total = session.Formulas.New("Total");
            total.Body = "1 + 2";
            total.Save();
            var tax = session.Functions.New("Tax");
            tax.Body = "Tax = 0";
            tax.Save();
        }
        using (var session = LogOn("secret"))
        {
            // A new session sees the description, the formula body and the function, so each Save
            // wrote to the server.
            Assert.Equal("Sales region", session.Variables.Single(v => v.Name == "Region").Description);
            Assert.Equal("1 + 2", session.Formulas.Single(f => f.Name == "Total").Body);
            Assert.Contains(session.Functions, f => f.Name == "Tax");
        }
    }

    [Fact]
    public void LicenceKeysAreListedAndAddingAKeyIsRefused()
    {
        using (var session = LogOn("secret"))
        {
            Assert.Empty(session.LicenseKeys.GetInstalledLicenseKeys());
            // The refused key comes back on the exception's Key property, and the list stays empty
            // afterwards.
            var refused = Assert.ThrowsAny<LicensingInvalidKeyException>(() => session.LicenseKeys.AddProductKey("ABCDE-12345-FGHIJ-67890"));
            Assert.Equal("ABCDE-12345-FGHIJ-67890", refused.Key);
            Assert.Empty(session.LicenseKeys.GetInstalledLicenseKeys());
        }
    }

    [Fact]
    public void EventLogQueryReturnsTheMatchingRows()
    {
        using (var session = LogOn("secret"))
        {
            var invoice = session.RootFolder.CreateEmptyTask("Invoice");
            invoice.Save();
            var other = session.RootFolder.CreateEmptyTask("Other");
            other.Save();
            // This creates three rows: a synchronous run of each task, then a queued run of
            // Invoice. The counts below are traced from these three.
            invoice.NewTaskRun().RunSync();
            other.NewTaskRun().RunSync();
            invoice.NewTaskRun().QueueTask();

            var view = session.EventLog.NewQueryView();
            var task = view.NewTaskIdCondition();
            task.Operator = EventQueryLinerOrderOperator.Equal;
            task.Value = invoice.EntryId.Id;
            var text = view.NewEventDescriptionCondition();
            text.Operator = EventQueryTextOperator.Contains;
            text.Value = "completed";
            // Both conditions must hold, so only Invoice rows whose description contains completed
            // are counted.
            var entries = view.GetEntries(view.NewLogicalAndCondition(task, text));

            // Expects one row: Invoice's synchronous run. Other has a different task id, and the
            // queued row does not match the text.
            Assert.Equal(1u, entries.Count);
            var entry = entries.GetAll().Single();
            Assert.Equal("Invoice", entry.Source);
            Assert.Equal(invoice.EntryId.Id, entry.TaskId);
            // The condition object is changed after use, and GetEntries evaluates the new value,
            // so existing conditions can be reused.
            text.Value = "no such text";
            Assert.Equal(0u, view.GetEntries(text).Count);
            var category = view.NewEventCategoryCondition();
            category.Value = session.EventLog.WellKnownEventLogCategories.Task;
            // Invoice's id combined with the Task category matches both Invoice rows, the run and
            // the queued one, giving 2.
            Assert.Equal(2u, view.GetEntries(view.NewLogicalAndCondition(task, category)).Count);

            var log = session.EventLog.NewView();
            log.IsInformation = true;
            log.IsTask = true;
            // With information and task events on, all three rows count. Switching to system
            // events alone leaves none, since every row here came from a task.
            Assert.Equal(3u, log.GetEntries().Count);
            log.IsTask = false;
            log.IsSystem = true;
            Assert.Equal(0u, log.GetEntries().Count);
        }
    }

    [Fact]
    public void FolderIsExportedToAFileAndImportedIntoAnotherFolder()
    {
        var file = Path.Combine(_dir, "sales.tks");
        using (var session = LogOn("secret"))
        {
            var sales = session.RootFolder.CreateSubFolder("Sales");
            var task = sales.CreateEmptyTask("Invoice");
            task.Description = "Monthly invoices";
            task.Save();
            // Exporting by entry id writes the Sales folder with its task to the file, and the
            // result must report completion.
            var result = session.ImportExport.NewExporter(new[] { sales.EntryId }).Export(file);
            Assert.True(result.IsCompleted);

            var archive = (IRegularFolder)session.RootFolder.CreateSubFolder("Archive");
            // The import target is a different folder, and the test expects both the original
            // Sales and a copy under Archive afterwards.
            archive.NewTaskSetImporter().Import(result.ExportedFile, true);
        }
        using (var session = LogOn("secret"))
        {
            Assert.Equal("Monthly invoices", session.RootFolder.Folders["Archive"].Folders["Sales"].Tasks["Invoice"].Description);
            Assert.Equal("Monthly invoices", session.RootFolder.Folders["Sales"].Tasks["Invoice"].Description);
        }
    }

    [Fact]
    public void RecycledTaskIsRestoredIntoAFolder()
    {
        using (var session = LogOn("secret"))
        {
            var sales = session.RootFolder.CreateSubFolder("Sales");
            var task = sales.CreateEmptyTask("Invoice");
            task.Description = "Monthly invoices";
            task.Save();
            // Recycling removes the task from its folder. The bin entry keeps the former path,
            // root name and subfolder joined by a backslash.
            session.RecycleBin.Recycle(task);
            Assert.Empty(session.RootFolder.Folders["Sales"].Tasks);
            var recycled = session.RecycleBin.Single();
            Assert.Equal("Invoice", recycled.Name);
            Assert.Equal("Tasks\\Sales", recycled.Path);

            // Restore takes a target folder, here the root rather than Sales, so the task
            // reappears at the top with its description intact.
            recycled.Restore(session.RootFolder);
            Assert.Empty(session.RecycleBin);
            Assert.Equal("Monthly invoices", session.RootFolder.Tasks["Invoice"].Description);
        }
    }

    [Fact]
    public void AgentsAreListedAndUnregistered()
    {
        using (var session = LogOn("secret"))
        {
            var agents = session.Agents;
            // The test assigns the session to the agent list before calling All.
            agents.Session = session;
            // The single agent comes from the Agent element in the definition, and its Computer
            // attribute becomes MachineName.
            var agent = agents.All().Single();
            Assert.Equal("Mail agent", agent.Name);
            Assert.Equal("SRV1", agent.MachineName);
            agents.Unregister(agent.EntryId);
            Assert.Empty(agents.All());
        }
    }

    [Fact]
    public void EventQueryConditionsRenderAsSql()
    {
        using (var session = LogOn("secret"))
        {
            var view = session.EventLog.NewQueryView();
            var source = view.NewEventSourceCondition();
            source.Operator = EventQueryTextOperator.StartsWith;
            // The apostrophe must be doubled in the SQL, and StartsWith becomes LIKE with a
            // trailing percent sign.
            source.Value = "O'Neil";
            var task = view.NewTaskIdCondition();
            task.Operator = EventQueryLinerOrderOperator.GreaterThanOrEqual;
            task.Value = 5;
            var description = view.NewEventDescriptionCondition();
            // A null value renders as IS NULL rather than an equality test.
            description.Value = null;
            var query = view.NewLogicalAndCondition(view.NewLogicalOrCondition(source, task), description);

            // Each logical node is wrapped in its own parentheses, so the OR stays grouped inside
            // the AND.
            Assert.Equal("((EventSource LIKE 'O''Neil%' OR TaskID >= 5) AND EventDesc IS NULL)",
                ((ISqlConditionProvider)query).ToWhereClauseSqlCondition());
        }
    }

    [Fact]
    public void EventTimeConditionSelectsTheRowsFromAGivenTime()
    {
        using (var session = LogOn("secret"))
        {
            var invoice = session.RootFolder.CreateEmptyTask("Invoice");
            invoice.Save();
            invoice.NewTaskRun().RunSync();

            var view = session.EventLog.NewQueryView();
            var time = view.NewEventTimeCondition();
            time.Operator = EventQueryLinerOrderOperator.GreaterThanOrEqual;
            // UTC times one day either side of now separate the just-created run rows from none,
            // with no risk of clock skew.
            time.Value = DateTime.UtcNow.AddDays(-1);
            Assert.NotEqual(0u, view.GetEntries(time).Count);
            time.Value = DateTime.UtcNow.AddDays(1);
            Assert.Equal(0u, view.GetEntries(time).Count);
        }
    }

    [Fact]
    public void StoredGlobalVariableIsSavedTwice()
    {
        using (var session = LogOn("secret"))
            session.Variables.New("Region").Save();
        using (var session = LogOn("secret"))
        {
            // The variable is loaded from an earlier session and saved twice. The third session
            // must see the second value, so a repeat Save updates the stored variable.
            var region = session.Variables.Single(v => v.Name == "Region");
            region.Description = "Sales region";
            region.Save();
            region.Description = "North";
            region.Save();
        }
        using (var session = LogOn("secret"))
            Assert.Equal("North", session.Variables.Single(v => v.Name == "Region").Description);
    }

    [Fact]
    public void FoldersAndTasksAreMovedAndDeleted()
    {
        using (var session = LogOn("secret"))
        {
            var sales = session.RootFolder.CreateSubFolder("Sales");
            var archive = session.RootFolder.CreateSubFolder("Archive");
            var invoice = sales.CreateEmptyTask("Invoice");
            var reminder = sales.CreateEmptyTask("Reminder");
            // Invoice moves to Archive before Sales does, so it lands directly in Archive, while
            // Reminder is deleted from Sales. That leaves Archive with Invoice and an empty Sales
            // folder.
            invoice.MoveTo(archive);
            sales.MoveFolderTo(archive);
            reminder.Delete();
        }
        using (var session = LogOn("secret"))
        {
            var archive = session.RootFolder.Folders["Archive"];
            Assert.Equal(new[] { "Invoice" }, archive.Tasks.Select(t => t.Name).ToArray());
            Assert.Empty(archive.Folders["Sales"].Tasks);
            Assert.Equal(new[] { "Archive" }, session.RootFolder.Folders.Select(f => f.Name).ToArray());
            // Deleting the moved folder must leave Archive with no subfolders when re-read through
            // the session.
            archive.Folders["Sales"].Delete();
            Assert.Empty(session.RootFolder.Folders["Archive"].Folders);
        }
    }

    [Fact]
    public void NewTaskWithVariablesIsSavedOnItsFirstSave()
    {
        using (var session = LogOn("secret"))
        {
            // NewEmptyTask is used here, unlike CreateEmptyTask elsewhere. The variable is saved
            // before the task's first Save, and both must persist.
            var task = session.RootFolder.NewEmptyTask("Invoice");
            var customer = task.Variables.New("Customer");
            // IsTaskInstance false with a Value, rather than a DefaultValue, is the combination
            // the second session must read back.
            customer.IsTaskInstance = false;
            customer.Value = "ACME";
            customer.Save();
            task.Save();
        }
        using (var session = LogOn("secret"))
        {
            var customer = session.RootFolder.Tasks["Invoice"].Variables.Single(v => v.Name == "Customer");
            Assert.False(customer.IsTaskInstance);
            Assert.Equal("ACME", customer.Value);
        }
    }

    [Fact]
    public void TaskWithAStepOpensInTheEditor()
    {
        using (var session = LogOn("secret"))
        {
            var task = session.RootFolder.CreateEmptyTask("Import Orders");
            task.Save();
            var editor = task.GetTaskEditor();
            // The step is added through the editor, and UpdateOwnerTaskNoFlowError is called
            // before task.Save. The next session must find exactly one step, named Check, of the
            // Decision tool type.
            editor.AddDecisionStep("Check");
            editor.UpdateOwnerTaskNoFlowError();
            task.Save();
        }
        using (var session = LogOn("secret"))
        {
            var step = session.RootFolder.Tasks["Import Orders"].GetTaskEditor().Steps.Single();
            Assert.Equal("Check", step.Name);
            Assert.Equal("Decision", step.ToolType.DisplayName);
        }
    }

    /// <summary>
    /// Builds a schema with two String properties: Id as the key and Name as the second. The
    /// callback runs only on the non-key property, before it is added, so callers can rename,
    /// retype, encrypt or compress it. The schema is saved before it is returned.
    /// </summary>
    private static IRepositorySchema NewCustomerSchema(IRepository repository, Action<IRepositoryProperty> second = null)
    {
        var schema = repository.Schemas.New();
        schema.Name = "Customer";
        foreach (var name in new[] { "Id", "Name" })
        {
            var property = schema.Properties.New();
            property.Name = name;
            property.Type = RepositoryPropertyType.String;
            property.IsKey = name == "Id";
            if (!property.IsKey)
                second?.Invoke(property);
            schema.Properties.Add(property);
        }
        schema.Save();
        return schema;
    }

    [Fact]
    public void RepositoryRowsAreAddedSearchedExportedAndImported()
    {
        var csv = Path.Combine(_dir, "customers.csv");
        using (var session = LogOn("secret"))
        {
            var schema = NewCustomerSchema(session.Repositories.Create("Customers"));
            var row = schema.NewManualRow();
            row["Id"] = "C1";
            // The name contains the semicolon used as the CSV separator, so the export must quote
            // it to round-trip.
            row["Name"] = "ACME; Ltd";
            row.Save();
            // The lower-case search text still finds the row keyed C1 with these flags.
            Assert.Equal("ACME; Ltd", schema.FindRows("c1", false, true).Single().OpenEntry().Values["Name"]);
            schema.ExportCsv(csv, ';', '"', true, null);

            var copy = NewCustomerSchema(session.Repositories.Create("Copy"));
            // The copy has the same columns, so the file exported with semicolon and double-quote
            // settings imports back into one row.
            copy.ImportCsv(csv, ";", null, true, null);
            var term = copy.NewFindRowsTerm();
            term.Column = "Name";
            term.Operator = "LIKE";
            term.Value = "ACME%";
            // A term on Name with LIKE and a trailing percent finds the imported row, and its Id
            // survives the round trip.
            Assert.Equal("C1", copy.FindRows(new[] { term }).Single().OpenEntry().Values["Id"]);
            Assert.Equal(1, copy.EntryCount);
        }
    }

    [Fact]
    public void RepositoryRowWithAValueItsColumnDoesNotTakeLeavesNothing()
    {
        var csv = Path.Combine(_dir, "stores.csv");
        // The header names Id and Capacity. W2 holds a valid integer, and W3 does not.
        File.WriteAllText(csv, "Id;Capacity\nW2;5\nW3;many\n");
        using (var session = LogOn("secret"))
        {
            var schema = NewCustomerSchema(session.Repositories.Create("Stores"), p => { p.Name = "Capacity"; p.Type = RepositoryPropertyType.Integer; });
            var row = schema.NewManualRow();
            row["Id"] = "W1";
            // Capacity was retyped to Integer by the callback, so this text cannot be stored.
            row["Capacity"] = "lots";
            Assert.Contains(Causes(Record.Exception(() => row.Save())), e => e is FormatException);
            Assert.Contains(Causes(Record.Exception(() => schema.ImportCsv(csv, ";", null, true, null))), e => e is FormatException);
            // After both failures only W2 remains: the rejected manual row left nothing, and the
            // import kept the row before the bad one.
            Assert.Equal(1, schema.EntryCount);
            Assert.Equal("W2", schema.FindRows("W", false, false).Single().OpenEntry().Values["Id"]);
        }
    }

    [Fact]
    public void RepositoryRowWithAValueForAnEncryptedColumnIsRefused()
    {
        using (var session = LogOn("secret"))
        {
            var schema = NewCustomerSchema(session.Repositories.Create("Accounts"), p => p.IsEncrypted = true);
            var row = schema.NewManualRow();
            row["Id"] = "A1";
            row["Name"] = "hidden";
            // A value for an encrypted column makes Save fail with NotSupportedException somewhere
            // in the chain, and no row is stored.
            Assert.Contains(Causes(Record.Exception(() => row.Save())), e => e is NotSupportedException);
            Assert.Equal(0, schema.EntryCount);
        }
    }

    [Fact]
    public void RepositoryColumnKeepsItsCompressionMode()
    {
        using (var session = LogOn("secret"))
        {
            var schema = NewCustomerSchema(session.Repositories.Create("Notes"), p => p.CompressionMode = CompressionMode.Compress);
            var properties = schema.Properties.ToDictionary(p => p.Name);
            // The compression mode set through the callback is kept on Name, while the key column
            // Id stays uncompressed.
            Assert.Equal(CompressionMode.Compress, properties["Name"].CompressionMode);
            Assert.False(properties["Id"].IsCompressed);
        }
    }

    [Fact]
    public void ServerStatusGivesTimeAndLoggedOnUsers()
    {
        using (var session = LogOn("secret"))
        {
            var status = session.ServerStatus;
            // The server time must be within a minute of local UTC time.
            Assert.InRange(status.RequestServerTime().UtcTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            Assert.Equal("admin", status.GetCurrentUserName());
            Assert.Contains(status.ActiveUsers(), u => u.User.Name == "admin");
            var running = new List<ITaskStatusInfo>();
            // No task is running, so the sink delivers no notifications before it is disposed.
            using (var sink = status.NewConnectionSink(true))
            {
                sink.SetOnTaskNotify(running.Add);
                sink.RequestStatusList();
            }
            Assert.Empty(running);
        }
    }

    [Fact]
    public void ToolConnectionsAreAddedListedUpdatedAndDeleted()
    {
        // The file management tool (017) registered as a provider whose class is the key scope its
        // repository gives its connections, with the assembly that keeps them.
        var tool = new Guid("{A031340C-3F9D-4FBD-8E33-3813B376D60B}");
        // The keys are written in the 32-bit registry view of LocalMachine, and the GUID in braces
        // form is both the key name and the stored value.
        var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        using (var provider = machine.CreateSubKey(@"SOFTWARE\Allador Software\TaskCentre\Providers\" + tool.ToString("B")))
            provider.SetValue("ProviderGlobalCLSID", tool.ToString("B"));
        using (var stub = machine.CreateSubKey(@"CLSID\" + tool.ToString("B") + @"\ToolStub"))
            stub.SetValue("AssemblyPath", typeof(Tool.ToolConnectionInfo).Assembly.Location);
        using (var session = LogOn("secret"))
        {
            // ToolConnections is reached by casting to BpaSessionBase.
            var connections = ((BpaSessionBase)session).ToolConnections;
            connections.NewConnection(tool, new Tool.ToolConnectionInfo { Name = "Share" }).Add();
            var listed = connections.GetConnectionsForProvider(tool).Single().Connection;
            Assert.Equal("Share", listed.Header.DisplayName);
            ((Tool.ToolConnectionInfo)listed.Settings).Name = "Archive";
            listed.Update();
            Assert.Equal("Archive", connections.GetConnectionsForProvider(tool).Single().Connection.Header.DisplayName);
            // After Delete, the provider's listing must be empty.
            listed.Delete();
            Assert.Empty(connections.GetConnectionsForProvider(tool));
        }
    }
}
