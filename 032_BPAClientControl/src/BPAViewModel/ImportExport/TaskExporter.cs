using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BPAClientServices.Model;
using FennoRen.Bpa.BpaApi;

namespace BPAClientControl.BPAViewModel.ImportExport
{
    /// <summary>
    /// Writes the selected tasks, folders and global objects of the export tree to an export
    /// file through the session's exporter. An empty selection writes nothing and raises
    /// OnEmptySet.
    /// </summary>
    public class TaskExporter
    {
        private readonly IReadOnlyList<ExportedItem> _items;

        public TaskExporter(IReadOnlyList<ExportedItem> items)
        {
            _items = items;
        }

        /// <summary>The window the exporter's questions belong to.</summary>
        public Window Owner { get; set; }

        public event EventHandler OnEmptySet;

        /// <summary>The ids of the selected items; a selected folder's items go with it and are not named again.</summary>
        public static IEnumerable<IEntryId> SelectedIds(IEnumerable<ExportedItem> items)
        {
            foreach (var item in items)
            {
                if (item.Selected && item.Id != null)
                    yield return item.Id;
                else if (item.Children != null)
                    foreach (var id in SelectedIds(item.Children))
                        yield return id;
            }
        }

        /// <summary>True when the export file was written.</summary>
        public bool Export(IBpaSession session, string fileName)
        {
            var ids = SelectedIds(_items).ToList();
            if (ids.Count == 0)
            {
                OnEmptySet?.Invoke(this, EventArgs.Empty);
                return false;
            }
            var exporter = session.ImportExport.NewExporter(ids);
            return exporter.Export(fileName).IsCompleted;
        }
    }
}
