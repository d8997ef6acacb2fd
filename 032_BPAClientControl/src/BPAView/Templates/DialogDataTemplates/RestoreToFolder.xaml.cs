/*
 * Backs the restore-to-folder dialog window by copying whichever tree view item the user selects
 * into the dialog's data context view model.
 */
namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for RestoreToFolder.xaml
    /// </summary>
    public partial class RestoreToFolder : Window
    {
        public RestoreToFolder()
        {
            this.InitializeComponent();
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // With no data context set, the cast yields null, which the check below skips.
            BPAClientServices.Model.RestoreToFolder viewModel = (BPAClientServices.Model.RestoreToFolder)this.DataContext;

            if (viewModel != null)
            {
                // A selection that is not a folder view model is stored as null.
                viewModel.SelectedFolder = e.NewValue as BPAClientServices.Model.Workspace.FolderViewModel;
            }
        }
    }
}
