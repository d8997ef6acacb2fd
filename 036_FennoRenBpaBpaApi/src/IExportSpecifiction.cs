/*
 * The set of items chosen for export. It lists all items or those of a single kind, and items are
 * added by entry id and removed by entry id or by item.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    public interface IExportSpecifiction
    {
        IEnumerable<IExportItem> All();
        IEnumerable<IExportItem> FoldersAndTasks();
        IEnumerable<IExportItem> Repositories();
        IEnumerable<IExportItem> Variables();
        IEnumerable<IExportItem> Formulas();
        IEnumerable<IExportItem> Functions();
        void RemoveItem(IEntryId entryId);
        void RemoveItem(IExportItem entryId);
        void Add(IEntryId entryId);
    }
}
