// Managed side of the product's native .tks import/export library (a C++/CLI part that is not in
// this repository; its types live in the global namespace). The parameter and table-of-contents
// types are complete; the exporter and importer are stand-ins: writing and reading the native
// .tks format needs that library, so they report the job as not done.
using System;
using System.Runtime.InteropServices.ComTypes;
using FennoRen.Bpa.BpaApi;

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

internal class NativeTksBasedExporter
{
    public ExportResult Export(INativeTksBasedImportExportParams parameters)
    {
        return new ExportResult(false, null);
    }

    public ExportResult MakeSolution(string solutionFilePath, INativeTksBasedImportExportParams parameters)
    {
        return new ExportResult(false, null);
    }

    public TableOfContentExportEntryHeader[] GetTableOfContentFromNonSolutionItem(INativeTksBasedImportExportParams parameters)
    {
        return new TableOfContentExportEntryHeader[0];
    }
}

internal class NativeTksBasedImporter
{
    public void Import(INativeTksBasedImportExportParams parameters)
    {
        throw new NotSupportedException("Importing a .tks file needs the product's native import library.");
    }
}
