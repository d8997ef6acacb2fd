/*
 * A new .tksx store is created in a temporary folder for each test, changed through IBpaSession,
 * and checked by opening the file again in a new session. Each step writes through one session,
 * calls Flush, disposes the session, and reopens the same path, so the assertions read what
 * reached the file rather than objects still in memory. Every folder, task, variable, formula or
 * function that is changed gets its own Save before Flush. Two tests read the raw file instead:
 * one recomputes its SHA-256 stamp, and one alters a quote in the file and expects the next Flush
 * to fail.
 */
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
    /// <summary>
    /// A new GUID names the folder for each test instance, since xUnit builds one instance per
    /// test, so tests do not share a store file; Dispose removes the folder with everything in it.
    /// </summary>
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

    /// <summary>
    /// Every session in these tests comes from here. Given a path with no file yet, it yields an
    /// empty store whose root folder can be filled, which the first block of each test depends on.
    /// </summary>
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
            // The task is saved before Flush, and the using block disposes the session before the
            // next Open of the same path.
            session.Flush();
        }

        using (var session = Open(path))
        {
            // Folders and Tasks are looked up by name. The rename below must leave exactly one
            // task under Sales, named Invoices, so the old name is gone after the reopen.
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

    [Fact]
    public void FolderAndTaskAreRenamedAndDeleted()
    {
        var path = Path.Combine(_dir, "store.tksx");
        using (var session = Open(path))
        {
            var folder = session.RootFolder.CreateSubFolder("Old");
            folder.CreateEmptyTask("First");
            folder.CreateEmptyTask("Second");
            // The folder is renamed in the same session that created its tasks. The task is then
            // found through the renamed folder object, and after the reopen only folder New
            // exists, holding just Second.
            folder.Name = "New";
            folder.Save();
            folder.Tasks["First"].Delete();
            session.Flush();
        }

        using (var session = Open(path))
        {
            var folder = session.RootFolder.Folders["New"];
            Assert.Equal(new[] { "Second" }, folder.Tasks.Select(t => t.Name).ToArray());
            folder.Tasks["Second"].Delete();
            session.Flush();
        }

        using (var session = Open(path))
        {
            var folder = session.RootFolder.Folders["New"];
            Assert.Empty(folder.Tasks);
            var other = session.RootFolder.CreateSubFolder("Other");
            other.CreateEmptyTask("Kept");
            // New is empty here because its last task was deleted and flushed in the previous
            // session. It is deleted after a sibling folder, Other, is created, so the next
            // session checks that removing the earlier folder leaves the later one and its
            // description intact.
            folder.Delete();
            other.Description = "Stays after the folder before it went";
            other.Save();
            session.Flush();
        }

        using (var session = Open(path))
        {
            var other = session.RootFolder.Folders["Other"];
            Assert.Equal("Stays after the folder before it went", other.Description);
            // The task is deleted before its folder, so every folder in this test is empty when it
            // is deleted, and the root ends with no folders.
            other.Tasks["Kept"].Delete();
            other.Delete();
            session.Flush();
        }

        using (var session = Open(path))
        {
            Assert.Empty(session.RootFolder.Folders);
        }
    }

    [Fact]
    public void VariablesFormulasAndFunctionsAreKept()
    {
        var path = Path.Combine(_dir, "store.tksx");
        using (var session = Open(path))
        {
            var task = session.RootFolder.CreateSubFolder("Sales").CreateEmptyTask("Invoice");
            // Task-level variables and formulas are created with New, filled in and saved one by
            // one, and the task is saved after them.
            var customer = task.Variables.New("Customer");
            customer.DefaultValue = "ACME";
            customer.Save();
            var total = task.Formulas.New("Total");
            total.Body = "1 + 2";
            total.Save();
            task.Save();

            // Session-level variables and functions hang off the session itself, not off a folder
            // or task.
            var region = session.Variables.New("Region");
            region.Description = "Sales region";
            region.Save();
            var tax = session.Functions.New("Tax");
            tax.Body = "Tax = 0";
            tax.Save();
            session.Flush();
        }

        using (var session = Open(path))
        {
            var task = session.RootFolder.Folders["Sales"].Tasks["Invoice"];
            Assert.Equal("ACME", task.Variables.Single(v => v.Name == "Customer").DefaultValue);
            Assert.Equal("1 + 2", task.Formulas.Single(f => f.Name == "Total").Body);
            Assert.Equal("Sales region", session.Variables.Single(v => v.Name == "Region").Description);
            Assert.Contains(session.Functions, f => f.Name == "Tax");
        }
    }

    [Fact]
    public void SavedFileCarriesTheChecksumOfItsContent()
    {
        var path = Path.Combine(_dir, "store.tksx");
        using (var session = Open(path))
        {
            session.RootFolder.CreateSubFolder("Sales").CreateEmptyTask("Invoice");
            session.Flush();
        }

        // ASCII decoding turns each byte into exactly one char, so an index found in the text is
        // also the offset of the same byte in the array.
        var bytes = File.ReadAllBytes(path);
        var text = System.Text.Encoding.ASCII.GetString(bytes);
        // start points just past the opening double quote. The 64 characters read next are the
        // length of a SHA-256 hash written in hex: 32 bytes × 2.
        var start = text.IndexOf("checksumSha256=\"", StringComparison.Ordinal) + "checksumSha256=\"".Length;
        var stored = text.Substring(start, 64);
        // The stamp is the SHA-256 of the file with the checksum field holding the dirty marker.
        for (var i = 0; i < 64; i++)
            bytes[start + i] = (byte)'0';
        // BitConverter writes uppercase hex pairs joined by dashes, such as "0A-FF-…". Dropping
        // the dashes leaves 64 characters that must equal the stored text exactly, including case.
        using (var sha = System.Security.Cryptography.SHA256.Create())
            Assert.Equal(BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", ""), stored);
    }

    [Fact]
    public void FileWithDamagedChecksumFieldIsRefusedOnSave()
    {
        var path = Path.Combine(_dir, "store.tksx");
        using (var session = Open(path))
        {
            session.RootFolder.CreateSubFolder("Sales");
        }
        // The first session is disposed without a Flush. In the file it leaves, the double quote
        // after checksumSha256= becomes a single quote, so a search for the attribute with its
        // double quote no longer matches.
        File.WriteAllText(path, File.ReadAllText(path).Replace("checksumSha256=\"", "checksumSha256='"));

        var damaged = Open(path);
        damaged.RootFolder.CreateSubFolder("Purchasing");
        // Opening the altered file and adding a folder both succeed. Only Flush fails, with the
        // exact message checked below.
        var error = Assert.ThrowsAny<Exception>(() => damaged.Flush());
        Assert.Equal("File corrupted - checksum quote start not found", error.Message);
    }
}
