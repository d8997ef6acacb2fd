/*
 * Interface returning the table-of-content export headers for a given entry id.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEntryTableOfContentExporter
    {
        TableOfContentExportEntryHeader[] ExportEntryTableOfContent(IEntryId entryId);
    }
}
