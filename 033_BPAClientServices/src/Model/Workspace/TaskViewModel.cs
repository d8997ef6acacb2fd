/*
 * Wraps one task model so the UI can bind to it, exposing its name, disabled state, owner and
 * last-run details as display values and raising PropertyChanged when they change. Each public
 * operation first checks it is on the workspace's thread with VerifyAccess, then hands the work to
 * the owning FolderViewModel (move, delete, recycle, Run) or calls the model directly. The task
 * listens to its parent folder's PropertyChanged so that ListEnabled follows the folder's
 * TasksLoaded. Replacing Model refreshes DisplayName and announces every property as changed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BPAClientServices.Interfaces;

namespace BPAClientServices.Model.Workspace
{
    public class TaskViewModel : ISystemId, ISystemDisplayName, IStructureItemViewModel, INotifyPropertyChanged, ITaskViewModel
    {
        private readonly WorkspaceViewModel _workspace;

        /// <summary>
        /// Most getters read this field without a null check; the constructor's
        /// ArgumentNullException keeps it non-null from construction on.
        /// </summary>
        private TaskApiModel _model;
        private bool _isEditable;
        private string displayName;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public EntryID APIID { get { return Model.Id; } }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName == value) return;
                displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public int Order => 1;

        public bool IsTreeItem => false;

        public TaskApiModel Model
        {
            get { return _model; }
            internal set
            {
                // Casting to object compares references even if TaskApiModel overloads ==, so only
                // assigning the very same instance skips the refresh.
                if ((object)_model == (object)value) return;
                _model = value;
                DisplayName = Name;
                // A null property name tells WPF bindings that all properties changed, because
                // nearly every getter reads from the replaced model.
                OnPropertyChanged(null);
            }
        }

        public bool IsDisabled
        {
            get { return _model.IsDisabled; }
        }

        public string Name
        {
            get { return _model.Name; }
        }

        public uint Id
        {
            get { return APIID.Id; }
        }

        public string LastRunTime
        {
            get
            {
                // With no last run the result is empty. If the local standard zone name matches
                // the stored zone name, only the local time is shown; otherwise the zone name
                // follows after a comma, as "<local time>, <zone name>".
                return _model.LastRun.HasValue ? $"{(TimeZoneInfo.Local.StandardName == _model.LastRunLocalizedTimeZoneName ? _model.LastRun.Value.ToLocalTime().ToString() : string.Format("{0}, {1}", _model.LastRun.Value.ToLocalTime(),_model.LastRunLocalizedTimeZoneName))}" 
                 : string.Empty;
            }
        }
        public string LastRunStatus
        {
            get
            {
                int? lasthresult = _model.LastRunHResult;
                // Both an HResult and a run time are needed for any text; an HResult of 0 gives
                // "Succeeded", and any other value, such as -1, gives "Failed".
                return (lasthresult.HasValue && _model.LastRun.HasValue) ? (lasthresult != 0) ? "Failed" : "Succeeded" : string.Empty;
            }
        }
        public string Owner
        {
            get { return _model.OwnerCachedUserName; }
        }

        public bool TreeEnabled => false;

        /// <summary>
        /// Depends on the parent folder, so Parent_PropertyChanged re-raises this name whenever the
        /// folder reports TasksLoaded.
        /// </summary>
        public bool ListEnabled => this.Folder.TasksLoaded;

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable == value) return;
                _isEditable = value;
                OnPropertyChanged(nameof(IsEditable));
            }
        }

        public bool IsDeleted { get; private set; }

        public Visibility Visibility => Visibility.Visible;

        public FolderViewModel Folder { get; private set; }

        public TaskViewModel(WorkspaceViewModel workspace, TaskApiModel model, FolderViewModel parent)
        {
            workspace.VerifyAccess();
            _workspace = workspace ?? throw new ArgumentNullException(nameof(workspace));
            // Going through the Model setter rather than the field also fills DisplayName from the
            // model's name.
            Model = model ?? throw new ArgumentNullException(nameof(model));
            SetParent(parent);
        }

        public async Task MoveToAsync(FolderViewModel target)
        {
            _workspace.VerifyAccess();
            // SetParent runs only after the folder's move completes; if MoveTaskToAsync throws,
            // Folder and its subscription stay as they were.
            await Folder.MoveTaskToAsync(this, target);
            SetParent(target);
        }

        public async Task VerifyUnlockedAsync()
        {
            _workspace.VerifyAccess();
            await Folder.Run(() => _model.VerifyUnlocked(), CancellationToken.None);
        }

        public async Task DeleteAsync()
        {
            _workspace.VerifyAccess();
            await Folder.DeleteTaskAsync(this);
            // Set only after the folder call returns without throwing; no PropertyChanged is
            // raised for it.
            IsDeleted = true;
        }

        public async Task RecycleAsync()
        {
            _workspace.VerifyAccess();
            await Folder.RecycleTaskAsync(this);
            IsDeleted = true;
        }

        public async Task CopyAsync(FolderViewModel folder)
        {
            _workspace.VerifyAccess();
            await folder.CopyTaskAsync(_model);
        }

        public void Queue()
        {
            _workspace.VerifyAccess();
            _model.Queue();
        }

        public async Task DisableAsync()
        {
            _workspace.VerifyAccess();
            // The IsDisabled check makes a repeated call a no-op, so a notification is sent only
            // when the state actually flips.
            await Folder.Run(() =>
            {
                if (!_model.IsDisabled)
                {
                    _model.Disable();
                    OnPropertyChanged(nameof(IsDisabled));
                }
            }, CancellationToken.None);
        }

        public async Task EnableAsync()
        {
            _workspace.VerifyAccess();
            await Folder.Run(() =>
            {
                if (_model.IsDisabled)
                {
                    _model.Enable();
                    OnPropertyChanged(nameof(IsDisabled));
                }
            }, CancellationToken.None);
        }

        public bool GetUsesInternalMemory()
        {
            _workspace.VerifyAccess();
            return _model.GetUsesInternalMemory();
        }

        public void VerifyCanMoveTo(FolderViewModel folder)
        {
            _workspace.VerifyAccess();
            folder.VerifyCanAcceptTask(_model);
        }

        public void Rename(string name)
        {
            _workspace.VerifyAccess();

            try
            {
                // If Rename throws, the Name notification is skipped but the finally block still
                // runs.
                Model.Rename(name);
                OnPropertyChanged(nameof(Name));
            }
            finally
            {
                // Runs even when Rename fails, so an edited display name reverts to whatever name
                // the model now holds.
                DisplayName = Name;
            }          
        }

        public async Task ReloadAsync()
        {
            _workspace.VerifyAccess();
            // Reload's result goes through the Model setter, so a new instance triggers the full
            // refresh; getting back the same instance raises nothing.
            Model = await Folder.Run(() => Model.Reload(), CancellationToken.None);
        }

        private void Parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(FolderViewModel.TasksLoaded):
                    OnPropertyChanged(nameof(ListEnabled));
                    break;
            }
        }

        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The old folder's handler is removed before Folder is replaced, so a previous parent no
        /// longer drives this task's ListEnabled.
        /// </summary>
        private void SetParent(FolderViewModel target)
        {
            if (Folder != null)
            {
                Folder.PropertyChanged -= Parent_PropertyChanged;
            }

            Folder = target;

            if (Folder != null)
            {
                Folder.PropertyChanged += Parent_PropertyChanged;
            }
        }

        /// <summary>
        /// These internal forwarders call the model directly, with no VerifyAccess check and no
        /// change notification.
        /// </summary>
        internal void MoveTo(FolderApiModel folder)
        {
            _model.MoveTo(folder);
        }

        internal void Delete()
        {
            _model.Delete();
        }

        internal void Recycle()
        {
            _model.Recycle();
        }
    }
}
