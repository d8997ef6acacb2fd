using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.NoExternalDependencies;
using Xunit;

/// <summary>
/// The BPA API against the server stand-in (stubs/IWCLTCPLib): a session logged on with a user
/// and password the server holds.
/// </summary>
public class LiveSessionTests : IDisposable
{
    private readonly string _dir;
    private readonly string _server = "LIVE" + Guid.NewGuid().ToString("N");

    public LiveSessionTests()
    {
        _dir = Path.Combine(Path.GetTempPath(), "bpaapi-live-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        File.WriteAllText(Path.Combine(_dir, _server + ".xml"),
            "<Server><User Name=\"admin\" Password=\"secret\" /><Folder Name=\"Tasks\" /></Server>");
        Environment.SetEnvironmentVariable("TCAPI_STANDIN_DIR", _dir);
    }

    public void Dispose()
    {
        Directory.Delete(_dir, true);
    }

    private static IEnumerable<Exception> Causes(Exception e)
    {
        for (; e != null; e = e.InnerException)
            yield return e;
    }

    private IBpaSession LogOn(string password) =>
        new BpaApi(false, BpaApiResolverMode.Loaded).SessionFromTcLogon(_server, "admin", password);

    [Fact]
    public void FoldersAndTasksAreCreatedAndSaved()
    {
        using (var session = LogOn("secret"))
        {
            var task = session.RootFolder.CreateSubFolder("Sales").CreateEmptyTask("Invoice");
            task.Description = "Monthly invoices";
            task.Save();
        }
        using (var session = LogOn("secret"))
        {
            Assert.Equal("Monthly invoices", session.RootFolder.Folders["Sales"].Tasks["Invoice"].Description);
        }
    }

    [Fact]
    public void LogsOnAndAWrongPasswordIsRefused()
    {
        using (var session = LogOn("secret"))
        {
            Assert.Equal("admin", session.CurrentUser.Name, ignoreCase: true);
        }
        var error = Assert.ThrowsAny<Exception>(() => LogOn("wrong").CurrentUser);
        var refused = Causes(error).OfType<PublicOperationException>().First();
        Assert.Equal(unchecked((int)0x8009030C), ((COMException)refused.InnerException).ErrorCode);
    }
}
