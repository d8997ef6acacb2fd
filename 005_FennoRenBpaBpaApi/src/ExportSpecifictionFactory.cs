/*
 * Delegate signature that builds an export specification from an array of entry headers.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IInternalExportSpecifiction ExportSpecifictionFactory(TableOfContentExportEntryHeader[] entries);
}
