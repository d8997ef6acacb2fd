/*
 * Contract for a recycle bin of container tasks: it exposes child items, selection, header and
 * busy state, raises PropertyChanged, and offers refresh, reload, recycling of ITask items and
 * emptying.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using FennoRen.Bpa.BpaApi;
using Task = System.Threading.Tasks.Task;

namespace BPAClientServices.Model.Containers
{
    public interface IContainerRecycleBin
    {
        IList<ContainerRecycleBinTask> ChildItems { get; }
        bool Selected { get; set; }
        bool HasItems { get; }
        string DisplayName { get; }
        string Header { get; set; }
        bool IsBusy { get; }
        EntryID APIID { get; }
        Task Refresh();
        void TryReloadAsync();
        void Recycle(IEnumerable<ITask> tasks);
        Task Empty();
        event PropertyChangedEventHandler PropertyChanged;
    }
}
