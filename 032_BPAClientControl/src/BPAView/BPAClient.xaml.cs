using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BPAClientControl.BPAViewModel;
using BPAClientServices.Model.Workspace;

namespace BPAClientControl
{
    /// <summary>
    /// The main view the host's main window shows: the workspace folder tree, the selected
    /// folder's folders and tasks, and the commands over the selection.
    /// </summary>
    public partial class BPAClient : UserControl
    {
        private readonly ClientModel _model;

        public BPAClient(ClientModel model)
        {
            _model = model;
            DataContext = model;
            InitializeComponent();
            model.SelectListViewItems = SelectListViewItems;
        }

        private void FolderTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _model.SetTreeSelectedValue(e.NewValue);
            if (e.NewValue is FolderViewModel folder)
                _ = folder.TryRefreshAsync();
        }

        private void FolderTree_GotFocus(object sender, RoutedEventArgs e)
        {
            _model.SetFocusedItemsSource(ClientItemsSource.Tree);
        }

        private void ItemsList_GotFocus(object sender, RoutedEventArgs e)
        {
            _model.SetFocusedItemsSource(ClientItemsSource.List);
        }

        private void ItemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _model.SetCurrentlySelectedListViewItems(ItemsList.SelectedItems);
            _model.SetCurrentlySelectedActiveListViewItems(ItemsList.SelectedItems);
        }

        /// <summary>A task opens in the designer; a folder is opened in the tree.</summary>
        private void ItemsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ItemsList.SelectedItem is TaskViewModel task)
                _model.Commands.OpenTask(task);
            else if (ItemsList.SelectedItem is FolderViewModel folder)
                folder.IsOpened = true;
        }

        private void SelectListViewItems(IList items)
        {
            ItemsList.SelectedItems.Clear();
            foreach (var item in items)
                ItemsList.SelectedItems.Add(item);
        }
    }
}
