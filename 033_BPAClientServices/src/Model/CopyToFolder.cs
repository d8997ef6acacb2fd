/*
 * Lets the user pick one folder from a supplied list and act on it. The constructor fetches the
 * list once and wraps each item. OK is enabled only when a folder is selected; it disables the
 * model while the selected folder's Select runs, then invokes Close. Cancel only invokes Close.
 */
using BPAClientServices.ViewModelBase.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices; using System.Windows.Controls;
using System.Windows.Input;

namespace BPAClientServices.Model
{
    public class CopyToFolder : INotifyPropertyChanged
    {
        public Action Close;

        private CopyToFolderItemWrapper selectedFolder;

        private bool enabled = true;

        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }

        public IEnumerable<CopyToFolderItemWrapper> Folders { get; }

        public string Name { get; }

        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                OnPropertyChanged();
            }
        }

        public CopyToFolderItemWrapper SelectedFolder
        {
            get => selectedFolder;
            set
            {
                // Compared by reference, so assigning the same wrapper raises no notification.
                if (ReferenceEquals(selectedFolder, value))
                    return;
                selectedFolder = value;
                OnPropertyChanged();
            }
        }

        public CopyToFolder(
            string name,
            Func<IEnumerable<ICopyToFolderItem>> getFolders
        )
        {
            Name = name;
            // The Select is deferred. getFolders runs once here, but each enumeration of Folders
            // builds new wrapper objects, so an item from one enumeration is not reference-equal
            // to the items of another.
            Folders = getFolders()
                .Select(e => new CopyToFolderItemWrapper(e));

            CmdOK = CreateCommand(async () =>
                {
                    Enabled = false;
                    try
                    {
                        // CanExecute keeps SelectedFolder non-null here. Close follows only a
                        // completed Select. The lambda runs as async void, so a rethrown exception
                        // is not returned to the command's caller.
                        await SelectedFolder?.Select();
                        Close?.Invoke();
                    }
                    catch
                    {
                        // Re-enables the model so the user can try again after a failure.
                        Enabled = true;
                        throw;
                    }
                },
                () => SelectedFolder != null);

            CmdCancel = CreateCommand(() =>
            {
                Close?.Invoke();
            });
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static ICommand CreateCommand<T>(Action<T> cb, Predicate<T> canExecute)
        {
            return new RelayCommand<T>(cb, canExecute);
        }

        private static ICommand CreateCommand(Action cb, Func<bool> canExecute)
        {
            return new RelayCommand<object>(_ => cb.Invoke(), _ => canExecute.Invoke());
        }

        private static ICommand CreateCommand(Action cb)
        {
            return CreateCommand(cb, () => true);
        }
    }
}
