/*
 * Each test works in its own temporary folder, made in the constructor and deleted in Dispose.
 * Open builds a session on a store.tksx file in that folder. LogOn instead writes a server XML
 * description there, points the TCAPI_STANDIN_DIR environment variable at the folder, and logs on
 * through a session factory; it can also pass out the dependency container. The tests cover four
 * things: a folder reloading changes saved through a second handle, variables deleted under their
 * saved name after an unsaved rename, a type switch to Password encoding a default already set,
 * and a repository lookup kept to one parent.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using FennoRen.Bpa.BpaApi.NoExternalDependencies;
using FennoRen.Bpa.BpaApi.Repositories;
using FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours;
using Xunit;

/// <summary>
/// Folder reload, variable delete after a rename, password type change, and the store's lookup
/// by parent.
/// </summary>
public class FolderVariableMendsTests : IDisposable
{
    private readonly string _dir;

    public FolderVariableMendsTests()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each test class instance gets its
        // own folder and parallel tests never share a store.
        _dir = Path.Combine(Path.GetTempPath(), "bpaapi-mends-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
    }

    public void Dispose()
    {
        // The delete is recursive, so the store file and any server XML written by LogOn go with
        // the folder.
        Directory.Delete(_dir, true);
    }

    private IBpaSession Open() =>
        new BpaApi(false, BpaApiResolverMode.Loaded).SessionFromTksx(Path.Combine(_dir, "store.tksx"));

    [Fact]
    public void FolderLoadReadsWhatAnotherHandleSaved()
    {
        using (var session = Open())
        {
            var folder = session.RootFolder.CreateSubFolder("Sales");
            // This is a second object for the same folder, looked up by name, so saving it and
            // then calling Load on the first handle shows whether Load rereads the store.
            var other = session.RootFolder.Folders["Sales"];
            other.Name = "Purchasing";
            other.Description = "Orders";
            other.Save();
            folder.Load();
            Assert.Equal("Purchasing", folder.Name);
            Assert.Equal("Orders", folder.Description);
        }
    }

    [Fact]
    public void RenamedVariableIsDeletedUnderItsStoredName()
    {
        using (var session = Open())
        {
            var task = session.RootFolder.CreateEmptyTask("Invoice");
            var customer = task.Variables.New("Customer");
            customer.Save();
            // The rename is only in memory; an empty collection after Delete shows the entry saved
            // as "Customer" was removed.
            customer.Name = "Client";
            customer.Delete();
            Assert.Empty(task.Variables);
        }
    }

    /// <summary>Marks encoded text, so the test sees which form the default is stored in.</summary>
    private class MarkedValue : IStringVariableValue
    {
        /// <summary>
        /// Encrypted text gets the "enc:" prefix, and FromRawValue cuts the same four characters
        /// off again, e.g. "abc" is stored as "enc:abc" and read back as "abc".
        /// </summary>
        public string ToRawValue(string rawValue, bool isEncrypted = false) => isEncrypted ? "enc:" + rawValue : rawValue;
        public string FromRawValue(string rawValue, bool isEncrypted = false) => isEncrypted ? rawValue.Substring(4) : rawValue;
    }

    [Fact]
    public void PasswordTypeEncodesTheDefaultAlreadyGiven()
    {
        var chunks = new TaskVariableChunksSet(new TASKVARIABLE_DOMAIN(), encrypted => null);
        var secret = new TaskNewPasswordVariable(new MarkedValue(), (type, isArray, isPersisted, isExisting, isEncrypted, isGlobal) =>
            new DefaultPolicy(type, isArray, isPersisted, isExisting, isEncrypted, isGlobal, null, (result, message) => new VariablePolicyRuleResult(result, message)));
        secret.SetModel(null, chunks);
        // The raw default is set while the variable is not yet a password, so the next line's type
        // change must encode the value already held.
        chunks.RawDefaultValue = "abc";
        secret.Type = VariableType.Password;
        Assert.Equal("enc:abc", chunks.RawDefaultValue);
        Assert.Equal("abc", secret.DefaultValue);
    }

    private IBpaSession LogOn(Action<IContainer> seeContainer = null)
    {
        // A fresh server name per call keeps each XML file and logon apart.
        var server = "LIVE" + Guid.NewGuid().ToString("N");
        // The server has one user, admin with password secret, and one folder named Tasks.
        File.WriteAllText(Path.Combine(_dir, server + ".xml"), "<Server><User Name=\"admin\" Password=\"secret\" /><Folder Name=\"Tasks\" /></Server>");
        // Environment variables are process-wide, so this is set before the factory is built.
        Environment.SetEnvironmentVariable("TCAPI_STANDIN_DIR", _dir);
        var sessions = new BpaApi(true, BpaApiResolverMode.Loaded).GetBpaApiSessionFactory(null, seeContainer);
        return new BpaSessionFactory(new TcLogonData(server, "admin", "secret"), sessions).NewSession();
    }

    [Fact]
    public void RenamedGlobalVariableIsDeletedUnderItsStoredName()
    {
        using (var session = LogOn())
        {
            var region = session.Variables.New("Region");
            region.Value = "North";
            region.Save();
            region.Name = "Area";
            region.Delete();
            // A new variable under the old name has no value, which shows "Region" was removed and
            // not "Area".
            Assert.Null(session.Variables.New("Region").Value);
        }
    }

    [Fact]
    public void LookupByParentKeepsToTheGivenParent()
    {
        IContainer container = null;
        // The callback captures the dependency container so the test can resolve the repository
        // store straight from it.
        using (LogOn(c => container = c))
        {
            var store = container.Resolve<IRepositoryStore>();
            var type = Guid.NewGuid();
            // Both parents share one type Guid, and each gets one row entry with the same text
            // chunk, so only the parent can tell the rows apart.
            var parents = new[] { store.CreateEntry(ENTRYTYPE_DOMAIN.ET_REPOSITORY, type), store.CreateEntry(ENTRYTYPE_DOMAIN.ET_REPOSITORY, type) };
            foreach (var parent in parents)
                store.SaveEntry(store.CreateEntry(ENTRYTYPE_DOMAIN.ET_REPOSITORYROWDATA, type), parent, 0, new ManagedCData().AddTextChunk("LKP4", "schema"));
            // Single then fails if the lookup also returned the row saved under the second parent.
            var rows = store.LookupItemsByParent(parents[0], EntryScopeEnum.Rows, type, 4, "schema").ToList();
            Assert.Single(rows);
            Assert.Equal(parents[0].Id, store.GetParent(rows[0]).Id);
        }
    }
}
