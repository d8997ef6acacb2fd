using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BPAClientControl.BPAViewModel;
using BPAClientControl.BPAViewModel.ImportExport;
using BPAClientServices.Model;
using Xunit;

/// <summary>
/// The admin client's view library (032) where it runs without WPF (Mono has no
/// PresentationFramework): the export of tool connections and the event log's saved filters
/// (dialogs). The view models that hold WPF types (ClientModel, designer, dialogs) are followed
/// through the code only (see the README).
/// </summary>
public class AdminViewsTests
{
    private static ConnectionItem Connection(ExportContext context, string name, bool selected)
    {
        var item = new ConnectionItem(context) { Name = name, Connection = XDocument.Parse("<Connection Name=\"" + name + "\" />") };
        item.Selected = selected;
        return item;
    }

    [Fact]
    public void ViewDictionaries_AreWhereThePackUrisOfTheCodeName()
    {
        // 034's App.xaml merges /BPAClientControl;component/Themes/Generic.xaml, 033 loads
        // .../BPAView/Templates/BPATools/DecisionTool.xaml; WPF finds them by these resource names.
        var assembly = typeof(ConnectionExporter).Assembly;
        using (var reader = new System.Resources.ResourceReader(assembly.GetManifestResourceStream("BPAClientControl.g.resources")))
        {
            var names = reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key).ToList();
            Assert.Contains("themes/generic.baml", names);
            Assert.Contains("bpaview/templates/bpatools/decisiontool.baml", names);
        }
    }

    [Fact]
    public void ConnectionExport_WritesTheSelectedConnectionsOnly()
    {
        var context = new ExportContext(a => a());
        var type = new ConnectionTypeItem(context) { Name = "SMTP", Children = new ObservableCollection<ExportedItem>() };
        type.Children.Add(Connection(context, "Mail", true));
        type.Children.Add(Connection(context, "Backup", false));
        var root = new ConnectionTypeItem(context) { Name = "Connections", Children = new ObservableCollection<ExportedItem> { type } };
        var path = Path.Combine(Path.GetTempPath(), "connections-" + Guid.NewGuid().ToString("N") + ".xml");
        try
        {
            bool exported = new ConnectionExporter(new[] { root }, "2.1").Export(path);

            Assert.True(exported);
            var doc = XDocument.Load(path);
            Assert.Equal("2.1", (string)doc.Root.Attribute("Version"));
            Assert.Equal(new[] { "Mail" }, doc.Root.Elements("Connection").Select(e => (string)e.Attribute("Name")));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void ConnectionExport_WithNothingSelected_WritesNoFileAndSaysSo()
    {
        var context = new ExportContext(a => a());
        var type = new ConnectionTypeItem(context) { Name = "SMTP", Children = new ObservableCollection<ExportedItem> { Connection(context, "Mail", false) } };
        var root = new ConnectionTypeItem(context) { Name = "Connections", Children = new ObservableCollection<ExportedItem> { type } };
        var path = Path.Combine(Path.GetTempPath(), "connections-" + Guid.NewGuid().ToString("N") + ".xml");
        var exporter = new ConnectionExporter(new[] { root }, "2.1");
        bool empty = false;
        exporter.OnEmptySet += (s, e) => empty = true;

        Assert.False(exporter.Export(path));
        Assert.True(empty);
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void EventLogFilters_AreKeptPerLogAndOnlySavedOnesSurviveClearing()
    {
        var filters = new FiltersDataSource();
        try
        {
            filters.Save("task-filter", true);
            filters.Save("global-filter", false);
            Assert.Equal("task-filter", filters.Load(true));
            Assert.Equal("global-filter", filters.Load(false));

            // "Save filters" on the task log marks it persisted (the toggle itself nests two
            // handles of one key, which Mono's registry does not allow, so the mark is set here).
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\FennoRen\BPAPlatform\ClientEventLogFilterSettings\Task"))
                key.SetValue("IsPersisted", true);
            Assert.True(filters.IsTaskPersisted());
            filters.Clear();

            Assert.Equal("task-filter", filters.Load(true));
            Assert.Equal(string.Empty, filters.Load(false));
        }
        finally
        {
            filters.ResetTask();
            filters.ResetClient();
        }
    }
}
