/*
 * Lists the server's recycled tasks and lets the client reload, recycle, empty, restore or delete
 * them. Selecting the container starts a reload, which reads the bin through the task processor
 * and rebuilds an observable list of task wrappers. The newest deletion comes first. Each wrapper
 * shares the container's processor, so its restore and delete calls go through it too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BPAClientServices.Interfaces;
using BPAClientServices.Model.Workspace;
using FennoRen.Bpa.BpaApi;
using Task = System.Threading.Tasks.Task;

namespace BPAClientServices.Model.Containers
{
    /// <summary>
    /// The server's recycle bin: the recycled tasks, recycling, emptying and reloading. API calls
    /// run on the task processor; the list is changed on the UI thread.
    /// </summary>
    public class ContainerRecycleBin : IContainerRecycleBin, INotifyPropertyChanged
    {
        private readonly IRecycleBin _recycleBin;
        private readonly ITaskProcessor _queue;
        /// <summary>
        /// Runs before Refresh and Empty touch the server. An exception it throws ends the call
        /// before IsBusy is set. When it is null, no check runs.
        /// </summary>
        private readonly Action _verifyAccess;
        private bool _selected;
        private bool _isBusy;
        private string _header;

        public ContainerRecycleBin(IRecycleBin recycleBin, ITaskProcessor queue, Action verifyAccess)
        {
            _recycleBin = recycleBin;
            _queue = queue;
            _verifyAccess = verifyAccess;
            ChildItems = new ObservableCollection<ContainerRecycleBinTask>();
            ((ObservableCollection<ContainerRecycleBinTask>)ChildItems).CollectionChanged += (s, e) => OnPropertyChanged(nameof(HasItems));
            // The header starts as the display name; later changes to it leave DisplayName
            // unchanged.
            _header = DisplayName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<ContainerRecycleBinTask> ChildItems { get; }

        public bool Selected
        {
            get => _selected;
            set
            {
                // Setting the same value again does nothing, so reselecting a container that is
                // already selected starts no second reload.
                if (_selected == value)
                    return;
                _selected = value;
                OnPropertyChanged();
                if (value)
                    TryReloadAsync();
            }
        }

        public bool HasItems => ChildItems.Count > 0;

        public string DisplayName => "Recycle Bin";

        public string Header
        {
            get => _header;
            set
            {
                _header = value;
                OnPropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public EntryID APIID => new EntryID(EntryScopeEnum.ESCOPE_BUILDIN, EntryType.ETGUID_RECYCLEBIN, 3);

        /// <summary>
        /// Reads the recycled tasks again and replaces the list.
        /// </summary>
        public async Task Refresh()
        {
            _verifyAccess?.Invoke();
            IsBusy = true;
            try
            {
                List<IRecycleBinTask> tasks = null;
                // The bin is enumerated and copied inside the processor call, and the list is
                // changed after the await. If the read throws, the shown tasks stay as they were.
                await _queue.Execute(() => tasks = _recycleBin.ToList());
                ChildItems.Clear();
                // For example, a task deleted yesterday is listed before one deleted last week.
                foreach (var task in tasks.OrderByDescending(t => t.DeletedOn))
                    ChildItems.Add(new ContainerRecycleBinTask(task, _queue));
            }
            finally
            {
                // This runs even when the read fails, so a failed reload never leaves the
                // container busy.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reloads without waiting; a failure is traced.
        /// </summary>
        public async void TryReloadAsync()
        {
            try
            {
                await Refresh();
            }
            catch (Exception ex)
            {
                // This method is async void, so no caller can observe its exceptions; failures
                // from Refresh end here as a trace.
                System.Diagnostics.Trace.TraceError($"Failed to read the recycle bin: {ex.Message}");
            }
        }

        /// <summary>
        /// Moves the tasks to the recycle bin (called from the API worker).
        /// </summary>
        public void Recycle(IEnumerable<ITask> tasks)
        {
            // The tasks are copied to a list before any of them is recycled.
            foreach (var task in tasks.ToList())
                _recycleBin.Recycle(task);
        }

        public async Task Empty()
        {
            _verifyAccess?.Invoke();
            await _queue.Execute(_recycleBin.Empty);
            // The list is cleared only after the server emptied the bin, so a failure keeps the
            // shown tasks.
            ChildItems.Clear();
        }

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// A task in the recycle bin: it can be restored to a folder or deleted for good.
    /// </summary>
    public class ContainerRecycleBinTask
    {
        private readonly IRecycleBinTask _task;
        private readonly ITaskProcessor _queue;

        public ContainerRecycleBinTask(IRecycleBinTask task, ITaskProcessor queue)
        {
            _task = task;
            _queue = queue;
        }

        public string DisplayName => _task.Name;

        public string Name => _task.Name;

        public string Path => _task.Path;

        public DateTime DeletedOn => _task.DeletedOn;

        public EntryID APIID => new EntryID(_task.TaskID);

        public async Task RestoreAsync(FolderViewModel target)
        {
            // The task is restored into the target folder's underlying model. The folder then
            // reloads so that the restored task appears in it.
            await _queue.Execute(() => _task.Restore(target.Model.Model));
            await target.TryRefreshAsync();
        }

        public Task DeleteAsync()
        {
            return _queue.Execute(_task.Delete);
        }
    }
}
