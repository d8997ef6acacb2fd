// Managed side of the product's native .tks import/export library (a C++/CLI part that is not in
// this repository; its types live in the global namespace), written in managed code. The native
// file layout is not in the sources: the exporter writes the exported entries (folders and tasks
// with everything below them) as an XML task-set file with a table of contents, and the importer
// reads such a file into a folder.
using System;
using System.Collections.Generic;
using System.Linq;
using Marshal = System.Runtime.InteropServices.Marshal;
using COMException = System.Runtime.InteropServices.COMException;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi;
using IWTYPESLib;

internal interface IImportEntryId
{
    Guid Type { get; }
    int Id { get; }
    int Scope { get; }
}

internal delegate int ShowMessageBoxHandler(string szText, uint uiType);
internal delegate int ImportSolutionPackageHandler(int solutionPackageAsIntPtr32Int);
internal delegate FILETIME GetFileTimeHandler();
internal delegate string GetSolutionPasswordHandler();
internal delegate void TableOfContentExportEntryHeaderMappingDelegate(TableOfContentExportEntryHeader[] entries, ref bool cancelImport);
internal delegate bool TableOfContentExportEntryHeaderMappingByRefDelegate(ref TableOfContentExportEntryHeader[] entries);

internal interface INativeTksBasedImportExportParams
{
    IntPtr ClientConnectorIntPtr { get; set; }
    IntPtr StoreMainIntPtr { get; set; }
    IntPtr StoreRepositoryIntPtr { get; set; }
    IntPtr StoreLogIntPtr { get; set; }
    ShowMessageBoxHandler ShowMessageBox { get; set; }
    ImportSolutionPackageHandler CustomiseImportingSolutionPackage { get; set; }
    GetFileTimeHandler GetTimeNow { get; set; }
    string CurrentUserName { get; set; }
    string TksBasedFilePath { get; set; }
    GetSolutionPasswordHandler GetSolutionPassword { get; set; }
    IntPtr Hwnd { get; set; }
    IImportEntryId CurrentUserEid { get; set; }
    IImportEntryId[] ContextEids { get; set; }
    IExportDialogProgressDialogWrapper ImportProgressHandlers { get; set; }
    TableOfContentExportEntryHeaderMappingDelegate ImportUserEntryImportActionMapper { get; set; }
    TableOfContentExportEntryHeaderMappingByRefDelegate ExportUserEntriesProcessor { get; set; }
    IntPtr ExportSolutionDialogGCHandle { get; set; }
    bool DisableOnImport { get; set; }
    bool ImportTasks { get; set; }
}

/// <summary>
/// The original store id of an exported entry.
/// </summary>
internal struct ImpExpEntryId
{
    public uint EntrySeqId;
    public uint EntryType;
    public Guid EntryTypeGuid;
}

/// <summary>
/// One line of the table of contents of an export: its position in the exported tree, its kind,
/// whether the user selected it, and the entry it was taken from.
/// </summary>
internal class TableOfContentExportEntryHeader
{
    public uint Id { get; set; }
    public uint ParentId { get; set; }
    public string Name { get; set; }
    public int Type { get; set; }
    public int EntryUserSel { get; set; }
    public ImpExpEntryId OrignalEntryId { get; set; }
}

public class ExportResult
{
    public ExportResult(bool isSucceeded, string exportedFile)
    {
        IsSucceeded = isSucceeded;
        ExportedFile = exportedFile;
    }

    public bool IsSucceeded { get; }
    public string ExportedFile { get; }
}

/// <summary>
/// The entries of a store as the exporter and importer reach them through the store's pointer.
/// </summary>
internal static class TksBasedStore
{
    private const int SM_E_NOTFOUND = -2147220987;

    public static IStoreMain FromPointer(IntPtr store) => (IStoreMain)Marshal.GetObjectForIUnknown(store);

    public static IWENTRYID ToId(IImportEntryId id) =>
        new IWENTRYID { etEntryType = (ENTRYTYPE)id.Scope, guidEntryType = id.Type, dwSeqID = (uint)id.Id };

    public static unsafe byte[] Open(IStoreMain store, IWENTRYID id, out IWENTRYID parent, out uint userData)
    {
        var parentId = new IWENTRYID();
        uint data = 0, size = 0;
        IntPtr buffer = IntPtr.Zero;
        store.OpenEntry(id, IntPtr.Zero, new IntPtr(&parentId), new IntPtr(&data), new IntPtr(&size), new IntPtr(&buffer));
        var bytes = new byte[size];
        if (buffer != IntPtr.Zero)
        {
            Marshal.Copy(buffer, bytes, 0, (int)size);
            Marshal.FreeCoTaskMem(buffer);
        }
        parent = parentId;
        userData = data;
        return bytes;
    }

    public static List<IWENTRYID> Children(IStoreMain store, IWENTRYID parent)
    {
        var children = new List<IWENTRYID>();
        IntPtr context = IntPtr.Zero;
        try
        {
            store.CtxFindFirstByParent(out context, parent, IntPtr.Zero, IntPtr.Zero, out var child, out _, IntPtr.Zero);
            while (true)
            {
                children.Add(child);
                store.CtxFindNext(context, out child, out _, IntPtr.Zero);
            }
        }
        catch (COMException e) when (e.ErrorCode == SM_E_NOTFOUND)
        {
        }
        finally
        {
            if (context != IntPtr.Zero)
            {
                store.CloseCtxHandle(context);
            }
        }
        return children;
    }

    public static string Name(byte[] data) =>
        new ManagedCData(data).IsChunkPresent("NAME") ? new ManagedCData(data).GetTextChunk("NAME").TrimEnd('\0') : string.Empty;

    /// <summary>Folders and tasks are the items of a table of contents; other entries go with them.</summary>
    public static int? ItemType(IWENTRYID id) =>
        id.etEntryType == ENTRYTYPE.ET_FOLDER ? (int)ExportEntryType.Folder
        : id.etEntryType == ENTRYTYPE.ET_TASK ? (int)ExportEntryType.Task : (int?)null;
}

/// <summary>
/// Writes the entries named by the context ids, with all entries below them, to a task-set file.
/// The table of contents (folders and tasks) is offered to the caller, who may change it; each
/// item left in it is written with the entries below it that are not items themselves (original
/// id, parent, user data and data).
/// </summary>
internal class NativeTksBasedExporter
{
    public ExportResult Export(INativeTksBasedImportExportParams parameters)
    {
        var store = TksBasedStore.FromPointer(parameters.StoreMainIntPtr);
        var items = new List<TableOfContentExportEntryHeader>();
        void addItems(IWENTRYID id, int parentItem)
        {
            var type = TksBasedStore.ItemType(id);
            var item = parentItem;
            if (type != null)
            {
                item = items.Count;
                items.Add(new TableOfContentExportEntryHeader
                {
                    Id = (uint)item,
                    ParentId = (uint)(parentItem < 0 ? item : parentItem),
                    Name = TksBasedStore.Name(TksBasedStore.Open(store, id, out _, out _)),
                    Type = type.Value,
                    EntryUserSel = (int)ExportEntryUserSelection.Replace,
                    OrignalEntryId = new ImpExpEntryId { EntrySeqId = id.dwSeqID, EntryType = (uint)id.etEntryType, EntryTypeGuid = id.guidEntryType }
                });
            }
            foreach (var child in TksBasedStore.Children(store, id))
            {
                addItems(child, item);
            }
        }
        foreach (var context in parameters.ContextEids)
        {
            addItems(TksBasedStore.ToId(context), -1);
        }
        var tableOfContent = items.ToArray();
        parameters.ExportUserEntriesProcessor?.Invoke(ref tableOfContent);

        var entries = new List<XElement>();
        void addEntries(IWENTRYID id, uint item, bool isItem)
        {
            if (!isItem && TksBasedStore.ItemType(id) != null)
            {
                return;
            }
            var data = TksBasedStore.Open(store, id, out var parent, out var userData);
            entries.Add(new XElement("Entry",
                new XAttribute("Seq", id.dwSeqID), new XAttribute("Type", (int)id.etEntryType), new XAttribute("Guid", id.guidEntryType),
                new XAttribute("ParentSeq", parent.dwSeqID), new XAttribute("ParentType", (int)parent.etEntryType), new XAttribute("ParentGuid", parent.guidEntryType),
                new XAttribute("UserData", userData), new XAttribute("Item", item),
                Convert.ToBase64String(data)));
            foreach (var child in TksBasedStore.Children(store, id))
            {
                addEntries(child, item, false);
            }
        }
        foreach (var item in tableOfContent)
        {
            var original = item.OrignalEntryId;
            addEntries(new IWENTRYID { dwSeqID = original.EntrySeqId, etEntryType = (ENTRYTYPE)original.EntryType, guidEntryType = original.EntryTypeGuid }, item.Id, true);
        }
        new XElement("TaskSet",
            new XElement("TableOfContent", tableOfContent.Select(i => new XElement("Item",
                new XAttribute("Id", i.Id), new XAttribute("ParentId", i.ParentId), new XAttribute("Name", i.Name ?? string.Empty), new XAttribute("Type", i.Type)))),
            new XElement("Entries", entries))
            .Save(parameters.TksBasedFilePath);
        return new ExportResult(true, parameters.TksBasedFilePath);
    }

    /// <summary>Solution packages need the product's solution packaging, which is not here.</summary>
    public ExportResult MakeSolution(string solutionFilePath, INativeTksBasedImportExportParams parameters)
    {
        return new ExportResult(false, null);
    }

    public TableOfContentExportEntryHeader[] GetTableOfContentFromNonSolutionItem(INativeTksBasedImportExportParams parameters)
    {
        return new TableOfContentExportEntryHeader[0];
    }
}

/// <summary>
/// Reads a task-set file into the folder named by the first context id: items that already exist
/// there by name and kind are marked Exists and the caller chooses (replace, ignore, new); the
/// entries are made anew in the store below the folder.
/// </summary>
internal class NativeTksBasedImporter
{
    public void Import(INativeTksBasedImportExportParams parameters)
    {
        var store = TksBasedStore.FromPointer(parameters.StoreMainIntPtr);
        var target = TksBasedStore.ToId(parameters.ContextEids[0]);
        var file = XElement.Load(parameters.TksBasedFilePath);
        var items = file.Element("TableOfContent").Elements("Item").Select(i => new TableOfContentExportEntryHeader
        {
            Id = (uint)i.Attribute("Id"),
            ParentId = (uint)i.Attribute("ParentId"),
            Name = (string)i.Attribute("Name"),
            Type = (int)i.Attribute("Type"),
            EntryUserSel = (int)ExportEntryUserSelection.New
        }).ToArray();
        var entries = file.Element("Entries").Elements("Entry").ToList();
        var byItem = items.ToDictionary(i => i.Id);

        // An item at the top that the folder already has (same kind and name) exists.
        var existing = new Dictionary<uint, IWENTRYID>();
        foreach (var child in TksBasedStore.Children(store, target))
        {
            var type = TksBasedStore.ItemType(child);
            var name = TksBasedStore.Name(TksBasedStore.Open(store, child, out _, out _));
            foreach (var item in items.Where(i => (i.ParentId == i.Id || !byItem.ContainsKey(i.ParentId)) && i.Type == type && i.Name == name))
            {
                item.EntryUserSel = (int)ExportEntryUserSelection.Exists;
                existing[item.Id] = child;
            }
        }
        var cancel = false;
        parameters.ImportUserEntryImportActionMapper?.Invoke(items, ref cancel);
        if (cancel)
        {
            return;
        }

        bool skipped(TableOfContentExportEntryHeader item) =>
            item.EntryUserSel == (int)ExportEntryUserSelection.Ignore || item.EntryUserSel == (int)ExportEntryUserSelection.Exists
            || (item.ParentId != item.Id && byItem.ContainsKey(item.ParentId) && skipped(byItem[item.ParentId]));
        foreach (var item in items.Where(i => i.EntryUserSel == (int)ExportEntryUserSelection.Replace && existing.ContainsKey(i.Id)))
        {
            store.RecursiveDelete(existing[item.Id], IntPtr.Zero, IntPtr.Zero);
        }

        // Entries are made anew; a parent is the new entry of the exported parent, or the folder.
        var newIds = new Dictionary<string, IWENTRYID>();
        string key(XElement e, string prefix) => (string)e.Attribute(prefix + "Type") + "/" + (string)e.Attribute(prefix + "Guid") + "/" + (string)e.Attribute(prefix + "Seq");
        foreach (var entry in entries)
        {
            var item = (uint)entry.Attribute("Item");
            if (!byItem.ContainsKey(item) || skipped(byItem[item]))
            {
                continue;
            }
            var type = (ENTRYTYPE)(int)entry.Attribute("Type");
            if (type == ENTRYTYPE.ET_TASK && !parameters.ImportTasks)
            {
                continue;
            }
            store.CreateEntry(type, (Guid)entry.Attribute("Guid"), out var newId);
            newIds[key(entry, "")] = newId;
            var parent = newIds.TryGetValue(key(entry, "Parent"), out var newParent) ? newParent : target;
            var data = Convert.FromBase64String(entry.Value);
            var buffer = Marshal.AllocCoTaskMem(Math.Max(1, data.Length));
            try
            {
                Marshal.Copy(data, 0, buffer, data.Length);
                store.SaveEntry(newId, parent, (uint)entry.Attribute("UserData"), (uint)data.Length, buffer);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }
    }
}

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>Solution export callback used when no UI is shown; forwards to the given delegate.</summary>
    internal class ExportDialogNoUICallback
    {
        private readonly Func<object, object, string> _callback;
        public ExportDialogNoUICallback(Func<object, object, string> callback) { _callback = callback; }
        public string Invoke(object parameters, object root) => _callback?.Invoke(parameters, root);
    }
}
