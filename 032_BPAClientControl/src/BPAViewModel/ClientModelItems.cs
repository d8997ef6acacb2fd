using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>Which part of the main view has the keyboard focus.</summary>
    public enum ClientItemsSource
    {
        Tree,
        List,
    }

    /// <summary>Main-view interface the designer and commands use.</summary>
    public interface IClientModel
    {
        bool CheckActionPermission(Guid global);
    }

    /// <summary>
    /// The main view's selection state: the tree's selected value, the list view's selected items,
    /// and which of the two the commands act on.
    /// </summary>
    public class ClientModelItems : INotifyPropertyChanged
    {
        public enum ItemsSource
        {
            TreeView,
            ListView,
        }

        private ClientItemsSource _focusedItemsSource;
        private object _treeSelectedValue;
        private IList _currentlySelectedListViewItems;
        private IList _currentlySelectedActiveListViewItems;

        public ClientItemsSource FocusedItemsSource
        {
            get => _focusedItemsSource;
            set { _focusedItemsSource = value; OnPropertyChanged(); OnPropertyChanged(nameof(CurrentItemsSource)); OnPropertyChanged(nameof(CurrentlySelectedItems)); }
        }

        public ItemsSource CurrentItemsSource => FocusedItemsSource == ClientItemsSource.List ? ItemsSource.ListView : ItemsSource.TreeView;

        public object TreeSelectedValue
        {
            get => _treeSelectedValue;
            set { _treeSelectedValue = value; OnPropertyChanged(); OnPropertyChanged(nameof(CurrentlySelectedItems)); }
        }

        public IList CurrentlySelectedListViewItems
        {
            get => _currentlySelectedListViewItems;
            set { _currentlySelectedListViewItems = value; OnPropertyChanged(); OnPropertyChanged(nameof(CurrentlySelectedItems)); }
        }

        public IList CurrentlySelectedActiveListViewItems
        {
            get => _currentlySelectedActiveListViewItems;
            set { _currentlySelectedActiveListViewItems = value; OnPropertyChanged(); }
        }

        /// <summary>The list view's selection when the list has the focus, else the tree's selected value.</summary>
        public IList CurrentlySelectedItems
        {
            get
            {
                if (CurrentItemsSource == ItemsSource.ListView && CurrentlySelectedListViewItems != null && CurrentlySelectedListViewItems.Count > 0)
                    return CurrentlySelectedListViewItems;
                return TreeSelectedValue == null ? new ArrayList() : new ArrayList { TreeSelectedValue };
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
