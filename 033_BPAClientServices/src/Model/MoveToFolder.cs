using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BPAClientServices.Model.Workspace;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientServices.Model
{
    /// <summary>
    /// A folder of the move dialog's tree.
    /// </summary>
    public class MoveToFolderItemWrapper
    {
        private readonly IMoveToFolderItem _folder;

        public MoveToFolderItemWrapper(IMoveToFolderItem folder)
        {
            _folder = folder;
        }

        public string Name => _folder.Name;

        public IEnumerable<MoveToFolderItemWrapper> Folders => _folder.Folders.Select(e => new MoveToFolderItemWrapper(e));

        public bool Select()
        {
            return _folder.Select();
        }
    }

    /// <summary>
    /// The move dialog: the folder tree, and OK moves to the selected folder; the dialog closes
    /// when the folder accepts the move.
    /// </summary>
    public class MoveToFolder : INotifyPropertyChanged
    {
        public Action Close;

        private MoveToFolderItemWrapper _selectedFolder;

        public MoveToFolder(string name, Func<IEnumerable<IMoveToFolderItem>> getFolders)
        {
            Name = name;
            Folders = getFolders().Select(e => new MoveToFolderItemWrapper(e)).ToList();
            CmdOK = new RelayCommand<object>(_ =>
            {
                if (SelectedFolder != null && SelectedFolder.Select())
                    Close?.Invoke();
            }, _ => SelectedFolder != null);
            CmdCancel = new RelayCommand<object>(_ => Close?.Invoke());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }

        public IEnumerable<MoveToFolderItemWrapper> Folders { get; }

        public string Name { get; }

        public MoveToFolderItemWrapper SelectedFolder
        {
            get => _selectedFolder;
            set
            {
                if (ReferenceEquals(_selectedFolder, value))
                    return;
                _selectedFolder = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The restore dialog of the recycle bin: the workspace folders, and OK hands the selected
    /// folder to <see cref="Execute"/>.
    /// </summary>
    public class RestoreToFolder : INotifyPropertyChanged
    {
        public Action Close;

        public Action<FolderViewModel> Execute;

        private FolderViewModel _selectedFolder;

        public RestoreToFolder(string name, Func<IEnumerable<FolderViewModel>> getFolders)
        {
            Name = name;
            Folders = getFolders().ToList();
            CmdOK = new RelayCommand<object>(_ =>
            {
                Execute?.Invoke(SelectedFolder);
                Close?.Invoke();
            }, _ => SelectedFolder != null);
            CmdCancel = new RelayCommand<object>(_ => Close?.Invoke());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }

        /// <summary>
        /// What is restored ("task" or "tasks"), for the dialog's text.
        /// </summary>
        public string Name { get; }

        public IEnumerable<FolderViewModel> Folders { get; }

        public FolderViewModel SelectedFolder
        {
            get => _selectedFolder;
            set
            {
                if (ReferenceEquals(_selectedFolder, value))
                    return;
                _selectedFolder = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
