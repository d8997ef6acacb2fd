/*
 * Interface for an export item header: numeric id and parent id, type and name, plus a settable
 * import action.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface INativeExportItemHeader
    {
        uint Id { get; }
       uint ParentId { get; }
        ExportEntryType Type { get; }
        string Name { get; }
        ExportEntryUserSelection ImportAction { get; set; }
   }
}
