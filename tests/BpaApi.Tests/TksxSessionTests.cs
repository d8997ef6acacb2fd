using System;
using System.IO;
using System.Linq;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.NoExternalDependencies;
using Xunit;

/// <summary>
/// The BPA API against a .tksx store file, offline: a new file is made by the API itself,
/// reopened, browsed, edited and saved.
/// </summary>
public class TksxSessionTests : IDisposable
{
    private readonly string _dir;

    public TksxSessionTests()
    {
        _dir = Path.Combine(Path.GetTempPath(), "bpaapi-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
    }

    public void Dispose()
    {
        Directory.Delete(_dir, true);
    }

    private static IBpaSession Open(string path) =>
        new BpaApi(false, BpaApiResolverMode.Loaded).SessionFromTksx(path);

    [Fact]
    public void NewFileIsBrowsedEditedSavedAndReopened()
    {
        var path = Path.Combine(_dir, "store.tksx");
        using (var session = Open(path))
        {
            var folder = session.RootFolder.CreateSubFolder("Sales");
            var task = folder.CreateEmptyTask("Invoice");
            task.Description = "Monthly invoices";
            task.Save();
            session.Flush();
        }

        using (var session = Open(path))
        {
            var task = session.RootFolder.Folders["Sales"].Tasks["Invoice"];
            Assert.Equal("Monthly invoices", task.Description);
            task.Name = "Invoices";
            task.Save();
            session.Flush();
        }

        using (var session = Open(path))
        {
            Assert.Equal(new[] { "Invoices" }, session.RootFolder.Folders["Sales"].Tasks.Select(t => t.Name).ToArray());
        }
    }
}
