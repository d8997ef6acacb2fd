/*
 * Snapshot of one table-of-contents entry's id, parent id, type and name. ImportAction is the only
 * settable property, so import handlers can record their choice on the header itself.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    public class NativeExportItemHeader : INativeExportItemHeader
    {
        public NativeExportItemHeader(
            uint id,
            uint parentId,
            ExportEntryType type,
            string name,
            ExportEntryUserSelection importAction)
        {
            this.Id = id;
            this.ParentId = parentId;
            this.Type = type;
            this.Name = name;
            this.ImportAction = importAction;
        }
        public uint Id { get; }

        public uint ParentId { get; }

        public ExportEntryType Type { get; }

        public string Name { get; }

        public ExportEntryUserSelection ImportAction { get; set; }
    }
}
