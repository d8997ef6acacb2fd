/*
 * One exportable item with settable id and parent id, its source entry, its export type, its name,
 * and flags for its kind and top-level position.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IExportItem
    {
        uint Id { get; set; }
        uint ParentId { get; set; }
       
        IEntryId OriginalEntryId { get; }
        ExportItemType Type { get; }
        bool IsTopLevel { get; }
        string Name { get; }
        bool IsTaskOrFolder { get; }
        bool IsFolder { get; }
        bool IsTask { get; }
        bool IsVariable { get; }
        bool IsFormula { get; }
        bool IsFunction { get; }
        bool IsRepository { get; }
    }
}
