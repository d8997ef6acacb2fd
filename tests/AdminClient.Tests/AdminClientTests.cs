using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.ServiceModel.Description;
using System.Xml.Linq;
using BPAClientServices;
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Model;
using BPAClientServices.Model.Workspace;
using BPAClientServices.ViewModelBase.Services;
using BPAClientServices.Wrappers;
using Syncfusion.Data;
using FennoRen.Bpa.BpaApi;
using IWCLTCPLib;
using ENTRYTYPE = IWTYPESLib.ENTRYTYPE;
using IWENTRYID = IWTYPESLib.IWENTRYID;
using Xunit;

/// <summary>
/// The admin client's services (033) that run without WPF, against the task server stand-in
/// (stubs/IWCLTCPLib): logon and the stored password encryption. The folder tree models
/// of the task tree implement an interface with a WPF type (Visibility) and do not load under Mono.
/// </summary>
public class AdminClientTests : IDisposable
{
    private const string Server = "<Server><User Name=\"admin\" Password=\"secret\" /><Folder Name=\"Tasks\"><Folder Name=\"Sales\"><Task Id=\"7\" Name=\"Invoice\" /></Folder></Folder></Server>";
    private readonly string _dir;

    public AdminClientTests()
    {
        _dir = Path.Combine(Path.GetTempPath(), "adminclient-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        File.WriteAllText(Path.Combine(_dir, "localhost.xml"), Server);
        Environment.SetEnvironmentVariable("TCAPI_STANDIN_DIR", _dir);
    }

    public void Dispose()
    {
        Directory.Delete(_dir, true);
    }

    private static SecureString Secure(string text)
    {
        var s = new SecureString();
        foreach (var c in text)
            s.AppendChar(c);
        return s;
    }

    private static LoginService NewLoginService(string user)
    {
        var credentials = new ClientCredentials();
        credentials.UserName.UserName = user;
        return new LoginService(new ClientCredentialsWrapper(credentials));
    }

    [Fact]
    public void Login_OpensASessionAndRefusesAWrongPassword()
    {
        var login = NewLoginService("admin");

        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
            Assert.Equal("admin", session.CurrentUser.Name, ignoreCase: true);

        var refused = Assert.ThrowsAny<Exception>(() => login.LoginUser("localhost", Secure("wrong"), LogonType.Internal, true));
        Assert.Contains("logon attempt failed", refused.GetBaseException().Message);
    }

    [Fact]
    public void OldPasswordCheck_LogonRefusesAWrongPasswordAtOnce()
    {
        // The change password dialog's check: a refused logon means a wrong current password.
        Assert.ThrowsAny<Exception>(() => ConnectionOperations.LoginBPA("localhost", "admin", "not-the-password"));
        using (var session = ConnectionOperations.LoginBPA("localhost", "admin", "secret"))
            Assert.NotNull(session);
    }

    [Fact]
    public void TaskTree_CreatesAFolderAndATaskAndListsThemInANewSession()
    {
        var login = NewLoginService("admin");
        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var root = new FolderApiModel(session.RootFolder, tasks => { });
            var folder = root.CreateSubfolder();
            folder.Rename("Purchasing");
            var task = folder.NewTask();
            task.Rename("Orders");
        }

        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var root = new FolderApiModel(session.RootFolder, tasks => { });
            var folder = root.Folders.Single(f => f.Name == "Purchasing");
            Assert.Equal(new[] { "Orders" }, folder.Tasks.Select(t => t.Name));
        }
    }

    [Fact]
    public void EventLog_FiltersOfTheGridBecomeTheServerQuery()
    {
        var login = NewLoginService("admin");
        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var orders = session.RootFolder.CreateEmptyTask("Orders");
            orders.Save();
            var other = session.RootFolder.CreateEmptyTask("Other");
            other.Save();
            orders.NewTaskRun().RunSync();
            other.NewTaskRun().RunSync();
            var log = new EventLogEntries(session);
            log.SetFilter(new Dictionary<string, List<FilterPredicate>>
            {
                ["Source"] = new List<FilterPredicate> { new FilterPredicate { FilterType = FilterType.StartsWith, FilterValue = "Ord" } },
                ["Description"] = new List<FilterPredicate>
                {
                    new FilterPredicate { FilterType = FilterType.Contains, FilterValue = "completed" },
                    new FilterPredicate { FilterType = FilterType.Contains, FilterValue = "no such text" },
                },
            });

            log.Init();
            log.IncrementalItemsSource.LoadMoreItems(10);

            var entry = Assert.Single(log.IncrementalItemsSource);
            Assert.Equal("Orders", entry.Source);
            Assert.Contains("completed", entry.Description);
        }
    }

    /// <summary>
    /// Stores a decision step named <paramref name="name"/> below the task in the server's config
    /// store, with the given chunks added to its data (the step editors need tool connection
    /// registrations that are not built).
    /// </summary>
    private static void AddStep(ITask task, string name, params KeyValuePair<string, byte[]>[] chunks)
    {
        var data = new ChunkData();
        data.Add("NAME", Encoding.Default.GetBytes(name + "\0"));
        foreach (var chunk in chunks)
            data.Add(chunk.Key, chunk.Value);
        var store = ServerState.Get("localhost").ConfigStore;
        store.CreateEntry(ENTRYTYPE.ET_CONDITION, Guid.NewGuid(), out var step);
        store.Save(step, new IWENTRYID { etEntryType = (ENTRYTYPE)task.EntryId.Scope, guidEntryType = task.EntryId.Type, dwSeqID = task.EntryId.Id }, 0, data.ToBytes());
    }

    [Fact]
    public void PastedTasks_AppearWithTheirSteps()
    {
        var login = NewLoginService("admin");
        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var finance = session.RootFolder.CreateSubFolder("Finance");
            foreach (var name in new[] { "Payroll", "Ledger" })
            {
                var task = finance.CreateEmptyTask(name);
                task.Save();
                AddStep(task, "Check " + name);
            }
            var archive = new FolderApiModel(session.RootFolder.CreateSubFolder("Archive"), tasks => { });

            archive.CopyTasks(new FolderApiModel(finance, tasks => { }).Tasks);
        }

        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var copies = session.RootFolder.Folders["Archive"].Tasks.OrderBy(t => t.Name).ToList();
            Assert.Equal(new[] { "Ledger", "Payroll" }, copies.Select(t => t.Name));
            Assert.Equal(new[] { "Check Ledger", "Check Payroll" }, copies.Select(t => t.LoadTaskDesignFromStore().Steps.Single().Name));
        }
    }

    [Fact]
    public void EventLog_OfOneTaskAndWithoutFilter()
    {
        var login = NewLoginService("admin");
        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var invoices = session.RootFolder.CreateEmptyTask("Invoices");
            invoices.Save();
            var receipts = session.RootFolder.CreateEmptyTask("Receipts");
            receipts.Save();
            invoices.NewTaskRun().RunSync();
            receipts.NewTaskRun().RunSync();
            var log = new EventLogEntries(session);

            // The event log model names the task it was opened for by this guid.
            log.TaskLoggingGuid = log.GuidConverter(invoices.EntryId.Id);
            log.Init();
            log.IncrementalItemsSource.LoadMoreItems(10);
            Assert.Equal(new[] { "Invoices" }, log.IncrementalItemsSource.Select(e => e.Source).Distinct());

            log.TaskLoggingGuid = null;
            log.Init();
            log.IncrementalItemsSource.LoadMoreItems(10);
            Assert.Superset(new HashSet<string> { "Invoices", "Receipts" }, new HashSet<string>(log.IncrementalItemsSource.Select(e => e.Source)));
        }
    }

    /// <summary>Chunked data as the stores keep it: id, length, bytes, padded to four bytes.</summary>
    private static byte[] Chunks(params KeyValuePair<int, byte[]>[] chunks) =>
        chunks.SelectMany(c => BitConverter.GetBytes(c.Key).Concat(BitConverter.GetBytes(c.Value.Length)).Concat(c.Value).Concat(new byte[(4 - c.Value.Length % 4) % 4])).ToArray();

    /// <summary>A memory provider definition of a step that names a repository (RPIN).</summary>
    private static KeyValuePair<int, byte[]> Provider(int number, IEntryId repository) =>
        new KeyValuePair<int, byte[]>(8000 + number, Chunks(
            new KeyValuePair<int, byte[]>(ChunkData.ChunkId("MPCL"), Guid.NewGuid().ToByteArray()),
            new KeyValuePair<int, byte[]>(ChunkData.ChunkId("RPIN"), BitConverter.GetBytes((int)repository.Scope).Concat(repository.Type.ToByteArray()).Concat(BitConverter.GetBytes(repository.Id)).ToArray())));

    [Fact]
    public void SelectingATaskForExport_SelectsTheRepositoriesItsStepsUse()
    {
        var login = NewLoginService("admin");
        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var customers = session.Repositories.Create("Customers");
            var products = session.Repositories.Create("Products");
            session.Repositories.Create("Suppliers");
            var task = session.RootFolder.CreateEmptyTask("Shipping");
            task.Save();
            AddStep(task, "Look up", new KeyValuePair<string, byte[]>("MEMD", Chunks(
                new KeyValuePair<int, byte[]>(ChunkData.ChunkId("MPNM"), BitConverter.GetBytes(2)),
                Provider(0, customers.EntryId),
                Provider(1, products.EntryId))));
            var items = new ExportedItems(session);
            var context = new ExportContext(null);
            var repositories = items.GetRepositories(context);

            items.GetFoldersAndTasks(context)[0].Children.Single(c => c.Name == "Shipping").Selected = true;

            Assert.Equal(new[] { "Customers", "Products" }, repositories.Where(r => r.Selected).Select(r => r.Name));
        }
    }

    [Fact]
    public void ImportIntoAFolderTakesTheTasks_WithoutAFolderNoTasks()
    {
        var login = NewLoginService("admin");
        var file = Path.Combine(_dir, "billing.tks");
        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var billing = session.RootFolder.CreateSubFolder("Billing");
            var tasks = new[] { billing.CreateEmptyTask("Dunning"), billing.CreateEmptyTask("Statements") };
            foreach (var task in tasks)
                task.Save();
            session.ImportExport.NewExporter(tasks.Select(t => t.EntryId)).Export(file);
            var import = new ImportedItemsValueExtractor(new FolderUtils(session), session);

            import.Import(file, (IRegularFolder)session.RootFolder.CreateSubFolder("Imported"));
            import.Import(file, null);
        }

        using (var session = login.LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            Assert.Equal(new[] { "Dunning", "Statements" }, session.RootFolder.Folders["Imported"].Tasks.Select(t => t.Name).OrderBy(n => n));
            Assert.DoesNotContain(session.RootFolder.Tasks, t => t.Name == "Dunning" || t.Name == "Statements");
        }
    }

    [Fact]
    public void ExportList_ShowsTheStoredToolConnections()
    {
        // An SMTP connection as the connections export file holds it (the BPA API's data contract).
        const string core = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core";
        XNamespace smtp = core + "/SmtpConnection", ids = core + "/ConnectionIdentities";
        var connection = new XDocument(new XElement(XNamespace.Get(core) + "BpaConnection", new XAttribute("type", "{6441D52B-BABE-4A69-A21F-A5ED9B62FAAE}"),
            new XElement(smtp + "Connection",
                new XElement(smtp + "Parameters",
                    new XElement(smtp + "Identifiers", new XElement(ids + "Identifiers",
                        new XElement(ids + "DisplayName", "Office mail"), new XElement(ids + "InternalGlobalIdentifier", Guid.NewGuid()))),
                    new XElement(smtp + "Port", 25),
                    new XElement(smtp + "ServerName", "mail.example")),
                new XElement(smtp + "SourceObjects", new XElement(smtp + "ConnectionEntry", "")))));

        using (var session = NewLoginService("admin").LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            session.ToolConnectionXmls.SaveAll(new[] { connection });
            var smtpConnections = new ExportedItems(session).GetConnections(new ExportContext(null)).Single(t => t.DisplayName == "Smtp");
            Assert.Equal("Office mail", smtpConnections.Children.Single().DisplayName);
        }
    }

    [Fact]
    public void StoredPasswords_DecryptToWhatWasEncrypted()
    {
        var encrypted = Crutil.Encrypt("p@ss wörd");

        Assert.NotEqual("p@ss wörd", encrypted);
        Assert.Equal("p@ss wörd", Crutil.Decrypt(encrypted));
    }
}
