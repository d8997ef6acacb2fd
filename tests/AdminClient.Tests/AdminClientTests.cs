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
using FennoRen.Bpa.BpaApi;
using Xunit;

/// <summary>
/// The admin client's services (033) that run without WPF windows, against the task server
/// stand-in (stubs/IWCLTCPLib): logon (J12), the folder/task tree (J13), the stored password
/// encryption.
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
            Assert.NotNull(session.RootFolder);

        Assert.ThrowsAny<Exception>(() => login.LoginUser("localhost", Secure("wrong"), LogonType.Internal, true));
    }

    private class Items : IStructureItemViewModelItems
    {
        private readonly List<IStructureItemViewModel> _items = new List<IStructureItemViewModel>();
        public IEnumerable<IStructureItemViewModel> Source => _items;
        public void Add(IStructureItemViewModel item) => _items.Add(item);
        public void Remove(IStructureItemViewModel item) => _items.Remove(item);
    }

    [Fact]
    public void Workspace_LoadsAFoldersSubfoldersAndTasks()
    {
        using (var session = NewLoginService("admin").LoginUser("localhost", Secure("secret"), LogonType.Internal, true))
        {
            var workspace = new WorkspaceViewModel(null, () => new Items());
            var root = new FolderViewModel(workspace, new FolderApiModel(session.RootFolder, tasks => { }));

            Assert.True(root.TryRefreshAsync().Result);
            var sales = root.Folders.Single(f => f.Name == "Sales");
            Assert.True(sales.TryRefreshAsync().Result);

            Assert.Equal(new[] { "Invoice" }, sales.Tasks.Select(t => t.Name));
            Assert.Contains(sales, root.Children.Source);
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
