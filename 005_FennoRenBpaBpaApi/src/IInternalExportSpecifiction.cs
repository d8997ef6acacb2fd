/*
 * Extends IExportSpecifiction with a method returning the updated table-of-content entry headers.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IInternalExportSpecifiction: IExportSpecifiction
    {
        TableOfContentExportEntryHeader[] GetUpdatedEntries();
    }
}
