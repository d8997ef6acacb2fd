using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.ServiceModel.Description;
using BPAClientServices;
using BPAClientServices.Model;
using BPAClientServices.Model.Workspace;
using BPAClientServices.Wrappers;
using Syncfusion.Data;
using FennoRen.Bpa.BpaApi;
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

        // The session logs on when it is first used; the client reads the user first.
        var refused = Assert.ThrowsAny<Exception>(() => login.LoginUser("localhost", Secure("wrong"), LogonType.Internal, true).CurrentUser);
        Assert.Contains("logon attempt failed", refused.GetBaseException().Message);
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

    [Fact]
    public void StoredPasswords_DecryptToWhatWasEncrypted()
    {
        var encrypted = Crutil.Encrypt("p@ss wörd");

        Assert.NotEqual("p@ss wörd", encrypted);
        Assert.Equal("p@ss wörd", Crutil.Decrypt(encrypted));
    }
}
