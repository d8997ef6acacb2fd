/*
 * Keeps one node of the workspace folder tree in step with the server. The async operations first
 * pass the workspace's VerifyAccess guard and await the API call on the workspace's worker through
 * Run. They change Folders, Tasks or Children only after that call returns, so a failing call
 * throws and leaves the lists as they were. Folders and Tasks change only together with Children,
 * through four helpers at the end. TryRefreshAsync reconciles the lists with the server by model
 * equality. IsOpened starts that refresh when a folder with unloaded tasks is expanded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BPAClientServices.Interfaces;

namespace BPAClientServices.Model.Workspace
{
    /// <summary>
    /// Tasks of the workspace tree, as the folder view model lists them.
    /// </summary>
    public interface ITaskViewModel
    {
        EntryID APIID { get; }
        string Name { get; }
        bool IsDisabled { get; }
        FolderViewModel Folder { get; }
        void Queue();
    }

    /// <summary>
    /// A folder of the workspace tree. Its sub-folders and tasks are loaded from the server on
    /// <see cref="TryRefreshAsync"/>; the changes the commands make (new, move, copy, recycle,
    /// delete, rename) go through the API on the workspace's worker and then update the lists.
    /// </summary>
    public class FolderViewModel : ISystemId, ISystemDisplayName, IStructureItemViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared with every sub-folder and task view model this class builds. It provides the
        /// worker behind Run and the VerifyAccess guard.
        /// </summary>
        private readonly WorkspaceViewModel _workspace;
        private FolderApiModel _model;
        private bool _isOpened;
        private bool _isEditable;
        private bool _isTreeEditable;
        private bool _tasksLoaded;

        public FolderViewModel(WorkspaceViewModel workspace, FolderApiModel model)
            : this(workspace, model, null)
        {
        }

        public FolderViewModel(WorkspaceViewModel workspace, FolderApiModel model, FolderViewModel parent)
        {
            _workspace = workspace ?? throw new ArgumentNullException(nameof(workspace));
            // Checked before the lists are created, so construction is held to the same access
            // rule as the operations below.
            _workspace.VerifyAccess();
            _model = model ?? throw new ArgumentNullException(nameof(model));
            Parent = parent;
            Folders = new ObservableCollection<FolderViewModel>();
            Tasks = new ObservableCollection<TaskViewModel>();
            // Children comes from the workspace and may be null. The add and remove helpers use ?.
            // so that Folders and Tasks still change in that case.
            Children = workspace.CreateItems();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public FolderApiModel Model => _model;

        public FolderViewModel Parent { get; private set; }

        public EntryID APIID => _model.Id;

        public string Name => _model.Name;

        public string DisplayName => Name;

        public int Order => 0;

        public bool IsTreeItem => true;

        public bool TreeEnabled => true;

        public bool ListEnabled => true;

        public Visibility Visibility => Visibility.Visible;

        /// <summary>
        /// Sub-folders, in server order.
        /// </summary>
        public ObservableCollection<FolderViewModel> Folders { get; }

        public ObservableCollection<TaskViewModel> Tasks { get; }

        /// <summary>
        /// Folders and tasks together, for the list view.
        /// </summary>
        public IStructureItemViewModelItems Children { get; }

        /// <summary>
        /// True once the tasks of this folder have been read.
        /// </summary>
        public bool TasksLoaded
        {
            get => _tasksLoaded;
            private set
            {
                if (_tasksLoaded == value)
                    return;
                _tasksLoaded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Expanded in the tree; opening a folder loads its contents.
        /// </summary>
        public bool IsOpened
        {
            get => _isOpened;
            set
            {
                if (_isOpened == value)
                    return;
                _isOpened = value;
                OnPropertyChanged();
                // The returned task is discarded and its false result is ignored. A failed read
                // therefore just leaves TasksLoaded false, and closing and reopening the folder
                // tries again.
                if (value && !TasksLoaded)
                    _ = TryRefreshAsync();
            }
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (_isEditable == value)
                    return;
                _isEditable = value;
                OnPropertyChanged();
            }
        }

        public bool IsTreeEditable
        {
            get => _isTreeEditable;
            set
            {
                if (_isTreeEditable == value)
                    return;
                _isTreeEditable = value;
                OnPropertyChanged();
            }
        }

        public bool IsDeleted { get; private set; }

        /// <summary>
        /// Both Run overloads hand the work to the workspace's worker. Callers await them and
        /// change the lists only afterwards.
        /// </summary>
        internal Task Run(Action cb, CancellationToken ct) => _workspace.Run(cb, ct);

        internal Task<T> Run<T>(Func<T> func, CancellationToken ct) => _workspace.Run(func, ct);

        /// <summary>
        /// Reads the sub-folders and tasks again. Items that still exist keep their view model.
        /// Returns false when the folder could not be read.
        /// </summary>
        public async Task<bool> TryRefreshAsync()
        {
            _workspace.VerifyAccess();
            List<FolderApiModel> folders;
            List<TaskApiModel> tasks;
            // Both lists are read and copied with ToList inside a single worker call, so the
            // server enumeration happens on the worker. Any failure is traced and returned as
            // false, with the lists unchanged.
            try
            {
                (folders, tasks) = await Run(() => (_model.Folders.ToList(), _model.Tasks.ToList()), CancellationToken.None);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError($"Failed to read folder '{Name}': {ex.Message}");
                return false;
            }

            // Matching uses model equality, through Contains and Equals. ToList snapshots the
            // folders to remove before RemoveFolder changes the collection. Example: the view has
            // A and B and the server returns B and C. A is removed, C is appended, and B keeps its
            // view model together with its loaded contents and IsOpened state.
            foreach (var gone in Folders.Where(f => !folders.Contains(f.Model)).ToList())
                RemoveFolder(gone);
            foreach (var folder in folders.Where(f => Folders.All(v => !v.Model.Equals(f))))
                AddFolder(new FolderViewModel(_workspace, folder, this));

            foreach (var gone in Tasks.Where(t => !tasks.Contains(t.Model)).ToList())
                RemoveTask(gone);
            // A task that still exists keeps its view model but gets the freshly read model, so
            // its data updates. New tasks are appended at the end.
            foreach (var task in tasks)
            {
                var existing = Tasks.FirstOrDefault(t => t.Model.Equals(task));
                if (existing == null)
                    AddTask(new TaskViewModel(_workspace, task, this));
                else
                    existing.Model = task;
            }
            // Set only after a successful read, which is what stops IsOpened from loading the
            // folder again.
            TasksLoaded = true;
            return true;
        }

        public async Task<FolderViewModel> CreateSubfolderAsync()
        {
            _workspace.VerifyAccess();
            // The server creates the folder first; the view model is added to this folder's lists
            // only after that call succeeds.
            var created = await Run(() => _model.CreateSubfolder(), CancellationToken.None);
            var folder = new FolderViewModel(_workspace, created, this);
            AddFolder(folder);
            return folder;
        }

        /// <summary>
        /// A new task of this folder; it joins the folder's list through <see cref="AddTaskAsync"/>
        /// once it has been saved.
        /// </summary>
        public async Task<TaskViewModel> NewTaskAsync()
        {
            _workspace.VerifyAccess();
            var created = await Run(() => _model.NewTask(), CancellationToken.None);
            return new TaskViewModel(_workspace, created, this);
        }

        public Task AddTaskAsync(TaskViewModel task)
        {
            _workspace.VerifyAccess();
            // Prevents the same view model from being added twice. No API call is made, so the
            // method returns an already completed task.
            if (!Tasks.Contains(task))
                AddTask(task);
            return Task.CompletedTask;
        }

        public async Task CopyTaskAsync(TaskApiModel task)
        {
            _workspace.VerifyAccess();
            var copy = await Run(() => _model.Copy(task), CancellationToken.None);
            AddTask(new TaskViewModel(_workspace, copy, this));
        }

        public async Task CopyTasksAsync(IEnumerable<TaskApiModel> tasks)
        {
            _workspace.VerifyAccess();
            // Materialised before Run, so the caller's sequence is enumerated here, exactly once,
            // and not on the worker.
            var list = tasks.ToList();
            var copies = await Run(() => _model.CopyTasks(list), CancellationToken.None);
            foreach (var copy in copies)
                AddTask(new TaskViewModel(_workspace, copy, this));
        }

        internal async Task MoveTaskToAsync(TaskViewModel task, FolderViewModel target)
        {
            _workspace.VerifyAccess();
            await Run(() => task.MoveTo(target.Model), CancellationToken.None);
            // Reached only after the server move succeeded. The task then leaves this folder's
            // lists and joins the target's.
            RemoveTask(task);
            target.AddTask(task);
        }

        internal async Task DeleteTaskAsync(TaskViewModel task)
        {
            _workspace.VerifyAccess();
            await Run(task.Delete, CancellationToken.None);
            RemoveTask(task);
        }

        internal async Task RecycleTaskAsync(TaskViewModel task)
        {
            _workspace.VerifyAccess();
            await Run(task.Recycle, CancellationToken.None);
            RemoveTask(task);
        }

        public void VerifyCanAcceptTask(TaskApiModel task)
        {
            _model.VerifyCanAcceptTask(task);
        }

        public void VerifyCanMoveTo(FolderViewModel target)
        {
            _workspace.VerifyAccess();
            _model.VerifyCanMoveTo(target.Model);
        }

        public async Task MoveToAsync(FolderViewModel target)
        {
            _workspace.VerifyAccess();
            await Run(() => _model.MoveTo(target.Model), CancellationToken.None);
            // The folder is removed from its old parent before Parent is reassigned, because
            // RemoveFolder is reached through the old Parent. A root folder, whose Parent is null,
            // is only added to the target.
            Parent?.RemoveFolder(this);
            target.AddFolder(this);
            Parent = target;
        }

        /// <summary>
        /// Sends all tasks below this folder to the recycle bin and deletes the folder.
        /// </summary>
        public async Task RecycleAsync()
        {
            _workspace.VerifyAccess();
            await Run(_model.Recycle, CancellationToken.None);
            // Marked deleted before it leaves the parent's lists. A root folder has no parent, so
            // only the flag changes.
            IsDeleted = true;
            Parent?.RemoveFolder(this);
        }

        public async Task DeleteAsync()
        {
            _workspace.VerifyAccess();
            await Run(_model.Delete, CancellationToken.None);
            IsDeleted = true;
            Parent?.RemoveFolder(this);
        }

        public async Task VerifyUnlockedAsync()
        {
            _workspace.VerifyAccess();
            await Run(_model.VerifyUnlocked, CancellationToken.None);
        }

        public void Rename(string name)
        {
            _workspace.VerifyAccess();
            try
            {
                // Runs synchronously on the calling thread, not on the worker. The finally block
                // raises Name and DisplayName even when the rename throws, so bound text re-reads
                // whatever name the model holds.
                _model.Rename(name);
            }
            finally
            {
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// True when <paramref name="folder"/> is this folder or lies below it.
        /// </summary>
        public bool Contains(FolderViewModel folder)
        {
            // Walks up the Parent chain from folder and compares models, so another view model of
            // the same folder also matches. Example: with this folder A and folder C under B under
            // A, C and B fail and A matches, giving true. A null folder gives false.
            for (var f = folder; f != null; f = f.Parent)
            {
                if (f.Model.Equals(_model))
                    return true;
            }
            return false;
        }

        private void AddFolder(FolderViewModel folder)
        {
            Folders.Add(folder);
            Children?.Add(folder);
        }

        private void RemoveFolder(FolderViewModel folder)
        {
            Folders.Remove(folder);
            Children?.Remove(folder);
        }

        internal void AddTask(TaskViewModel task)
        {
            Tasks.Add(task);
            Children?.Add(task);
        }

        private void RemoveTask(TaskViewModel task)
        {
            Tasks.Remove(task);
            Children?.Remove(task);
        }

        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString() => Name;
    }
}
