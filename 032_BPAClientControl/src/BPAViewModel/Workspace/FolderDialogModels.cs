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
    /// <summary>A folder of the move dialog's tree.</summary>
    public class MoveToFolderItemWrapper
    {
        private readonly IMoveToFolderItem _folder;

        public MoveToFolderItemWrapper(IMoveToFolderItem folder)
        {
            _folder = folder;
        }

        public string Name => _folder.Name;

        public IEnumerable<MoveToFolderItemWrapper> Folders => _folder.Folders.Select(e => new MoveToFolderItemWrapper(e));

        /// <summary>True when the folder was accepted as the target.</summary>
        public bool Select() => _folder.Select();
    }

    /// <summary>
    /// The move dialog's model: the folder tree; OK hands the selected folder to its item, which
    /// confirms and records it, and closes the dialog when accepted.
    /// </summary>
    public class MoveToFolder : INotifyPropertyChanged
    {
        private MoveToFolderItemWrapper _selectedFolder;

        public MoveToFolder(string name, Func<IEnumerable<IMoveToFolderItem>> getFolders)
        {
            Name = name;
            Folders = getFolders().Select(e => new MoveToFolderItemWrapper(e)).ToList();
            CmdOK = new RelayCommand<object>(_ =>
            {
                if (SelectedFolder.Select())
                    Close?.Invoke();
            }, _ => SelectedFolder != null);
            CmdCancel = new RelayCommand<object>(_ => Close?.Invoke());
        }

        public Action Close;

        public string Name { get; }

        public IEnumerable<MoveToFolderItemWrapper> Folders { get; }

        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }

        public MoveToFolderItemWrapper SelectedFolder
        {
            get => _selectedFolder;
            set { _selectedFolder = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The restore dialog's model: the workspace folder tree; OK hands the selected folder to
    /// Execute (where the recycled tasks go) and closes the dialog.
    /// </summary>
    public class RestoreToFolder : INotifyPropertyChanged
    {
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

        public Action<FolderViewModel> Execute { get; set; }

        public Action Close { get; set; }

        public string Name { get; }

        public IEnumerable<FolderViewModel> Folders { get; }

        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }

        public FolderViewModel SelectedFolder
        {
            get => _selectedFolder;
            set { _selectedFolder = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
