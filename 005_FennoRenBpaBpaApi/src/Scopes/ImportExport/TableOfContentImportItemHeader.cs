/*
 * Declares a public delegate building a native export item header from ids, type, name and import
 * action.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    using static System.StringComparer;

    public delegate INativeExportItemHeader TableOfContentImportItemHeaderFactory(
        uint id,
        uint parentId,
        ExportEntryType type,
        string name,
        ExportEntryUserSelection importAction);
}
