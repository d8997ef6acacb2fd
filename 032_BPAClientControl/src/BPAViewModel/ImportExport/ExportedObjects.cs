/*
 * Holds a task collection that starts empty and cannot be replaced.
 */
using System.Collections.ObjectModel;
using BPAClientServices.Model;

namespace BPAClientControl.BPAViewModel.ImportExport
{
    public class ExportedObjects
    {
        public ObservableCollection<ExportedItem> Tasks { get; } = new ObservableCollection<ExportedItem>();
    }
}
