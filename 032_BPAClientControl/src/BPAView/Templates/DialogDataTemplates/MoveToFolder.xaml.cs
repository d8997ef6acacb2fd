/*
 * Code-behind for a folder-picker window that copies the tree view's selection into SelectedFolder
 * on its MoveToFolder model.
 */
using System.Windows;
using System.Windows.Controls;
using BPAClientServices.Model;


namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for MoveToFolder.xaml
    /// </summary>
    public partial class MoveToFolder : Window
    {
        public MoveToFolder()
        {
            InitializeComponent();
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var model = (BPAClientServices.Model.MoveToFolder)this.DataContext;
            // When no model is set, the selection change is ignored.
            if (model != null)
            {
                // The cast expects every tree node to be a MoveToFolderItemWrapper.
                model.SelectedFolder = (MoveToFolderItemWrapper)e.NewValue;
            }
        }
    }
}
