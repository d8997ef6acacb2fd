/*
 * Declares a delegate that builds an import item header from a native export item header.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal delegate IImportItemHeader ImportItemHeaderFactory(INativeExportItemHeader nativeExportItemHeader);
}
