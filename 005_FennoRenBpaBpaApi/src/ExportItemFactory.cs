/*
 * Delegate signature that turns one table-of-contents entry header into an IExportItem.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IExportItem ExportItemFactory(TableOfContentExportEntryHeader exportItem);
}
