/*
 * Presents a native export item header as an import item header by casting its type and
 * user-selection enums. Reads and writes of ImportAction go straight to the wrapped header, so a
 * choice made through this wrapper is visible to anyone holding the native header.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal class ImportItemHeader : IImportItemHeader
    {
        private readonly INativeExportItemHeader _nativeExportItemHeader;

        public ImportItemHeader(INativeExportItemHeader nativeExportItemHeader)
        {
            _nativeExportItemHeader = nativeExportItemHeader;
        }
        public UInt32 Id => _nativeExportItemHeader.Id;

        public UInt32 ParentId => _nativeExportItemHeader.ParentId;

        public ImportItemType Type => (ImportItemType)_nativeExportItemHeader.Type;

        public string Name => _nativeExportItemHeader.Name;

        public ImportItemUserSelection ImportAction { get => (ImportItemUserSelection)_nativeExportItemHeader.ImportAction; set => _nativeExportItemHeader.ImportAction = (ExportEntryUserSelection)value; }
    }
}
